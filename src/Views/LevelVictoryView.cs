/*
 * Build makes the victory screen with three star children. Each star gets an AudioSource and a
 * TELROZOStarAward that points back to the screen, then EngineHost.AutoWire fills the remaining
 * references. Each star's AudioSource and back-reference are set before that star is wired, and
 * the stars are wired before the screen. After wiring, the parts that must start off are hidden.
 */
using UnityEngine;

/// <summary>
/// The level-complete screen with its three stars.
/// </summary>
public static class LevelVictoryView
{
	public static GameObject Build()
	{
		GameObject root = new GameObject("LevelVictory");
		TELROZOLevelVictory screen = root.AddComponent<TELROZOLevelVictory>();
		screen.stars = new TELROZOStarAward[3];
		for (int i = 0; i < screen.stars.Length; i++)
		{
			GameObject obj = new GameObject("Star" + i);
			obj.transform.SetParent(root.transform, false);
			obj.AddComponent<AudioSource>();
			TELROZOStarAward star = screen.stars[i] = obj.AddComponent<TELROZOStarAward>();
			star.victory_screen = screen;
			EngineHost.AutoWire(star);
			// Each star starts empty: animator off, full star and sun beam hidden.
			star.animator.enabled = false;
			star.star_full.SetActive(false);
			star.sun_beam.SetActive(false);
		}
		EngineHost.AutoWire(screen);
		screen.rewards_banner_object.AddComponent<Animator>();
		screen.coin_shower_icon = Resources.Load<Sprite>("Sprites/Coin");
		screen.coins_counter_id = "COUNTUP";
		screen.Focus = eBackButtonFocus.Victory;
		// These five screen parts start hidden.
		foreach (GameObject hidden in new[] { screen.screen_progress, screen.loot_gold_obj, screen.video_rewards_object, screen.moves_left_obj, screen.continue_button })
			hidden.SetActive(false);
		return root;
	}
}
