/*
 * Drives the match board of the game scene through EngineHost. Each test resets the host, loads a
 * level into _3_GameScene and waits until the board takes input. It then drags chains of tiles and
 * checks which tiles were removed, how columns refilled, and what was scored and counted down. All
 * helpers read the one board singleton B and the 7 by 7 grid, where cells are written "col,row".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using BOARD;
using Xunit;

public class BoardTests
{
	static GKSBOARDSTATE B => GKSBOARDSTATE.Instance;
	/// <summary>
	/// Set by Drag to the chain length seen just before release, because releasing ends the chain.
	/// </summary>
	static int held;

	static void Load(int id)
	{
		EngineHost.Reset();
		// These statics are set explicitly so that no earlier test's value carries into the load.
		TELROZOShamusDialogue.tutorial_active = HPowerup.shop_open = GKSBOARDSTATE.force_redo_move_tiles_up = false;
		UDEA.State = eUDEAState.Inactive;
		TELROZOLevel.selected_map = id;
		SceneManager.LoadScene("_3_GameScene");
		EngineHost.Frame();
		Settle();
	}

	/// <summary>
	/// The &amp;&amp; binds tighter, so this waits for input, or for an idle board once no moves
	/// remain.
	/// </summary>
	static void Settle() => EngineHost.RunUntil(() => B.CheckIfIsState(BoardState.ACCEPT_INPUT)
		|| TELROZOLevel.RemainingMoves <= 0 && B.CheckIfIsState(BoardState.IDLE));

	/// <summary>
	/// Index i maps to column i % 7 and row i / 7, so tiles come row by row; i = 10 gives (3,1).
	/// </summary>
	static IEnumerable<TELROZOTile> All() => Enumerable.Range(0, 49).Select(i => B.GetTileAt(i % 7, i / 7));

	static bool Full() => All().All(t => null != t && t.tile_type.TileType != DBTypes.TILES.eTileType.EMPTY);

	/// <summary>
	/// Takes one digit at positions 0 and 2, so "4,0" is column 4, row 0; only single digits fit,
	/// which the 7 wide grid keeps.
	/// </summary>
	static TELROZOTile[] Cells(string cells) => cells.Split(' ').Select(s => B.GetTileAt(s[0] - '0', s[2] - '0')).ToArray();

	static TELROZOTile[] Paint(string id, string cells)
	{
		TELROZOTile[] tiles = Cells(cells);
		foreach (TELROZOTile t in tiles)
		{
			B.SetTileAt(t.grid_index_col, t.grid_index_row, DB.TILES[id]);
			t.Refresh();
		}
		return tiles;
	}

	/// <summary>
	/// Type name followed by level, for example "STONE1"; a clean tile gives "NONE0".
	/// </summary>
	static string Inf(TELROZOTile t) => "" + t.InfectionType + t.infectionLevel;

	/// <summary>
	/// True for the eight neighbours and for the tile itself.
	/// </summary>
	static bool Adj(TELROZOTile a, TELROZOTile b) => Math.Abs(a.grid_index_col - b.grid_index_col) <= 1 && Math.Abs(a.grid_index_row - b.grid_index_row) <= 1;

	static bool Near(TELROZOTile a, TELROZOTile b) => a != b && a.tile_type == b.tile_type && a.isSelectable && b.isSelectable && Adj(a, b);

	/// <summary>
	/// Takes the first triple of alike, selectable, pairwise adjacent tiles whose first step
	/// changes both column and row, so the chain has a diagonal. First throws if no such triple
	/// exists.
	/// </summary>
	internal static TELROZOTile[] Chain() => (from a in All() from b in All() from c in All()
		where a != c && Near(a, b) && Near(b, c) && a.grid_index_col != b.grid_index_col && a.grid_index_row != b.grid_index_row
		select new[] { a, b, c }).First();

	internal static void Drag(params TELROZOTile[] chain)
	{
		// One frame after each press or move lets the board register that tile.
		EngineHost.Press(chain[0].gameObject);
		EngineHost.Frame();
		foreach (TELROZOTile t in chain.Skip(1))
		{
			EngineHost.MoveTo(t.gameObject);
			EngineHost.Frame();
		}
		held = GKSBOARDSTATE.CurrentChainLength;
		EngineHost.Release();
		EngineHost.RunFrames(3);
		Settle();
	}

	static string Gone(Action act)
	{
		// Tiles are compared by object, so a tile that only fell is not reported; removed ones
		// come back as "col,row" in All order, or "" when none went.
		var before = All().Select(t => (t, t.grid_index_col + "," + t.grid_index_row)).ToList();
		act();
		return string.Join(" ", before.Where(p => !All().Contains(p.t)).Select(p => p.Item2));
	}

	[Fact]
	public void BoardIsBuiltForTheLevelAndWaits()
	{
		Load(1);
		Assert.True(B.CheckIfIsState(BoardState.ACCEPT_INPUT));
		Assert.True(Full());
		Assert.Equal(DB.LEVEL_DATA[1].Moves, TELROZOLevel.RemainingMoves);
		for (int i = 0; i < 49; i++)
		{
			// A layout code is a tile id, or "." for a normal tile, optionally followed by "/" and
			// the infection text.
			string[] code = DB.LEVEL_DATA[1].Layout[i / 7].Split(' ')[i % 7].Split('/');
			TELROZOTile t = B.GetTileAt(i % 7, i / 7);
			Assert.Equal(code[0] == "." ? "NORMAL" : code[0], code[0] == "." ? t.tile_type.TileType.ToString() : t.tile_type.ID);
			Assert.Equal(code.Length > 1 ? code[1] : "NONE0", Inf(t));
		}
	}

	[Fact]
	public void DiagonalChainOfThreeIsDestroyedAndColumnsRefill()
	{
		Load(0);
		TELROZOTile[] chain = Chain();
		var cols = Enumerable.Range(0, 7).Select(c => All().Where(t => t.grid_index_col == c).ToList()).ToList();
		Drag(chain);
		Assert.Equal(19, TELROZOLevel.RemainingMoves);
		Assert.True(TELROZOLevel.currentScore > 0);
		Assert.True(Full() && B.CheckIfIsState(BoardState.ACCEPT_INPUT));
		for (int c = 0; c < 7; c++)
		{
			var kept = cols[c].Except(chain).ToList();
			var now = All().Where(t => t.grid_index_col == c).ToList();
			// Survivors keep their order at the bottom of each column, and the cells above them
			// hold only new tiles.
			Assert.Equal(kept, now.Skip(7 - kept.Count));
			Assert.Empty(now.Take(7 - kept.Count).Intersect(cols[c]));
		}
	}

	[Fact]
	public void TwoTilesAndATileOfAnotherKindDestroyNothing()
	{
		Load(0);
		TELROZOTile[] chain = Chain();
		// Breaking the chain with a different tile destroys nothing, spends no move and scores
		// nothing.
		TELROZOTile other = All().First(t => t.tile_type != chain[1].tile_type && Adj(t, chain[1]));
		Assert.Equal("", Gone(() => Drag(chain[0], chain[1], other)));
		Assert.Equal(2, held);
		Assert.Equal(20, TELROZOLevel.RemainingMoves);
		Assert.Equal(0, TELROZOLevel.currentScore);
	}

	[Fact]
	public void LongChainLeavesPowerTileInItsLastCell()
	{
		Load(2);
		Drag(Paint("FIRE", "0,0 1,0 2,0 3,0 4,0"));
		Assert.Equal("ROW_BLAST", B.GetTileAt(4, 0).tile_type.ID);
		Assert.Equal(19, TELROZOLevel.RemainingMoves);
	}

	[Fact]
	public void PowerTileBlastsItsCellsUpToObstacles()
	{
		// Each pair is a power tile's cell on level 2 and the cells a one-tile drag on it clears,
		// in All order.
		foreach (var (cell, cells) in new[] {
			("1,1", "0,1 1,1 2,1"),
			("5,5", "5,3 5,4 5,5 5,6"),
			("3,3", "2,2 3,2 4,2 2,3 3,3 4,3 2,4 3,4 4,4"),
			("0,6", "0,0 0,1 0,2 0,3 0,4 0,5 0,6 1,6 2,6 3,6 4,6 5,6 6,6") })
		{
			Load(2);
			Assert.Equal(cells, Gone(() => Drag(Cells(cell))));
			Assert.True(Full() && B.CheckIfIsState(BoardState.ACCEPT_INPUT));
		}
	}

	[Fact]
	public void ChainTreatsHazardsBesideItAndRefillsUnderObstacle()
	{
		Load(1);
		TELROZOTile[] hazards = Cells("1,1 5,1 1,3 5,3");
		Drag(Paint("SHIELD", "1,2 2,2 3,3 4,2 5,2"));
		Assert.False(hazards[0].isInfected);
		// The hazard from (5,1) fell one row into the cleared cell (5,2) and was cured.
		Assert.Same(hazards[1], B.GetTileAt(5, 2));
		Assert.False(hazards[1].isInfected);
		Assert.Equal("STONE1", Inf(hazards[2]));
		Assert.False(hazards[3].isInfected);
		Assert.True(Full());
	}

	[Fact]
	public void TurnBurnsFiresAndSpreadsSlime()
	{
		Load(1);
		TELROZOTile fire1 = B.GetTileAt(5, 1);
		Drag(Paint("FIRE", "2,4 3,4 4,4"));
		Assert.DoesNotContain(fire1, All());
		Assert.True(Full());
		Assert.Equal("FIRE1", Inf(B.GetTileAt(3, 6)));
		Assert.Equal(2, All().Count(t => t.InfectionType == DBTypes.ENEMIES.eSpecialAttacks.SLIME));
	}

	[Fact]
	public void CollectableAndTimedTileLeaveAtTheBottom()
	{
		Load(1);
		string got = null;
		TELROZOEvents.Instance.onSpawnCollectable += t => got = t.tile_type.ID;
		TELROZOTile[] items = Cells("0,5 6,5");
		Drag(Paint("HEART", "0,6 1,6 2,6 3,5 4,6 5,6 6,6"));
		Assert.Equal("GEM", got);
		Assert.Empty(All().Intersect(items));
		Assert.True(Full());
	}

	[Fact]
	public void NoChainWithoutMovesLeft()
	{
		Load(0);
		// With one move left, the first drag spends it; the second must remove nothing and leave
		// the board idle.
		TELROZOLevel.RemainingMoves = 1;
		Drag(Chain());
		Assert.Equal("", Gone(() => Drag(Chain())));
		Assert.True(B.CheckIfIsState(BoardState.IDLE));
		Assert.Equal(0, TELROZOLevel.RemainingMoves);
	}
}
