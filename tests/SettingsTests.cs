/*
 * Tests the settings window over the game scene. Open saves music at 0.6 and effects at 0.4, gives
 * focus to the game and spawns the window. The tests cover sign-in layout, volume sliders,
 * closing, the language scene, the intro movie and the button lock.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
	static TELROZOSettingsWindow Open()
	{
		EngineHost.Reset();
		AchievementManager.isReady = false;
		TELROZOLevel.selected_map = 0;
		BackButtonScanner.current_focus = eBackButtonFocus.Game;
		Inventory.BGVolume = 0.6f;
		Inventory.SFXVolume = 0.4f;
		SceneManager.LoadScene("_3_GameScene");
		TELROZOSettingsWindow window = TELROZOSettingsWindow.SpawnInstance();
		EngineHost.Frame();
		return window;
	}

	[Fact]
	public void OpeningShowsSettingsAndSignInSwitchesLayout()
	{
		TELROZOSettingsWindow w = Open();
		Assert.Equal(" v " + Application.version, w.version.text);
		Assert.Equal(0.6f, w.music_vol.value);
		Assert.Equal(0.4f, w.sound_effects_vol.value);
		Assert.NotNull(GameObject.Find("login"));
		Assert.Null(GameObject.Find("achievements"));
		Assert.Equal("Log in", w.login_text.GetComponent<TMPro.TextMeshProUGUI>().text);

		// Signing in swaps the login button for achievements and relabels it; signing out undoes
		// this and turns off auto sign-in.
		w.LogInOrOut();
		Assert.NotNull(GameObject.Find("achievements"));
		Assert.Equal("Log out", w.login_text.GetComponent<TMPro.TextMeshProUGUI>().text);

		w.LogInOrOut();
		Assert.Null(GameObject.Find("achievements"));
		Assert.Equal("Log in", w.login_text.GetComponent<TMPro.TextMeshProUGUI>().text);
		Assert.False(Inventory.autoLoginGooglePlay);

		w.ShowAchievements();
		Assert.Contains("Achievements: show", EngineHost.Log);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SlidersSetChannelsAndClosingSavesThem(bool backKey)
	{
		TELROZOSettingsWindow w = Open();
		Assert.Equal(eBackButtonFocus.Settings, BackButtonScanner.current_focus);
		w.music_vol.value = 0.3f;
		w.OnBGVolumeChanged();
		w.sound_effects_vol.value = 0.2f;
		w.OnSFXVolumeChanged();
		// Music drives the Ambient channel, and the effects slider drives both Explosions and
		// Hits.
		Assert.Equal(0.3f, TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient));
		Assert.Equal(0.2f, TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Explosions));
		Assert.Equal(0.2f, TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Hits));

		// Time is stopped here, to show that closing sets the time scale back to 1.
		Time.timeScale = 0f;
		if (backKey)
			EngineHost.PressBack();
		else
			w.CloseOptionsPanel();
		EngineHost.Frame();
		Assert.False(w.animator.GetBool("Open"));
		w.SlidingWindowClosed();
		EngineHost.Frame();
		// Only SlidingWindowClosed destroys the window and saves the volumes.
		Assert.False(w);
		Assert.Equal(0.3f, Inventory.BGVolume);
		Assert.Equal(0.2f, Inventory.SFXVolume);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(eBackButtonFocus.Game, BackButtonScanner.current_focus);
	}

	[Fact]
	public void LanguageButtonFadesAndLoadsLanguageSelectASecondLater()
	{
		TELROZOSettingsWindow w = Open();
		float start = Time.time;
		w.LoadLanguageSelectScene();
		Assert.True(w.fader.gameObject.activeSelf);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "_5_LanguageSelect"));
		// The range allows for frame steps around the one-second delay.
		Assert.InRange(Time.time - start, 0.99f, 1.03f);
	}

	[Fact]
	public void IntroMovieFadesListenerOutAndBackToAmbient()
	{
		TELROZOSettingsWindow w = Open();
		w.ShowIntroMovie();
		Assert.True(EngineHost.RunUntil(() => AudioListener.volume == 0f));
		// The listener fades to silence and then back to the saved music volume of 0.6.
		Assert.True(EngineHost.RunUntil(() => AudioListener.volume == 0.6f));
		Assert.True(EngineHost.RunUntil(() => !w.fader.gameObject.activeSelf));
		w.LoadLanguageSelectScene();
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "_5_LanguageSelect"));
		Assert.Equal(0.6f, AudioListener.volume);
	}

	[Fact]
	public void AvoidRepeatedPressLocksButtonForAQuarterSecond()
	{
		TELROZOSettingsWindow w = Open();
		Button b = GameObject.Find("language").GetComponent<Button>();
		float start = Time.time;
		w.AvoidRepeatedPress(b.gameObject);
		Assert.False(b.interactable);
		Assert.True(EngineHost.RunUntil(() => b.interactable));
		// The range allows for frame steps around the quarter-second lock.
		Assert.InRange(Time.time - start, 0.25f, 0.27f);
	}
}
