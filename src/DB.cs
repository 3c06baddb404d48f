/*
 * Reads the DB text asset as JSON into the serializable Tables holder once, in the static
 * constructor, then wraps most arrays in Table views that look rows up by index or ID. LEVEL_DATA,
 * SHAMUSDATA and GAMEDATA stay bare arrays, and COPY stays a single object. Every static field is
 * readonly and set in that one pass, so all callers share the same row instances. TileTable and
 * WeaponTable add named shortcuts over the generic lookup, and DialogueLines filters the private
 * DIALOGUE array by turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DBTypes;

/// <summary>
/// The game's data, read once from Resources/DB. Rows are shared instances, so they compare by
/// reference.
/// </summary>
public static class DB
{
    /// <summary>
    /// Rows by position or by ID (null when no row has it).
    /// </summary>
    public class Table<T> : IEnumerable<T> where T : Row
    {
        protected readonly T[] rows;

        public Table(T[] rows)
        {
            // A null array becomes an empty one, so Length, enumeration and the ID indexer work
            // without null checks: Length is 0 and every ID lookup gives null.
            this.rows = rows ?? new T[0];
        }

        public T this[int index] { get { return rows[index]; } }
        /// <summary>
        /// Linear search with ordinal string equality; if two rows share an ID, the first in file
        /// order wins.
        /// </summary>
        public T this[string id] { get { return Array.Find(rows, r => r.ID == id); } }
        public int Length { get { return rows.Length; } }

        public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)rows).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return rows.GetEnumerator(); }
    }

    public class TileTable : Table<DBTypes.TILES>
    {
        public TileTable(DBTypes.TILES[] rows) : base(rows) { }
        /// <summary>
        /// Returns the first row whose TileType is EMPTY, or null when none is.
        /// </summary>
        public DBTypes.TILES EMPTY { get { return Array.Find(rows, r => r.TileType == DBTypes.TILES.eTileType.EMPTY); } }
    }

    public class WeaponTable : Table<DBTypes.WEAPONS>
    {
        public WeaponTable(DBTypes.WEAPONS[] rows) : base(rows) { }
        /// <summary>
        /// Null when the WEAPONS table has no row with ID exactly "FISTS".
        /// </summary>
        public DBTypes.WEAPONS FISTS { get { return this["FISTS"]; } }
    }

    /// <summary>
    /// Field names must match the top-level JSON keys, because JsonUtility maps fields by name.
    /// </summary>
    [Serializable]
    public class Tables
    {
        public DBTypes.TILES[] TILES;
        public DBTypes.POWERTILES[] POWERTILES;
        public DBTypes.POWERUPS[] POWERUPS;
        public DBTypes.WEAPONS[] WEAPONS;
        public DBTypes.LEVEL_DATA[] LEVEL_DATA;
        public DBTypes.ENEMIES[] ENEMIES;
        public DBTypes.TILESETS[] TILESETS;
        public DBTypes.IAP[] IAP;
        public DBTypes.AUDIO[] AUDIO;
        public DBTypes.SHAMUSDATA[] SHAMUSDATA;
        public DBTypes.GAMEDATA[] GAMEDATA;
        public DBTypes.DIALOGUE[] DIALOGUE;
        public DBTypes.COPY COPY;
    }

    public static readonly TileTable TILES;
    public static readonly Table<DBTypes.POWERTILES> POWERTILES;
    public static readonly Table<DBTypes.POWERUPS> POWERUPS;
    public static readonly WeaponTable WEAPONS;
    public static readonly DBTypes.LEVEL_DATA[] LEVEL_DATA;
    public static readonly Table<DBTypes.ENEMIES> ENEMIES;
    public static readonly Table<DBTypes.TILESETS> TILESETS;
    public static readonly Table<DBTypes.IAP> IAP;
    public static readonly Table<DBTypes.AUDIO> AUDIO;
    public static readonly DBTypes.SHAMUSDATA[] SHAMUSDATA;
    public static readonly DBTypes.GAMEDATA[] GAMEDATA;
    static readonly DBTypes.DIALOGUE[] DIALOGUE;
    public static readonly DBTypes.COPY COPY;

    static DB()
    {
        // This runs on the first use of any DB member. If the asset or the JSON can't be read, the
        // exception surfaces as a TypeInitializationException at that first use.
        Tables db = JsonUtility.FromJson<Tables>(Resources.Load<TextAsset>("DB").text);
        TILES = new TileTable(db.TILES);
        POWERTILES = new Table<DBTypes.POWERTILES>(db.POWERTILES);
        POWERUPS = new Table<DBTypes.POWERUPS>(db.POWERUPS);
        WEAPONS = new WeaponTable(db.WEAPONS);
        LEVEL_DATA = db.LEVEL_DATA;
        ENEMIES = new Table<DBTypes.ENEMIES>(db.ENEMIES);
        TILESETS = new Table<DBTypes.TILESETS>(db.TILESETS);
        IAP = new Table<DBTypes.IAP>(db.IAP);
        AUDIO = new Table<DBTypes.AUDIO>(db.AUDIO);
        SHAMUSDATA = db.SHAMUSDATA;
        GAMEDATA = db.GAMEDATA;
        DIALOGUE = db.DIALOGUE;
        COPY = db.COPY;
    }

    /// <summary>
    /// The lines of one DIALOGUE turn, in table order; empty when the turn has none.
    /// </summary>
    public static string[] DialogueLines(int turn)
    {
        // FindAll keeps table order and ConvertAll keeps only Text. For example, rows (2,"A"),
        // (5,"B"), (2,"C") give ["A","C"] for turn 2 and an empty array for turn 3.
        return Array.ConvertAll(Array.FindAll(DIALOGUE, d => d.Turn == turn), d => d.Text);
    }
}
