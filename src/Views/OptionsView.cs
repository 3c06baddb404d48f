/*
 * Build creates the settings window, lets AutoWire fill its references, then makes five buttons
 * and stores three ButtonLayoutArrays in button_positions. Each layout lists its visible buttons
 * from top to bottom along with the buttons it hides. Index 0 hides login and achievements, index
 * 1 hides only achievements, and index 2 shows all five.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The options window: version, animator, volume sliders, fader, and the buttons in three layouts
/// (Layout3 without sign-in, Layout4 signed out, Layout5 signed in with achievements).
/// </summary>
public static class OptionsView
{
	public static GameObject Build()
	{
		GameObject root = new GameObject("Options");
		root.AddComponent<RectTransform>();
		TELROZOSettingsWindow window = root.AddComponent<TELROZOSettingsWindow>();
		window.Focus = eBackButtonFocus.Settings;
		window.language_select_scene = eTELROZOLevelNames._5_LanguageSelect;
		EngineHost.AutoWire(window);

		RectTransform language = Button(root, "language"), intro = Button(root, "intro"), login = Button(root, "login");
		RectTransform achievements = Button(root, "achievements"), close = Button(root, "close");
		// login_text comes from AutoWire. Reparenting it with worldPositionStays false keeps its
		// local offset inside the login button.
		window.login_text.transform.SetParent(login, false);
		window.button_positions = new[]
		{
			Layout(new[] { language, intro, close }, login.gameObject, achievements.gameObject),
			Layout(new[] { language, intro, login, close }, achievements.gameObject),
			Layout(new[] { language, intro, login, achievements, close })
		};
		return root;
	}

	static RectTransform Button(GameObject parent, string name)
	{
		return Views.Child<Button>(parent.transform, name).GetComponent<RectTransform>();
	}

	/// <summary>
	/// exclusions may be empty, as it is in the full five-button layout.
	/// </summary>
	static TELROZOSettingsWindow.ButtonLayoutArray Layout(RectTransform[] buttons, params GameObject[] exclusions)
	{
		TELROZOSettingsWindow.ButtonLayout[] layouts = new TELROZOSettingsWindow.ButtonLayout[buttons.Length];
		for (int i = 0; i < buttons.Length; i++)
			layouts[i] = new TELROZOSettingsWindow.ButtonLayout { button_obj = buttons[i], y = -150f * i };
		return new TELROZOSettingsWindow.ButtonLayoutArray { Buttons = layouts, exclusions = exclusions };
	}
}
