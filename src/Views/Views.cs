/*
 * Pairs resource paths and scene names with the code builders that make those objects, and gives
 * the views a helper for new UI children.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Views
{
	/// <summary>
	/// EngineHost.EnsureInit invokes parameterless static methods with this attribute once, before
	/// any scene is loaded through EngineHost, and that scene load calls the builder registered for
	/// the name.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void RegisterViews()
	{
		BOARD.BoardView.Register();
		Resources.Register("Prefabs/Shamus", GameSceneView.BuildShamus);
		Resources.Register("Prefabs/Options", OptionsView.Build);
		Resources.Register("Prefabs/ScreenShotsPanelPrefab", ScreenshotsPanelView.Build);
		Resources.Register("Prefabs/CoinShop", CoinShopView.Build);
		Resources.Register("Prefabs/Nuke", PowerupView.BuildNuke);
		Resources.Register("Effects/Effects", PowerupView.BuildEffects);
		Resources.Register("Prefabs/MysteryGift", GiftPopupView.Build);
		Resources.Register("Prefabs/DialogueBubble", DialogueBubbleView.Build);
		SceneManager.RegisterScene("_3_GameScene", GameSceneView.Build);
		SceneManager.RegisterScene("_1_WorldMap", WorldMapView.Build);
		Resources.Register("Prefabs/ElementBadge", WorldMapView.BuildBadge);
		Resources.Register("Prefabs/LevelStartGoalPrefab", WorldMapView.BuildGoal);
		Resources.Register("Prefabs/HEquipSellPrefab", WorldMapView.BuildEquipSell);
		Resources.Register("Screens/LevelVictory", LevelVictoryView.Build);
	}

	/// <summary>
	/// A new UI child object of parent carrying a T.
	/// </summary>
	public static T Child<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		// Added before the parent is set, so the RectTransform replaces the plain Transform; a
		// null parent, as BuildBadge passes, leaves the object at root.
		go.AddComponent<RectTransform>();
		go.transform.SetParent(parent, false);
		// When T is RectTransform the component already exists, so it is returned instead of being
		// added a second time.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}
}
