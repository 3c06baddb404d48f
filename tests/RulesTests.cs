using UnityEngine;
using BOARD;
using Xunit;

public class RulesTests
{
	[Fact]
	public void LastPowerTileRowThatAChainReachesWins()
	{
		EngineHost.Reset();
		DBTypes.TILES fire = DB.TILES["FIRE"];
		Assert.Null(GKSBOARDSTATE.getSpecialTileForTileCount(4, fire));
		Assert.Equal("ROW_BLAST", GKSBOARDSTATE.getSpecialTileForTileCount(5, fire).ID);
		Assert.Equal("AREA_BLAST", GKSBOARDSTATE.getSpecialTileForTileCount(8, fire).ID);
		Assert.Equal("ROW_COL_BLAST", GKSBOARDSTATE.getSpecialTileForTileCount(12, fire).ID);
	}

	[Fact]
	public void InventoryComesBackFromPlayerPrefsAsSaved()
	{
		EngineHost.Reset();
		Inventory.Weapons.Seti("SWORD", 2);
		Inventory.Stock.Seti("NUKE", 3);
		Inventory.Powerups.Set("0", "NUKE");
		Inventory.Powerups.Set("1", "HEAL");
		Inventory.SaveInventory();
		Inventory.ClearPowerupSlot(0);
		Inventory.LoadInventory();

		Assert.Equal(1, Inventory.Weapons.Int("FISTS"));
		Assert.Equal(2, Inventory.Weapons.Int("SWORD"));
		Assert.Equal(3, Inventory.GetPowerupStock("NUKE"));
		Assert.Equal("NUKE", Inventory.GetPowerup(0));
		Inventory.ClearPowerupSlot(0);
		Assert.Equal("", Inventory.GetPowerup(0));
		Assert.Equal("HEAL", Inventory.GetPowerup(1));
	}

	[Fact]
	public void CollectGoalCountsItsTilesAndCapsTheDrops()
	{
		EngineHost.Reset();
		TELROZOLevel.LoadLevel(1);
		TELROZOLevelData level = TELROZOLevel.CurrentLevelInfo;
		Assert.Equal(LevelObjectiveTypes.COLLECT, level.objectives[0].objective);
		Assert.Equal(2, level.objectives[0].i_param);
		Assert.Equal("gem", level.objectives[0].s_param);

		TELROZOTile tile = new GameObject("Tile").AddComponent<TELROZOTile>();
		tile.tile_type = DB.TILES["GEM"];
		TELROZOLevel.CollectTile(tile);
		tile.tile_type = DB.TILES["FIRE"];
		TELROZOLevel.CollectTile(tile);
		Assert.Equal(1, level.objectives[0].progress);
		Assert.Equal(2 * DB.GAMEDATA[0].PointsPerTile, TELROZOLevel.currentScore);

		Assert.True(level.ScanForCollectibleDrop());
		Assert.True(level.ScanForCollectibleDrop());
		Assert.False(level.ScanForCollectibleDrop());
	}
}
