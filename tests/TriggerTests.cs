/*
 * Tests that load map 4 of the game scene, feed it settle checks and assert which trigger each
 * check fires: a tileset switch, a dialogue bubble or a mystery gift. Load prepares a board and
 * kill counts, and Pass moves through a number of checks. Each test then fires one more settle and
 * inspects the state or popup it causes, so check counts matter.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using BOARD;
using GAME;
using Xunit;

public class TriggerTests
{
	static GKSBOARDSTATE Board { get { return GKSBOARDSTATE.Instance; } }
	static GameState State { get { return GKSGAMESTATEBASE.Instance.CurrentState; } }

	/// <summary>
	/// Any NUKE stock is saved before the scene loads. Kill counts are set only after the board
	/// accepts input.
	/// </summary>
	static void Load(int kills, int nukes = 0)
	{
		EngineHost.Reset();
		if (nukes > 0)
		{
			Inventory.Powerups.Set("0", "NUKE");
			Inventory.Stock.Seti("NUKE", nukes);
			Inventory.SaveInventory();
		}
		TELROZOLevel.selected_map = 4;
		SceneManager.LoadScene("_3_GameScene");
		EngineHost.Frame();
		Assert.True(EngineHost.RunUntil(() => Board.CheckIfIsState(BoardState.ACCEPT_INPUT)));
		// KillCount and TotalKills both get the same value, so Load(9) starts with nine of each.
		TELROZOLevel.KillCount = TELROZOLevel.TotalKills = kills;
	}

	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>
	/// Each loop is one settle check. Any bubble or gift left open is closed and a frame runs, so
	/// the next check starts without a popup.
	/// </summary>
	static void Pass(int checks)
	{
		for (int i = 0; i < checks; i++)
		{
			TELROZOEvents.OnTilesHaveSettled();
			if (Find<TELROZODialogueBubble>()) Find<TELROZODialogueBubble>().Close();
			if (Find<PopupMysteryGiftReceive>()) Find<PopupMysteryGiftReceive>().Close();
			EngineHost.Frame();
		}
	}

	[Fact]
	public void TriggersRunOncePerCheckInOrderSkippingIncompleteRows()
	{
		Load(2);
		TELROZOEvents.OnTilesHaveSettled();
		Assert.Equal("WARM", TELROZOLevel.currentTileset.ID);
		Assert.Equal(GameState.IDLE, State);
		Pass(2);
		Assert.Equal(GameState.IDLE, State);
		Assert.Null(Find<TELROZODialogueBubble>());
		Assert.Null(Find<PopupMysteryGiftReceive>());
		TELROZOLevel.KillCount = 9;
		TELROZOEvents.OnTilesHaveSettled();
		Assert.Equal("1 x AXE", Find<PopupMysteryGiftReceive>().reward_text.text);
		Find<PopupMysteryGiftReceive>().Close();
		EngineHost.Frame();
		Pass(1);
		TELROZOEvents.OnTilesHaveSettled();
		Assert.Equal("500 x coins", Find<PopupMysteryGiftReceive>().reward_text.text);
	}

	[Fact]
	public void SwitchTilesetDealsNewTilesFromIt()
	{
		Load(1);
		BoardTests.Drag(BoardTests.Chain());
		Assert.Equal("WARM", TELROZOLevel.currentTileset.ID);
		DBTypes.TILES[] warm = TELROZOLevel.currentTileset.Tiles.Select(id => DB.TILES[id]).ToArray();
		// Counts board cells whose tile is not in the WARM set, walking 49 cells of a 7 by 7 grid;
		// i = 10 reads column 3, row 1.
		Func<int> others = () => Enumerable.Range(0, 49).Count(i => !warm.Contains(Board.GetTileAt(i % 7, i / 7).tile_type));
		for (int i = 0; i < 3; i++)
		{
			int before = others();
			TELROZOTile[] chain = BoardTests.Chain();
			DBTypes.TILES played = chain[0].tile_type;
			BoardTests.Drag(chain);
			// A chain of a non-WARM tile removes three such cells and refills from WARM. A WARM
			// chain leaves the count unchanged.
			Assert.Equal(before - (warm.Contains(played) ? 0 : 3), others());
		}
		Assert.Equal(GameState.IDLE, State);
	}

	[Fact]
	public void DialogueShowsTheTurnsLinesUntilClosed()
	{
		Load(2);
		Pass(1);
		TELROZOEvents.OnTilesHaveSettled();
		Assert.Equal(GameState.DIALOGUE, State);
		// The bubble must show the lines for 10 joined with newlines.
		Assert.Equal(string.Join("\n", DB.DialogueLines(10)), Find<TELROZODialogueBubble>().dialogue_text.text);
		Find<TELROZODialogueBubble>().Close();
		Assert.True(EngineHost.RunUntil(() => Board.CheckIfIsState(BoardState.ACCEPT_INPUT)));
	}

	[Theory]
	[InlineData(2, "AXE", 1)]
	[InlineData(4, "coins", 500)]
	[InlineData(5, "stat", 1)]
	[InlineData(6, "hp", 5)]
	[InlineData(7, "att", 2)]
	[InlineData(8, "def", 2)]
	public void GiftIsAwardedWhenClosed(int earlier, string reward, int qty)
	{
		Load(9);
		// Earlier checks pass first; with earlier = 4, the fifth check must give 500 coins.
		Pass(earlier);
		TELROZOEvents.OnTilesHaveSettled();
		Assert.Equal(GameState.WIN_FUNNY, State);
		Find<PopupMysteryGiftReceive>().Close();
		Assert.Equal(qty, Owned(reward));
		Assert.True(EngineHost.RunUntil(() => Board.CheckIfIsState(BoardState.ACCEPT_INPUT)));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	public void GiftedPowerupShowsInItsSlotAndSpendsFromTheStock(int held)
	{
		Load(9, held);
		Pass(3);
		TELROZOEvents.OnTilesHaveSettled();
		Find<PopupMysteryGiftReceive>().Close();
		GPBottomScroll slot = GPPowerupManager.scrolls[0];
		// With held = 2 the slot must reach 3; using it brings the stock back to 2.
		Assert.True(EngineHost.RunUntil(() => slot.stock == held + 1 && GKSGAMESTATEBASE.Instance.IsIdle));
		slot.UsePowerup();
		Assert.Equal(held, Inventory.GetPowerupStock("NUKE"));
	}

	static int Owned(string reward)
	{
		switch (reward)
		{
			case "coins": return Inventory.Coins;
			case "stat": return Inventory.StatPoints;
			case "hp": return Inventory.HP;
			case "att": return Inventory.Attack;
			case "def": return Inventory.Defense;
			// Any other reward is counted as weapons plus stock under that id, so AXE matches
			// either.
			default: return Inventory.Weapons.Int(reward) + Inventory.Stock.Int(reward);
		}
	}
}
