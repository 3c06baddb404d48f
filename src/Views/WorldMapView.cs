/*
 * Builds the world map in code. Build adds the scene services shared with the game scene, a level
 * start panel named after its level-name entry, and an equipment object. The other builders make
 * the badge, goal preview and sell window objects that Views pairs with their resource paths. The
 * panel gets its element sprites and badge template before AutoWire creates its missing child
 * objects, and each panel's back-button focus value is set before wiring.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The world map scene: events, audio, modal background, the level start panel and the equipment
/// screen; the panel's element badge and goal row, and the weapon sell window.
/// </summary>
public static class WorldMapView
{
	public static void Build()
	{
		GameSceneView.BuildSceneServices();

		GameObject panel = new GameObject(eTELROZOLevelNames.Config_2_LevelStart.ToString());
		panel.AddComponent<RectTransform>();
		GKSSLevelStart start = panel.AddComponent<GKSSLevelStart>();
		start.element_prefab = Resources.Load<Transform>("Prefabs/ElementBadge");
		start.e_fire = Resources.Load<Sprite>("Sprites/ElementFire");
		start.e_ice = Resources.Load<Sprite>("Sprites/ElementIce");
		start.e_lightn = Resources.Load<Sprite>("Sprites/ElementLightning");
		start.e_poison = Resources.Load<Sprite>("Sprites/ElementPoison");
		start.e_none = Resources.Load<Sprite>("Sprites/ElementNone");
		start.Focus = eBackButtonFocus.LevelStart;
		EngineHost.AutoWire(start);
		// Only valid after AutoWire, which creates goal_element_object when no value was set.
		start.goal_element_object.sizeDelta = new Vector2(400f, 200f);

		new GameObject(eTELROZOLevelNames.Config_0_WeaponEquip.ToString()).AddComponent<HEquipment>();
	}

	public static GameObject BuildBadge()
	{
		Image badge = Views.Child<Image>(null, "ElementBadge");
		Views.Child<TextMeshProUGUI>(badge.transform, "Count");
		return badge.gameObject;
	}

	public static GameObject BuildGoal()
	{
		GameObject root = new GameObject("LevelStartGoalPrefab");
		root.AddComponent<RectTransform>();
		GoalPreview goal = root.AddComponent<GoalPreview>();
		EngineHost.AutoWire(goal);
		// GetFields without flags lists public instance fields only, so every public Sprite field
		// loads Sprites/Goals/ plus the field's own name; renaming a field changes the file it
		// needs.
		foreach (FieldInfo f in typeof(GoalPreview).GetFields())
		{
			if (f.FieldType == typeof(Sprite))
				f.SetValue(goal, Resources.Load<Sprite>("Sprites/Goals/" + f.Name));
		}
		return root;
	}

	public static GameObject BuildEquipSell()
	{
		GameObject root = new GameObject("HEquipSellPrefab");
		root.AddComponent<RectTransform>();
		HEquipSell sell = root.AddComponent<HEquipSell>();
		sell.Focus = eBackButtonFocus.Popup;
		EngineHost.AutoWire(sell);
		return root;
	}
}
