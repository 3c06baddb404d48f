/*
 * Tests the screenshot panel and the tile highlight after a level starts. A dragged chain stores a
 * full-screen shot that the panel shows in its first slot.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using BOARD;
using Xunit;

public class ScreenshotsTests
{
	static void StartLevel()
	{
		EngineHost.Reset();
		TELROZOLevel.selected_map = 0;
		SceneManager.LoadScene("_3_GameScene");
		EngineHost.Frame();
		Assert.True(EngineHost.RunUntil(() => GKSBOARDSTATE.Instance.CheckIfIsState(BoardState.ACCEPT_INPUT)));
	}

	[Fact]
	public void PanelShowsTheChainShotAndTheReplaySlotOnlyWithActionReplay()
	{
		StartLevel();
		BoardTests.Drag(BoardTests.Chain());
		Texture2D shot = TELROZOScreenshots.screenshots[0];
		Assert.Equal(Screen.width, shot.width);
		Assert.Equal(Screen.height, shot.height);

		TELROZOScreenshots.use_action_replay = true;
		// One panel is spawned with action replay on and one with it off, to compare the replay
		// slot.
		TELROZOScreenshots with_replay = TELROZOScreenshots.SpawnInstance();
		EngineHost.Frame();
		TELROZOScreenshots.use_action_replay = false;
		TELROZOScreenshots panel = TELROZOScreenshots.SpawnInstance();
		EngineHost.Frame();

		Assert.Same(shot, panel.screenshot_images[0].sprite.texture);
		Assert.Null(panel.screenshot_images[1].sprite);
		Assert.Null(panel.screenshot_images[2].sprite);
		Assert.True(with_replay.video_replay_object != null);
		Assert.True(panel.video_replay_object == null);

		panel.ClosePanel();
		Assert.Equal("SlideOut", panel.GetComponent<Animator>().LastPlayed);

		UnityEngine.Object.Destroy(panel.gameObject);
		EngineHost.Frame();
		// Once the panel is destroyed, the first stored sprite is gone too.
		Assert.Null(TELROZOScreenshots.FetchSprite(0));
	}

	[Fact]
	public void HighlightStaysUntilTheTileScalesPast1125ThenMovesKeepingItsPlace()
	{
		StartLevel();
		TELROZOTile tile = GKSBOARDSTATE.Instance.GetTileAt(0, 0);
		TELROZOTileWhiteTileDispute white = tile.GetComponent<TELROZOTileWhiteTileDispute>();
		Vector3 place = white.highlight.position;
		white.OnTileScaled();
		// Scales step by 0.05 from 1.05. Below 1.125 the highlight stays under the tile, from then
		// on it moves to target_parent, and its world position holds within 0.001.
		for (float scale = 1.05f; scale < 1.25f; scale += 0.05f)
		{
			tile.transform.localScale = new Vector3(scale, scale, 1);
			EngineHost.Frame();
			Assert.Same(scale < 1.125f ? tile.transform : white.target_parent, white.highlight.parent);
			Assert.True(Vector3.Distance(place, white.highlight.position) < 0.001f);
		}
	}
}
