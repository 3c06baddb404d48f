using UnityEngine;

/// <summary>
/// A screen that the device back key can close while it holds the focus.
/// </summary>
public interface IBackButton
{
    void RegisterBackButton();
    void UnregisterBackButton();
    void BackButtonResponse();
}

/// <summary>
/// Which screen the back key speaks to.
/// </summary>
public enum eBackButtonFocus { NONE, Map, Pregame, Game, Popup, Shop, Settings, Victory, LevelStart }

/// <summary>
/// Turns the device back key into the back event.
/// </summary>
public class BackButtonScanner : MonoBehaviour
{
    public static eBackButtonFocus current_focus = eBackButtonFocus.NONE;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            TELROZOEvents.OnBack();
    }
}
