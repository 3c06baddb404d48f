/*
 * Builds one goal badge for the level start screen. SetIcon picks an icon sprite and a formatted
 * label from the objective type and its specify string, then sizes the text and the badge around
 * it. MINKILLS and COLLECT text comes from the DB.COPY strings. MINTILES, MAXKILLS and CLEAR
 * instead format the goal_labels entry chosen by the objective's numeric value.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoalPreview : MonoBehaviour
{
    public TextMeshProUGUI goal_text;
    public Image goal_icon;


    public Sprite moves;
    public Sprite minkills;

    public Sprite gems;
    public Sprite fancygems;
    public Sprite key;
    public Sprite meat;
    public Sprite veggies;
    public Sprite drink;

    public Sprite fire;
    public Sprite ice;
    public Sprite lightning;
    public Sprite poison;

    public Sprite maxkills;

    public Sprite stone_clear;
    public Sprite fire_clear;
    public Sprite ice_clear;
    public Sprite poison_clear;

    static Dictionary<string, int> hy;


    public static GoalPreview SpawnInstance()
    {
        // Loads Prefabs/LevelStartGoalPrefab from Resources and instantiates a new copy on every
        // call.
        return Object.Instantiate(Resources.Load<GoalPreview>("Prefabs/LevelStartGoalPrefab"));
    }

    public void SetIcon(LevelObjectiveTypes objective, int value, string specify, int goal_index)
    {
        goal_text.characterSpacing = DTranslation.characterSpacing;

        // The enum's integer value indexes goal_labels directly, so the array order must follow
        // LevelObjectiveTypes.
        int label_index = (int)objective;

        switch (objective)
        {
            case LevelObjectiveTypes.MINKILLS:
                goal_icon.sprite = minkills;
                goal_text.text = string.Format(DB.COPY.level_start_defeatmonsters.copy, value);
                break;
            case LevelObjectiveTypes.MINTILES:
                // Matched case-insensitively; an unlisted value leaves the sprite unchanged, and
                // the label shows specify upper-cased.
                switch (specify.ToLower())
                {
                    case "fire": goal_icon.sprite = fire;
                        break;
                    case "ice": goal_icon.sprite = ice;
                        break;
                    case "lightning": goal_icon.sprite = lightning;
                        break;
                    case "poison": goal_icon.sprite = poison;
                        break;
                    case "gem": goal_icon.sprite = gems;
                        break;
                    case "meat": goal_icon.sprite = meat;
                        break;
                    case "veggies": goal_icon.sprite = veggies;
                        break;
                    case "drink": goal_icon.sprite = drink;
                        break;
                    case "key": goal_icon.sprite = key;
                        break;
                }
                goal_text.text = string.Format(goal_labels[label_index], value, specify.ToUpper());
                break;
            case LevelObjectiveTypes.MAXKILLS:
                goal_icon.sprite = maxkills;
                goal_text.text = string.Format(goal_labels[label_index], value);
                break;
            case LevelObjectiveTypes.COLLECT:
                // An unlisted value here leaves both the sprite and the text as they were.
                switch (specify.ToLower())
                {
                    case "fancygem":
                        goal_icon.sprite = fancygems;
                        goal_text.text = string.Format(DB.COPY.level_start_collectgems.copy, value);
                        break;
                    case "gem":
                        goal_icon.sprite = gems;
                        goal_text.text = string.Format(DB.COPY.level_start_collectgems.copy, value);
                        break;
                    case "meat":
                        goal_icon.sprite = meat;
                        goal_text.text = string.Format(DB.COPY.level_start_collectmeat.copy, value);
                        break;
                    case "veggies":
                        goal_icon.sprite = veggies;
                        goal_text.text = string.Format(DB.COPY.level_start_collectveggies.copy, value);
                        break;
                    case "drink":
                        goal_icon.sprite = drink;
                        goal_text.text = string.Format(DB.COPY.level_start_collectales.copy, value);
                        break;
                    case "key":
                        goal_icon.sprite = key;
                        goal_text.text = string.Format(DB.COPY.level_start_collectkeys.copy, value);
                        break;
                }
                break;
            case LevelObjectiveTypes.CLEAR:
                // Unlike the cases above, this match is case-sensitive and expects upper-case
                // names.
                switch (specify)
                {
                    case "STONE":
                        goal_icon.sprite = stone_clear;
                        break;
                    case "FIRE":
                        goal_icon.sprite = fire_clear;
                        break;
                    case "ICE":
                        goal_icon.sprite = ice_clear;
                        break;
                    case "POISON":
                        goal_icon.sprite = poison_clear;
                        break;
                }
                goal_text.text = string.Format(goal_labels[label_index], specify);
                break;
        }

        // The mesh is rebuilt first so that preferredWidth and preferredHeight reflect the text
        // just set.
        goal_text.ForceMeshUpdate();
        goal_text.rectTransform.sizeDelta = new Vector2(goal_text.preferredWidth, goal_text.preferredHeight);

        // The text is shifted right by half its width plus 60; for a preferred width of 200 it
        // lands at x = 160, and the badge below becomes 260 wide and 60 high.
        goal_text.rectTransform.localPosition = new Vector2((goal_text.preferredWidth / 2f)+60f, 0f);

        RectTransform rt = GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(goal_text.rectTransform.sizeDelta.x + 60f, 60f);

        RectTransform icon = goal_icon.GetComponent<RectTransform>();
        Vector3 pos = icon.anchoredPosition;
        // The icon keeps its y and z and is pinned at x = -20.
        icon.anchoredPosition = new Vector3(-20f, pos.y, pos.z);
    }

    /// <summary>
    /// Because this array is public, Unity serializes it, so values saved on the prefab replace
    /// these defaults.
    /// </summary>
    public string[] goal_labels = new string[] { "Defeat {0}", "Find {0}", "Collect {0}", "Defeat max {0}" };
}
