using UnityEngine;
using TMPro;

namespace GameTypes
{
    /// <summary>
    /// The sign-in button's text: the log-out line while signed in, the log-in line otherwise.
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class Localise : MonoBehaviour
    {
        public void SetText(bool signedIn)
        {
            GetComponent<TextMeshProUGUI>().text = signedIn ? DB.COPY.options_logout.copy : DB.COPY.options_login.copy;
        }
    }
}
