/*
 * Runs the options popup: volume sliders, a Google Play sign-in button, the intro movie, a
 * language scene switch and the back button. Start remembers the current back-button focus, loads
 * the slider values from Inventory, parents the window under PreGamePopups if that object exists,
 * and picks a button layout from the Google Play state. OnDestroy writes the slider values back,
 * saves, unregisters and restores the old focus. The panel opens and closes through the animator's
 * Open flag, and SlidingWindowClosed destroys the window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameTypes;

public class TELROZOSettingsWindow : MonoBehaviour, IBackButton
{
    public TMPro.TextMeshProUGUI version;
    public Animator animator;
    public Slider music_vol;
    public Slider sound_effects_vol;
    public mbsScreenFader fader;
    public eTELROZOLevelNames language_select_scene;
    public Localise login_text;
    public string close_clip = "QUIT";
    /// <summary>
    /// Indexed by the value of eOptionsLayoutMode, so it needs an entry for every mode up to
    /// Layout5, three in all.
    /// </summary>
    [SerializeField] public ButtonLayoutArray[] button_positions;
    const float fade_time = 1.2f;
    private bool return_to_menu = false;

    private enum eOptionsLayoutMode { Layout3, Layout4, Layout5 };
    private eOptionsLayoutMode current_layout = eOptionsLayoutMode.Layout3;

    [System.Serializable]
    public class ButtonLayout
    {
        public RectTransform button_obj;
        public float y;
        /// <summary>
        /// Shows the button and places it on its anchors at x = 0 and the stored y.
        /// </summary>
        public void DoLayout()
        {
            button_obj.gameObject.SetActive(true);
            button_obj.anchoredPosition = new Vector2(0f, y);
        }
    }

    [System.Serializable]
    public class ButtonLayoutArray
    {
        public ButtonLayout[] Buttons;
        public GameObject[] exclusions;

        /// <summary>
        /// All buttons are shown and placed first, then each exclusion is hidden, so an object
        /// listed in both ends up hidden.
        /// </summary>
        public void DoLayout()
        {
            for (int ii = 0; ii < Buttons.Length; ii++)
            {
                Buttons[ii].DoLayout();
            }

            if (null != exclusions && exclusions.Length > 0)
            {
                for (int ii = 0; ii < exclusions.Length; ii++)
                {
                    exclusions[ii].SetActive(false);
                }
            }
        }
    }

    public static TELROZOSettingsWindow SpawnInstance()
    {
        return Object.Instantiate(Resources.Load<TELROZOSettingsWindow>("Prefabs/Options"));
    }
    private eBackButtonFocus PreviousFocus;
    public eBackButtonFocus Focus = eBackButtonFocus.Pregame;
    private void Start()
    {
        PreviousFocus = BackButtonScanner.current_focus;
        if (null != version) version.text = " v " + TrackedBundleVersion.Current;
        if (null != fader)
        {
            fader.onFadedIn += DisableFader;
            // The fader is hidden at once, and it hides itself again each time it finishes fading
            // in.
            DisableFader();
        }

        RegisterBackButton();

        music_vol.value = Inventory.BGVolume;
        sound_effects_vol.value = Inventory.SFXVolume;

        GameObject _parent = GameObject.Find("PreGamePopups");
        if (null != _parent)
        {
            transform.SetParent(_parent.transform);
        }

        if (null != TELROZOEvents.Instance)
        {
            TELROZOEvents.Instance.onGooglePlayReady += OnGooglePlayReady;
            // Called once directly so that the layout is set even if the event never fires.
            OnGooglePlayReady(AchievementManager.isReady); // sync the buttons
        }
    }

    private void OnDestroy()
    {
        Inventory.BGVolume = music_vol.value;
        Inventory.SFXVolume = sound_effects_vol.value;
        Inventory.SaveInventory();


        UnregisterBackButton();

        BackButtonScanner.current_focus = PreviousFocus;

        if (null != TELROZOEvents.Instance)
        {
            TELROZOEvents.Instance.onGooglePlayReady -= OnGooglePlayReady;
        }
    }

    private void OnGooglePlayReady(bool ready)
    {
        // Signed in gives Layout5 and signed out gives Layout4; Layout3 is only the starting
        // value.
        current_layout = ready ? eOptionsLayoutMode.Layout5 : eOptionsLayoutMode.Layout4;
        login_text.SetText(ready);
        LayoutButtons();
    }


    public void AvoidRepeatedPress(GameObject obj)
    {
        Button b = obj.GetComponent<Button>();
        if (null != b)
        {
            // Disables the button for 0.25 s. WaitForSeconds runs on scaled time, so with
            // Time.timeScale at 0 the button stays disabled until time runs again.
            StartCoroutine(_denyRepeatedPress(b));
        }
    }

    private IEnumerator _denyRepeatedPress(Button b)
    {
        b.interactable = false;
        yield return new WaitForSeconds(0.25f);
        b.interactable = true;
    }

    private void LayoutButtons()
    {
        button_positions[(int)current_layout].DoLayout();
    }

    public void LogInOrOut()
    {
        if (AchievementManager.isReady)
        {
            AchievementManager.DoLogOut();
            // Logging out also turns off automatic Google Play login.
            Inventory.autoLoginGooglePlay = false;
        }
        else
        {
            AchievementManager.DoLogin();
        }
    }


    public void ShowAchievements()
    {
        AchievementManager.ShowAchievementsAndroid();
    }

    public void LoadLanguageSelectScene()
    {
        fader.gameObject.SetActive(true);
        // Clears any callback left by ShowIntroMovie so that the movie does not start; the scene
        // is then loaded by name one second later.
        fader.onFadedOut = null;
        fader.FadeOut();
        Invoke("LoadLanguageSelectSceneDelayed", 1.0f);
    }

    public void LoadLanguageSelectSceneDelayed()
    {
        SceneManager.LoadScene(language_select_scene.ToString());
    }

    void DisableFader()
    {
        fader.gameObject.SetActive(false);
    }

    public void OnBGVolumeChanged()
    {
        TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Ambient, music_vol.value);
    }

    public void OnSFXVolumeChanged()
    {
        // One slider drives both the Explosions and the Hits channels.
        TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Explosions, sound_effects_vol.value);
        TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Hits, sound_effects_vol.value);
    }

    public void LoadOptionsPanel()
    {
        animator.SetBool("Open", true);
        TELROZOModalBackground.EnableModal();
    }



    public void CloseOptionsPanel()
    {
        TELROZOAudioLoader.Instance.Play(close_clip, 0);
        animator.SetBool("Open", false);
        TELROZOModalBackground.DisableModal();
    }

    public void SlidingWindowClosed()
    {

        // The time scale is restored to normal before the window is destroyed.
        Time.timeScale = 1.0f;
        if (return_to_menu) {
          SceneManager.LoadScene(eTELROZOLevelNames._1_WorldMap.ToString());
          TELROZOModalBackground.DisableModal();
        }
        animator.gameObject.SetActive(false);
        Destroy(gameObject);
    }

    public void ShowIntroMovieAllowSkip()
    {
        ShowIntroMovie();
    }

    public void ShowIntroMovie()
    {
        fader.gameObject.SetActive(true);
        fader.onFadedOut = ShowSettingsVideo;
        fader.FadeOut();
    }

    private void ShowSettingsVideo()
    {
        StartCoroutine(JustShowtheVideo());
    }

    private IEnumerator JustShowtheVideo()
    {
        // Ramps AudioListener.volume from the Ambient channel volume down to 0 at fade_time per
        // second, so a volume of 1 takes about 0.83 s, and then plays the movie.
        float cur_volume = TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient);
        while (cur_volume > 0.0f)
        {
            cur_volume -= (Time.deltaTime * fade_time);
            if (cur_volume < 0.0f) cur_volume = 0.0f;
            AudioListener.volume = cur_volume;
            yield return new WaitForEndOfFrame();
        }

        Handheld.PlayFullScreenMovie("Intro_Small.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        yield return new WaitForSeconds(0.05f);

        if (null != fader)
        {
            fader.FadeIn();
        }
        // After the movie, the fader fades in and the listener volume rises from 0 back to the
        // Ambient volume at the same rate, one step per frame.
        float target_volume = TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient);
        cur_volume = 0.0f;
        while (cur_volume < target_volume)
        {

            cur_volume += Time.deltaTime * fade_time;
            if (cur_volume > target_volume) cur_volume = target_volume;
            AudioListener.volume = cur_volume;
            yield return 1;
        }
    }

    public void RegisterBackButton()
    {
        BackButtonScanner.current_focus = Focus;
        TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
    }

    public void UnregisterBackButton()
    {
        if (null != TELROZOEvents.Instance)
        {
            TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
        }
    }

    public void BackButtonResponse()
    {
        // Reacts only while this window holds the back-button focus; unregistering afterwards
        // stops later back events from closing it again.
        if (BackButtonScanner.current_focus == Focus)
        {
            CloseOptionsPanel();
            UnregisterBackButton();
        }
    }
}
