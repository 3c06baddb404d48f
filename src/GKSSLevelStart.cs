/*
 * Shows and hides the level-start parchment panel. It hides itself at Start and waits for a
 * scene-select event whose level name matches its GameObject name. When that event comes, it fills
 * in the level title, one icon per enemy element with a count, and the objective previews, then
 * fades the screen and slides the parchment in. Closing slides the parchment out and fades back,
 * and the static WMap.auto_open_map decides whether the world map is reopened afterwards. While
 * the panel is open, a back-button handler is subscribed, and it closes the panel only when
 * BackButtonScanner focus equals Focus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;


public class GKSSLevelStart : MonoBehaviour , IBackButton {

    public GameObject element_group_object;
    public GameObject parchment;

    public GameObject weapon_select;

    public UIPanelSlide parchment_animator;
    public mbsScreenFader fader;    

    /// <summary>
    /// Static, so one flag is shared by every instance: ShowScene sets it true, and closing or
    /// OnDestroy sets it false.
    /// </summary>
    public static bool IsOpen = false;

    public RectTransform goal_element_object;
    public Transform hearts_prefab;
    public Transform element_prefab;

    public Sprite e_fire;
    public Sprite e_ice;
    public Sprite e_lightn;
    public Sprite e_poison;
    public Sprite e_none;

    public TMPro.TextMeshProUGUI level_text;
    public TMPro.TextMeshProUGUI goals_text;

    RectTransform selected_heart;

    public eBackButtonFocus Focus;

    /// <summary>
    /// Loaded by its enum name through ToString, so the name must match a scene name.
    /// </summary>
    public eTELROZOLevelNames level_to_load = eTELROZOLevelNames._3_GameScene;

    // Use this for initialization
    void Start() {

        if (UIUtilities.CheckIphoneX()) { 

        }

        //exit animation as the map is revealed
        parchment_animator.onFinshSlideOut += OnSceneHidden;

        weapon_select.SetActive(false);

        // Subscribing before deactivating lets ShowScene later reactivate this object, because
        // Start runs only once.
        TELROZOEvents.Instance.onSelectScene += ShowScene;
        //pre- hide UI, in case a scene trigger is present in editor
        gameObject.SetActive(false);
    }

    void OnDestroy() {
        UnregisterBackButton();
        // The events singleton can already be gone during teardown, hence the null check before
        // unsubscribing.
        if (null != TELROZOEvents.Instance) {
            TELROZOEvents.Instance.onSelectScene -= ShowScene;
        }
        IsOpen = false;
    }

    void HandleAvailabilitychanged(bool available) {

    }


    void ShowElements() {
        TELROZOLevelData level = TELROZOLevel.CurrentLevelInfo;

        goals_text.characterSpacing = DTranslation.characterSpacing;
        level_text.characterSpacing = DTranslation.characterSpacing;
        // selected_map is shown one-based, so map 0 fills the title's placeholder with 1.
        level_text.text = string.Format(DB.COPY.level_start_title.copy, 1 + TELROZOLevel.selected_map);
        goals_text.text = DB.COPY.level_start_goals.copy;
        string[] waves = level.EnemyWaves;

        int fire = 0, ice = 0, light = 0, poison = 0, none = 0;
        int cycle = 0;
        int shown_count = 0;

        int wave_index = -1;

        // Attack rates are '|'-separated and read at the same index as EnemyWaves, so entry i
        // belongs to wave i.
        string[] rates = DB.LEVEL_DATA[TELROZOLevel.CurrentLevelInfo.ID].EnemyAttackRate.Split('|');

        foreach (string code in waves) {

            // Incremented before any skip, so wave_index stays aligned with rates even for skipped
            // waves.
            wave_index++;

            if (code == "NONE" || code == string.Empty) {
                continue;
            }

            if (code.IndexOf("CHEST") >= 0) {//dont count chests
                continue;
            }

            // Only a rate that starts with "99" is skipped: "99" or "995" match, but "199" does
            // not.
            if (rates[wave_index].IndexOf("99") == 0) {//don't count spawning walls (index of as compared to contains)
                continue;
            }

            // Every enemy whose ID matches the code is counted, and shown_count rises only the
            // first time an element appears, so it ends as the number of distinct elements. For
            // waves fire, fire, ice, the counts are fire=2 and ice=1, with shown_count=2.
            foreach (DBTypes.ENEMIES e in DB.ENEMIES) {
                if (e.ID == code) {
                    switch (e.Element) {
                        case DBTypes.ENEMIES.eElement.FIRE: {
                                if (fire == 0) {
                                    ++shown_count;
                                }
                                ++fire;
                                break;
                            }
                        case DBTypes.ENEMIES.eElement.ICE: {
                                if (ice == 0) {
                                    ++shown_count;
                                }
                                ++ice;
                                break;
                            }
                        case DBTypes.ENEMIES.eElement.LIGHTNING: {
                                if (light == 0) {
                                    ++shown_count;
                                }
                                ++light;
                                break;
                            }
                        case DBTypes.ENEMIES.eElement.POISON: {
                                if (poison == 0) {
                                    ++shown_count;
                                }
                                ++poison;
                                break;
                            }
                        default: {
                                if (none == 0) {
                                    ++shown_count;
                                }
                                ++none;
                                break;
                            }
                    }
                }
            }
        }

        // The panel can be shown repeatedly, so icons and goal previews from the previous showing
        // are destroyed before new ones are built.
        int child_index = 0;
        if (element_group_object.transform.childCount > 0) {
            child_index = element_group_object.transform.childCount - 1;

            for (; child_index >= 0; --child_index) {
                Destroy(element_group_object.transform.GetChild(child_index).gameObject);
            }
        }

        if (goal_element_object.transform.childCount > 0) {
            child_index = goal_element_object.transform.childCount - 1;

            for (; child_index >= 0; --child_index) {
                Destroy(goal_element_object.transform.GetChild(child_index).gameObject);
            }
        }

        // Each pass takes the first non-zero counter in the order ice, fire, lightning, none,
        // poison and then zeroes it. That gives one icon per element in that fixed order, with
        // poison as the fallback branch. In the example above, pass one shows ice x1 and pass two
        // shows fire x2.
        for (; cycle < shown_count; ++cycle) {
            Transform clone = Instantiate(element_prefab);
            Image image = clone.GetComponentInChildren<Image>();
            TextMeshProUGUI multi = clone.GetComponentInChildren<TextMeshProUGUI>();

            if (ice > 0) {
                image.sprite = e_ice;
                multi.text = "x" + ice;
                ice = 0;
            } else if (fire > 0) {
                image.sprite = e_fire;
                multi.text = "x" + fire;
                fire = 0;
            } else if (light > 0) {
                image.sprite = e_lightn;
                multi.text = "x" + light;
                light = 0;
            } else if (none > 0) {
                image.sprite = e_none;
                multi.text = "x" + none;
                none = 0;
            } else {
                image.sprite = e_poison;
                multi.text = "x" + poison;
                poison = 0;
            }

            clone.SetParent(element_group_object.transform);

            // On iPhone X the scale of the reparented icon is reset to one.
            if (UIUtilities.CheckIphoneX()) {
                RectTransform t = clone.GetComponent<RectTransform>();
                if (t != null) {
                    t.localScale = Vector3.one;
                }
            }
        }

        // Objectives are parsed here when none are loaded yet, so the list below is filled.
        if (TELROZOLevel.CurrentLevelInfo.LevelObjectivesCount == 0) {
            TELROZOLevel.ParseLevel();//if triggered seperately
        }

        int goalCounter = 0;
        // With n>1 objectives, the first offset is n*60 minus half the container height minus 15.
        // For example, 3 objectives in a 200-high container give 180-100-15=65, then 5, then -55.
        // With one objective the offset is never applied.
        float objectivePos = (TELROZOLevel.CurrentLevelInfo.objectives.Count == 1 ? 0 : TELROZOLevel.CurrentLevelInfo.objectives.Count * 60) - (goal_element_object.sizeDelta.y / 2) - 15;//(static numbers for cut off at bottom of MAP/PARCHMENT)

        foreach (TELROZOLevelObjectives o in TELROZOLevel.CurrentLevelInfo.objectives) {

            GoalPreview goalPreview = GoalPreview.SpawnInstance();
            goalPreview.transform.SetParent(goal_element_object.transform, false);
            goalPreview.SetIcon(o.objective, o.i_param, o.s_param, goalCounter);

            if (TELROZOLevel.CurrentLevelInfo.objectives.Count > 1) {
                goalPreview.transform.position += new Vector3(0, objectivePos, 0);
                objectivePos -= 60;
            }

            ++goalCounter;

        }


        // The fade and slide-in start only after the contents are built.
        fader.FadeOut();
        parchment_animator.SlideIn();
        // The weapon selector is shown only when more than two weapon keys exist.
        weapon_select.SetActive(Inventory.Weapons.Keys.Length > 2);//auto - hide if 1 opr less            

    }

    

    public void ShowScene(eTELROZOLevelNames levelname) {
        // Every subscribed panel receives the event, but only the one whose GameObject name equals
        // the enum name responds.
        if (name == levelname.ToString()) {
            RegisterBackButton();
            BackButtonScanner.current_focus = Focus;
            gameObject.SetActive(true);
            IsOpen = true;
            ShowElements();
            // Moving to last sibling draws the panel above its siblings.
            transform.SetAsLastSibling();
            weapon_select.SetActive(Inventory.Weapons.Keys.Length > 2);//auto - hide if 1 opr less            
        }
    }

    /// <summary>
    /// Runs when the parchment finishes sliding out, handing back-button focus to the map.
    /// </summary>
    private void OnSceneHidden() {
        BackButtonScanner.current_focus = eBackButtonFocus.Map;
        gameObject.SetActive(false);
        weapon_select.SetActive(false);
    }

    public void ShowMagicEquipSscreen() {
        TELROZOEvents.OnSelectScene(eTELROZOLevelNames.Config_1_MagicSelect);
        weapon_select.SetActive(false);
    }

    public void ShowArmourEquipSscreen() {
        TELROZOEvents.OnSelectScene(eTELROZOLevelNames.Config_0_WeaponEquip);

        weapon_select.SetActive(false);
    }

    /// <summary>
    /// Uses -1 as auto_open, which makes SlidingWindowClosed select the world map.
    /// </summary>
    public void CloseLevelSelect() {
        IsOpen = false;
        CloseLevelSelect(-1);
    }

    public void CloseLevelSelect(int auto_open) {
        UnregisterBackButton();
        if (TELROZOShamusDialogue.tutorial_active) {
        }
        // Stored statically on WMap and read later in SlidingWindowClosed, and
        // onTargetDestinationReached sets it to the current level ID.
        WMap.auto_open_map = auto_open;
        parchment_animator.SlideOut();
        fader.FadeIn();
        IsOpen = false;
    }

    /// <summary>
    /// Moves the panel to first sibling and hides it. The world map is selected only when
    /// auto_open_map is negative.
    /// </summary>
    public void SlidingWindowClosed() {
        weapon_select.SetActive(false);
        transform.SetAsFirstSibling();//player should be visible first, so magic etc  popup should come from underneath player.

        gameObject.SetActive(false);
        if (WMap.auto_open_map < 0) {
            TELROZOEvents.OnSelectScene(eTELROZOLevelNames._1_WorldMap);
            BackButtonScanner.current_focus = eBackButtonFocus.Map;
        }
    }
    
    /// <summary>
    /// With exactly one power-up defined, the level scene loads directly; otherwise the magic equip
    /// screen is selected first.
    /// </summary>
    public void onTargetDestinationReached() {
        WMap.auto_open_map = TELROZOLevel.CurrentLevelInfo.ID;
        //if already configured....
        if (Inventory.Powerups.defined.Count == 1) {
            SceneManager.LoadScene(level_to_load.ToString());
        } else {
            ShowMagicEquipSscreen();
        }
    }

    public void RegisterBackButton() {
        // Added on each ShowScene call and removed in CloseLevelSelect and OnDestroy.
        TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
    }

    public void UnregisterBackButton() {
        if (null != TELROZOEvents.Instance) {
            TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
        }
    }

    /// <summary>
    /// Back presses are ignored while another screen holds the focus.
    /// </summary>
    public void BackButtonResponse() {
        if (BackButtonScanner.current_focus == Focus) {
            CloseLevelSelect();
        }
    }
}
