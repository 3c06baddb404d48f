using System;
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

	static bool Touching(TELROZOTile a, TELROZOTile b)
	{
		return a != b && a.tile_type == b.tile_type && a.tile_type.TileType == DBTypes.TILES.eTileType.NORMAL
			&& Math.Abs(a.grid_index_col - b.grid_index_col) <= 1 && Math.Abs(a.grid_index_row - b.grid_index_row) <= 1;
	}

	static void PlayChain()
	{
		GKSBOARDSTATE board = GKSBOARDSTATE.Instance;
		for (int i = 0; i < 49 * 49 * 49; i++)
		{
			TELROZOTile a = board.GetTileAt(i % 7, i / 7 % 7), b = board.GetTileAt(i / 49 % 7, i / 343 % 7), c = board.GetTileAt(i / 2401 % 7, i / 16807);
			if (!Touching(a, b) || !Touching(b, c) || a == c)
				continue;
			EngineHost.Press(a.gameObject);
			EngineHost.Frame();
			EngineHost.MoveTo(b.gameObject);
			EngineHost.Frame();
			EngineHost.MoveTo(c.gameObject);
			EngineHost.Frame();
			EngineHost.Release();
			EngineHost.RunFrames(3);
			return;
		}
		Assert.Fail("no 3-chain on the board");
	}

	[Fact]
	public void PanelShowsTheChainShotAndTheReplaySlotOnlyWithActionReplay()
	{
		StartLevel();
		PlayChain();
		Texture2D shot = TELROZOScreenshots.screenshots[0];
		Assert.Equal(Screen.width, shot.width);
		Assert.Equal(Screen.height, shot.height);

		TELROZOScreenshots.use_action_replay = true;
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
		for (float scale = 1.05f; scale < 1.25f; scale += 0.05f)
		{
			tile.transform.localScale = new Vector3(scale, scale, 1);
			EngineHost.Frame();
			Assert.Same(scale < 1.125f ? tile.transform : white.target_parent, white.highlight.parent);
			Assert.True(Vector3.Distance(place, white.highlight.position) < 0.001f);
		}
	}
}
