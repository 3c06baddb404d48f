// Stand-in for the Unity engine's TextMeshPro text (TMPro): headless, only the members the project calls.
// Text is measured at a fixed glyph size: 20 units per character, 40 per line.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] float m_characterSpacing, m_lineSpacing;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public float characterSpacing { get { return m_characterSpacing; } set { m_characterSpacing = value; } }
        public float lineSpacing { get { return m_lineSpacing; } set { m_lineSpacing = value; } }

        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }

        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_text.Split('\n')) longest = Mathf.Max(longest, line.Length);
                return longest * 20f;
            }
        }

        public float preferredHeight { get { return m_text.Length == 0 ? 0f : m_text.Split('\n').Length * 40f; } }
    }
}
