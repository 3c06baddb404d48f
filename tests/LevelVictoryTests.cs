/*
 * Tests the victory screen spawned in the game scene. Spawn sets a score of 2000 with 2 moves
 * left. The screen counts the score up, lights stars one by one, pays gold and saves stars and the
 * best score. The tests also cover video bonuses, the back key and the scenes that follow closing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelVictoryTests
{
	static TELROZOLevelVictory Spawn(int level = 0)
	{
		EngineHost.Reset();
		PopupLevelup.points_available = 0;
		TELROZOSuperSonic.videos_available = false;
		BackButtonScanner.current_focus = eBackButtonFocus.NONE;
		TELROZOLevel.selected_map = level;
		SceneManager.LoadScene("_3_GameScene");
		TELROZOLevel.currentScore = 2000;
		TELROZOLevel.remainingMoves = 2;
		TELROZOLevelVictory screen = TELROZOLevelVictory.SpawnInstance();
		EngineHost.Frame();
		return screen;
	}

	[Fact]
	public void UnlocksNextLevelCountsScoreAndAwardsStarsInTurn()
	{
		TELROZOLevelVictory screen = Spawn();
		// Winning level 0 unlocks the next stage.
		Assert.Equal(1, Inventory.StagesUnlocked);
		EngineHost.RunUntil(() => screen.stars[0].star_full.activeSelf);
		Assert.NotEqual(2000.FormattedCurrency(), screen.score_text.text);
		EngineHost.RunUntil(() => screen.counters_completed);
		Assert.Equal(2000.FormattedCurrency(), screen.score_text.text);
		Assert.False(screen.stars[1].star_full.activeSelf);
		screen.stars[0].OnStarSettled();
		// The next star lights only after the previous one settles.
		Assert.True(screen.stars[1].star_full.activeSelf);
		Assert.False(screen.stars[2].star_full.activeSelf);
		TELROZOLevel.selected_map = 1;
		SceneManager.LoadScene("_3_GameScene");
		TELROZOLevelVictory next = TELROZOLevelVictory.SpawnInstance();
		Assert.True(EngineHost.RunUntil(() => next.stars[0].star_full.activeSelf));
	}

	[Fact]
	public void MovesLeftAddPointsStarsAndBonusGoldAndTheBestScoreIsKept()
	{
		TELROZOLevelVictory screen = Spawn();
		// Set after Spawn's first frame and still counted, which shows moves are read later. From
		// 2000 points and 3 moves to 5000 gives 1000 points per move; the 3000 gold and 3 stars
		// come out of the same run.
		TELROZOLevel.remainingMoves = 3;
		EngineHost.RunUntil(() => screen.continue_button.activeSelf);
		Assert.Equal(5000.FormattedCurrency(), screen.score_text.text);
		Assert.Equal(3, Inventory.LevelStars(0));
		Assert.Equal(3000, Inventory.Coins);
		Assert.True(EngineHost.RunUntil(() => screen.loot_gold_text.text == "x 3000"));
		TELROZOLevel.currentScore = 300;
		TELROZOLevelVictory second = TELROZOLevelVictory.SpawnInstance();
		EngineHost.Frame();
		// A lower second score still shows 5000 as the best.
		Assert.Equal(string.Format(DB.COPY.level_complete_bestscore.copy, 5000.FormattedCurrency()), second.best_score_text.text);
	}

	[Fact]
	public void WatchingAVideoDoublesTheBonusOnlyWhenOnePlays()
	{
		TELROZOLevelVictory screen = Spawn();
		Assert.True(EngineHost.RunUntil(() => screen.loot_gold_text.text == "x 2000"));
		// With no video available, the screen shows the didn't-play line and the coins stay at
		// 2000.
		screen.WatchVideo();
		Assert.Equal(DB.DialogueLines(DB.SHAMUSDATA[0].VideoDidntPlay)[0], Object.FindObjectOfType<TELROZOShamusDialogue>().dialogue_text.text);
		Assert.Equal(2000, Inventory.Coins);
		TELROZOSuperSonic.videos_available = true;
		TELROZOSuperSonic.PlayNextVideoForTest();
		screen.WatchVideo();
		Assert.Equal(4000, Inventory.Coins);
	}

	[Fact]
	public void BackWhileCountingSkipsToTheEndThenCloses()
	{
		TELROZOLevelVictory screen = Spawn();
		EngineHost.RunUntil(() => screen.stars[0].star_full.activeSelf);
		EngineHost.PressBack();
		EngineHost.Frame();
		// One back press jumps to the final values: 2000 + 2 × 1000 = 4000 points, 2 stars and
		// 2000 gold; a second press starts the fade.
		Assert.Equal(4000.FormattedCurrency(), screen.score_text.text);
		Assert.Equal(2, Inventory.LevelStars(0));
		Assert.Equal(2000, Inventory.Coins);
		EngineHost.PressBack();
		EngineHost.Frame();
		Assert.True(screen.FadeToBlack.gameObject.activeSelf);
	}

	[Fact]
	public void ClosingWithLevelUpPointsRaisesTheLevelUpEvent()
	{
		TELROZOLevelVictory screen = Spawn();
		bool shown = false;
		TELROZOEvents.Instance.onShowLevelUp += () => shown = true;
		PopupLevelup.points_available = 1;
		// With level-up points waiting, closing raises the level-up event instead of fading.
		screen.OnCloseGameOverScreenClick();
		Assert.True(shown);
		Assert.False(screen.FadeToBlack.gameObject.activeSelf);
	}

	[Fact]
	public void ClosingFadesTheAmbientAndLoadsTheNextScene()
	{
		Spawn().OnCloseGameOverScreenClick();
		EngineHost.RunFrames(10);
		// Ten frames in, the ambient volume is partway through its fade.
		Assert.InRange(TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient), 0.1f, 0.99f);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "_2_LoadScene"));
		// Closing the second-to-last level leads to _6_PostLast instead of the load scene.
		Spawn(DB.LEVEL_DATA.Length - 2).OnCloseGameOverScreenClick();
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "_6_PostLast"));
	}
}
