/*
 * Holds the plain serializable row classes that JsonUtility fills from the DB asset, with field
 * names as the JSON keys. Most derive from Row, so DB.Table can find them by string ID;
 * LEVEL_DATA, SHAMUSDATA, GAMEDATA, DIALOGUE and COPY stand alone. Two rows carry logic: TILES
 * maps the normal tile IDs to a fixed index, and WEAPONS.Sell changes the Inventory and saves it.
 */
using System;

// Row types of the DB tables, filled from Resources/DB by JsonUtility.
namespace DBTypes
{
    [Serializable]
    public class Row
    {
        /// <summary>
        /// The key for DB.Table's string indexer, compared exactly and case-sensitively.
        /// </summary>
        public string ID;
    }

    [Serializable]
    public class TILES : Row
    {
        public enum eTileType { NORMAL, SPECIAL, OBSTACTLE, EMPTY, COLLECTABLE, TIMED }

        public eTileType TileType;

        /// <summary>
        /// The order fixes TileIndex: FIRE is 0 and SHIELD is 5, so reordering changes every index
        /// taken from it.
        /// </summary>
        static readonly string[] normal_tiles = { "FIRE", "ICE", "LIGHTNING", "POISON", "HEART", "SHIELD" };

        /// <summary>
        /// 0 to 5 for the six normal tiles, -1 for any other.
        /// </summary>
        public int TileIndex()
        {
            // IndexOf uses string equality. For example, ID "ICE" gives 1, and "HEART" gives 4; a
            // null or unknown ID gives -1.
            return Array.IndexOf(normal_tiles, ID);
        }
    }

    /// <summary>
    /// A chain of TilesRequired tiles of TileType ("ANY" or a tile ID) leaves the power tile ID.
    /// </summary>
    [Serializable]
    public class POWERTILES : Row
    {
        public int TilesRequired;
        public string TileType;
    }

    [Serializable]
    public class POWERUPS : Row
    {
        public string Name;
        public int Price;
    }

    [Serializable]
    public class WEAPONS : Row
    {
        public string Name;
        public int Cost;

        public int SellValue()
        {
            // Integer division rounds down: a Cost of 15 sells for 7, and a Cost of 1 sells for 0.
            return Cost / 2;
        }

        /// <summary>
        /// Gives SellValue coins for one of this weapon and saves the inventory.
        /// </summary>
        public void Sell()
        {
            // This is the count left after selling one. At zero or below, the entry is removed
            // instead of being stored, so a sale leaves no zero count behind.
            int left = Inventory.Weapons.Int(ID) - 1;
            if (left > 0)
                Inventory.Weapons.Seti(ID, left);
            else
                Inventory.Weapons.Remove(ID);

            Inventory.Coins += SellValue();
            // SaveInventory ends with PlayerPrefs.Save, which also flushes the Coins value that
            // was just set.
            Inventory.SaveInventory();
        }
    }

    [Serializable]
    public class LEVEL_DATA
    {
        public int ID;
        public int Moves;
        public string Tileset;
        /// <summary>
        /// The initializers give empty arrays and three star slots as defaults for a new
        /// LEVEL_DATA.
        /// </summary>
        public string[] Layout = new string[0];
        public string[] EnemyWaves = new string[0];
        public string EnemyAttackRate = string.Empty;
        public string[] Objectives = new string[0];
        /// <summary>
        /// Three entries, one for each star.
        /// </summary>
        public int[] StarRequirements = new int[3];
        public string[] Collectibles = new string[0];
        public int CollectiblesToDrop;
        public string[] Trigger = new string[0];
        public int[] TriggerValue = new int[0];
        public string[] Action = new string[0];
        public string[] ActionValue = new string[0];
    }

    [Serializable]
    public class ENEMIES : Row
    {
        public enum eElement { NONE, NEUTRAL, FIRE, ICE, LIGHTNING, POISON }
        public enum eSpecialAttacks { NONE, SLIME, FIRE, STONE, ICE }

        public eElement Element;
    }

    [Serializable]
    public class TILESETS : Row
    {
        public string[] Tiles;
    }

    [Serializable]
    public class IAP : Row
    {
        public string googleid;
        public string Name;
        public int reward;
    }

    [Serializable]
    public class AUDIO : Row
    {
        public float volume;
    }

    /// <summary>
    /// DIALOGUE turns that Shamus speaks, and the level that shows the video tutorial.
    /// </summary>
    [Serializable]
    public class SHAMUSDATA
    {
        public int AppStoreError;
        public int ContactingAppStore;
        public int BuyGold;
        public int AboutVideo;
        public int VideoTutorialTurn;
        public int VideoDidntPlay;
    }

    [Serializable]
    public class GAMEDATA
    {
        public float InitialSpeed;
        public float Gravity;
        public int MinTiles;
        public int SpecialsStartAt;
        public float iTunesTimeout;
        public int PointsPerTile;
    }

    [Serializable]
    public class DIALOGUE
    {
        public int Turn;
        public string Text;
    }

    [Serializable]
    public class COPY
    {
        /// <summary>
        /// Each text sits one level down as Line.copy, matching the nested JSON objects under COPY.
        /// </summary>
        [Serializable]
        public class Line
        {
            public string copy;
        }

        public Line iap_coins_title;
        public Line level_start_title;
        public Line level_start_goals;
        public Line level_start_defeatmonsters;
        public Line level_start_collectgems;
        public Line level_start_collectmeat;
        public Line level_start_collectveggies;
        public Line level_start_collectales;
        public Line level_start_collectkeys;
        public Line level_complete_bestscore;
        public Line options_login;
        public Line options_logout;
    }
}
