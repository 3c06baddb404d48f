/*
 * Tests the level start panel on the world map. Open loads level index 3 and records every scene
 * selection event in selected. Selecting MagicSelect leaves the panel hidden, while selecting
 * LevelStart shows it.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelStartTests
{
	static eTELROZOLevelNames? selected;

	static GKSSLevelStart Open()
	{
		EngineHost.Reset();
		WMap.auto_open_map = -1;
		BackButtonScanner.current_focus = eBackButtonFocus.Map;
		TELROZOLevel.LoadLevel(3);
		SceneManager.LoadScene("_1_WorldMap");
		GKSSLevelStart panel = Object.FindObjectOfType<GKSSLevelStart>();
		EngineHost.Frame();
		selected = null;
		TELROZOEvents.Instance.onSelectScene += s => selected = s;
		TELROZOEvents.OnSelectScene(eTELROZOLevelNames.Config_1_MagicSelect);
		Assert.False(panel.gameObject.activeSelf);
		TELROZOEvents.OnSelectScene(eTELROZOLevelNames.Config_2_LevelStart);
		Assert.True(panel.gameObject.activeSelf);
		return panel;
	}

	[Fact]
	public void OpensWithTitleBadgesAndGoals()
	{
		GKSSLevelStart panel = Open();
		// Level index 3 is shown as "Level 4".
		Assert.Equal("Level 4", panel.level_text.text);
		string[] badges = panel.element_group_object.GetComponentsInChildren<Image>()
			.Select(i => i.sprite.name + " " + i.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();
		Assert.Equal(new[] { "ElementIce x1", "ElementFire x2", "ElementLightning x1", "ElementNone x2", "ElementPoison x1" }, badges);

		GoalPreview[] goals = panel.goal_element_object.GetComponentsInChildren<GoalPreview>();
		Assert.Equal(new[] { "minkills", "fire", "gems", "maxkills", "stone_clear" }, goals.Select(g => g.goal_icon.sprite.name));
		Assert.Equal(new[] { "Defeat 10 monsters", "Find 20", "Collect 3 gems", "Defeat max 2", "Collect STONE" }, goals.Select(g => g.goal_text.text));
		for (int i = 1; i < goals.Length; i++)
			Assert.Equal(-60f, goals[i].transform.position.y - goals[i - 1].transform.position.y, 3);
	}

	[Fact]
	public void ClosesByButtonOrBackKeyAndReturnsToMap()
	{
		GKSSLevelStart panel = Open();
		panel.CloseLevelSelect();
		Assert.True(EngineHost.RunUntil(() => !panel.gameObject.activeSelf));
		// Closing hands focus back to the map; SlidingWindowClosed then selects the world map
		// scene.
		Assert.Equal(eBackButtonFocus.Map, BackButtonScanner.current_focus);
		panel.SlidingWindowClosed();
		Assert.Equal(eTELROZOLevelNames._1_WorldMap, selected);

		TELROZOEvents.OnSelectScene(eTELROZOLevelNames.Config_2_LevelStart);
		// With focus on a popup, the back key is ignored.
		BackButtonScanner.current_focus = eBackButtonFocus.Popup;
		EngineHost.PressBack();
		EngineHost.RunFrames(30);
		Assert.True(panel.gameObject.activeSelf);
		BackButtonScanner.current_focus = eBackButtonFocus.LevelStart;
		EngineHost.PressBack();
		Assert.True(EngineHost.RunUntil(() => !panel.gameObject.activeSelf));
	}

	[Fact]
	public void GoesOnToMagicSelectOrGameScene()
	{
		GKSSLevelStart panel = Open();
		Assert.False(panel.weapon_select.activeSelf);
		// The weapon picker shows only once a weapon is owned, and only after the panel is opened
		// again.
		Inventory.Weapons.Seti("SWORD", 1);
		TELROZOEvents.OnSelectScene(eTELROZOLevelNames.Config_2_LevelStart);
		Assert.True(panel.weapon_select.activeSelf);

		Inventory.Powerups.Set("0", "NUKE");
		// With a powerup in slot 0 the panel leads to magic select; with the slot cleared it loads
		// the game scene directly.
		panel.onTargetDestinationReached();
		Assert.Equal(eTELROZOLevelNames.Config_1_MagicSelect, selected);
		Assert.False(panel.weapon_select.activeSelf);

		Inventory.ClearPowerupSlot(0);
		panel.onTargetDestinationReached();
		Assert.Equal("_3_GameScene", SceneManager.GetActiveScene().name);
		Assert.NotNull(Object.FindObjectOfType<GAME.GKSGAMESTATE>());
	}
}
