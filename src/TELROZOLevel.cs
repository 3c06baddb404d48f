using System;
using System.Collections.Generic;
using UnityEngine;
using DBTypes;

/// <summary>
/// Kinds of level goal. MINTILES, CLEAR and MAXKILLS index GoalPreview.goal_labels, so they stay
/// below 4.
/// </summary>
public enum LevelObjectiveTypes { MINKILLS = 0, MINTILES = 1, CLEAR = 2, MAXKILLS = 3, COLLECT = 4 }

/// <summary>
/// One goal parsed from an objective such as "MINTILES:20:fire": the count goes to i_param and the
/// name, if any, to s_param.
/// </summary>
public class TELROZOLevelObjectives
{
    public LevelObjectiveTypes objective;
    public int i_param;
    public string s_param = string.Empty;
}

/// <summary>
/// The playing copy of one LEVEL_DATA row.
/// </summary>
public class TELROZOLevelData
{
    public int ID;
    public string[] Layout;
    public string[] EnemyWaves;
    public int[] StarRequirements;
    public string[] Collectibles;
    public int CollectiblesToDrop;
    public List<TELROZOLevelObjectives> objectives = new List<TELROZOLevelObjectives>();
    private int collectibles_dropped;

    public TELROZOLevelData(int id)
    {
        LEVEL_DATA data = DB.LEVEL_DATA[id];
        ID = id;
        Layout = data.Layout;
        EnemyWaves = data.EnemyWaves;
        StarRequirements = data.StarRequirements;
        Collectibles = data.Collectibles;
        CollectiblesToDrop = data.CollectiblesToDrop;
    }

    public int LevelObjectivesCount { get { return objectives.Count; } }
    public int CollectibleCount { get { return Collectibles.Length; } }

    /// <summary>
    /// True while fewer collectibles than the COLLECT goals add up to have been dropped. Each true
    /// answer counts as CollectiblesToDrop more dropped.
    /// </summary>
    public bool ScanForCollectibleDrop()
    {
        int total = 0;
        foreach (TELROZOLevelObjectives o in objectives)
        {
            if (o.objective == LevelObjectiveTypes.COLLECT)
                total += o.i_param;
        }

        if (CollectibleCount == 0 || CollectiblesToDrop <= 0 || collectibles_dropped >= total)
            return false;

        collectibles_dropped += CollectiblesToDrop;
        return true;
    }
}

/// <summary>
/// The level being played: its data, moves, score, kills and the tiles it deals.
/// </summary>
public static class TELROZOLevel
{
    const int DamagePerTile = 10;

    public static int selected_map;
    public static int remainingMoves;
    public static int currentScore;
    public static int KillCount;
    public static int TotalKills;
    public static bool isPaused;
    public static bool isGameOver;
    public static bool all_wave_enemies_killed;
    public static TELROZOCharacterEnemy currentlyTargetedEnemy;
    public static TILESETS currentTileset;
    public static int[] PointsFromTiles = new int[6];
    public static int[] DamageFromTiles = new int[6];

    private static TELROZOLevelData current_level;

    /// <summary>
    /// Loads selected_map on first use.
    /// </summary>
    public static TELROZOLevelData CurrentLevelInfo
    {
        get
        {
            if (null == current_level)
                LoadLevel(selected_map);
            return current_level;
        }
    }

    public static int RemainingMoves
    {
        get { return remainingMoves; }
        set
        {
            remainingMoves = value;
            TELROZOEvents.OnRemainingMovesChange();
        }
    }

    public static void LoadLevel(int id)
    {
        LEVEL_DATA data = DB.LEVEL_DATA[id];
        selected_map = id;
        current_level = new TELROZOLevelData(id);
        currentTileset = DB.TILESETS[data.Tileset];
        remainingMoves = data.Moves;
        currentScore = KillCount = TotalKills = 0;
        TELROZOLevelVictory.gold_bonus = 0;
        isPaused = isGameOver = all_wave_enemies_killed = false;
        currentlyTargetedEnemy = null;
        PointsFromTiles = new int[6];
        DamageFromTiles = new int[6];
        ParseLevel();
    }

    public static void ParseLevel()
    {
        TELROZOLevelData level = CurrentLevelInfo;
        level.objectives.Clear();
        foreach (string code in DB.LEVEL_DATA[level.ID].Objectives)
        {
            string[] parts = code.Split(':');
            TELROZOLevelObjectives objective = new TELROZOLevelObjectives();
            objective.objective = (LevelObjectiveTypes)Enum.Parse(typeof(LevelObjectiveTypes), parts[0]);
            objective.i_param = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            if (parts.Length > 2)
                objective.s_param = parts[2];
            level.objectives.Add(objective);
        }
    }

    public static DBTypes.TILES getRandomTile()
    {
        return DB.TILES[currentTileset.Tiles[UnityEngine.Random.Range(0, currentTileset.Tiles.Length)]];
    }

    /// <summary>
    /// Scores a destroyed tile.
    /// </summary>
    public static void CollectTile(TELROZOTile tile)
    {
        int points = DB.GAMEDATA[0].PointsPerTile;
        int index = tile.tile_type.TileIndex();

        currentScore += points;
        if (index >= 0)
            PointsFromTiles[index] += points;
    }

    /// <summary>
    /// Stores the damage of count tiles of one kind.
    /// </summary>
    public static void CalculateDamageFromTiles(int count, ENEMIES.eElement tile, ENEMIES.eElement enemy, int index)
    {
        if (index >= 0)
            DamageFromTiles[index] = count * DamagePerTile;
    }
}
