/*
 * Wraps PlayerPrefs keys as typed properties and keeps three cmlData collections in static fields.
 * Plain properties are written at once but reach disk only when PlayerPrefs.Save runs, which
 * happens in Write. Changes to the three collections stay in memory until SaveInventory.
 */
using UnityEngine;
using MBS;

/// <summary>
/// The player's saved state. Plain values live in PlayerPrefs. Weapons (ID -> count), Stock
/// (powerup ID -> count) and Powerups (slot "0".."3" -> powerup ID) are cmlData, loaded on first
/// use (or again once PlayerPrefs lost them) and written back by SaveInventory.
/// </summary>
public static class Inventory
{
    static cmlData weapons, stock, powerups;

    /// <summary>
    /// A missing key reads as PlayerPrefs' default: 0 for the int values here, 1 for both volumes,
    /// and "FISTS" for SelectedWeapon.
    /// </summary>
    public static int Coins { get { return PlayerPrefs.GetInt("Coins"); } set { PlayerPrefs.SetInt("Coins", value); } }
    public static float SFXVolume { get { return PlayerPrefs.GetFloat("SFXVolume", 1f); } set { PlayerPrefs.SetFloat("SFXVolume", value); } }
    public static float BGVolume { get { return PlayerPrefs.GetFloat("BGVolume", 1f); } set { PlayerPrefs.SetFloat("BGVolume", value); } }
    public static string SelectedWeapon { get { return PlayerPrefs.GetString("SelectedWeapon", "FISTS"); } set { PlayerPrefs.SetString("SelectedWeapon", value); } }
    public static int StagesUnlocked { get { return PlayerPrefs.GetInt("StagesUnlocked"); } set { PlayerPrefs.SetInt("StagesUnlocked", value); } }
    public static int Doubler { get { return PlayerPrefs.GetInt("Doubler"); } set { PlayerPrefs.SetInt("Doubler", value); } }
    public static int StatPoints { get { return PlayerPrefs.GetInt("StatPoints"); } set { PlayerPrefs.SetInt("StatPoints", value); } }
    public static int HP { get { return PlayerPrefs.GetInt("HP"); } set { PlayerPrefs.SetInt("HP", value); } }
    public static int Attack { get { return PlayerPrefs.GetInt("Attack"); } set { PlayerPrefs.SetInt("Attack", value); } }
    public static int Defense { get { return PlayerPrefs.GetInt("Defense"); } set { PlayerPrefs.SetInt("Defense", value); } }
    /// <summary>
    /// Stored as 1 or 0. Any value other than 1 reads as false, and a missing key reads as true.
    /// </summary>
    public static bool ShamusFirstVideoTut { get { return PlayerPrefs.GetInt("ShamusFirstVideoTut", 1) == 1; } set { PlayerPrefs.SetInt("ShamusFirstVideoTut", value ? 1 : 0); } }
    public static bool autoLoginGooglePlay { get { return PlayerPrefs.GetInt("autoLoginGooglePlay", 1) == 1; } set { PlayerPrefs.SetInt("autoLoginGooglePlay", value ? 1 : 0); } }

    public static cmlData Weapons { get { Load(); return weapons; } }
    public static cmlData Stock { get { Load(); return stock; } }
    public static cmlData Powerups { get { Load(); return powerups; } }

    public static void UnlockLevel(int level)
    {
        // Only ever raises the count; unlocking a level at or below the current count is ignored.
        if (level > StagesUnlocked)
            StagesUnlocked = level;
    }

    /// <summary>
    /// Each level gets its own key by concatenation, for example "LevelScore7" for level 7; an
    /// unsaved level reads 0.
    /// </summary>
    public static int LevelScore(int level) { return PlayerPrefs.GetInt("LevelScore" + level); }
    public static void SetLevelScore(int level, int score) { PlayerPrefs.SetInt("LevelScore" + level, score); }
    public static int LevelStars(int level) { return PlayerPrefs.GetInt("LevelStars" + level); }
    public static void SetLevelStars(int level, int stars) { PlayerPrefs.SetInt("LevelStars" + level, stars); }

    public static int GetPowerupStock(string id)
    {
        return Stock.Int(id);
    }

    /// <summary>
    /// The powerup ID in a slot, "" when the slot is empty.
    /// </summary>
    public static string GetPowerup(int slot)
    {
        return Powerups.String(slot.ToString());
    }

    /// <summary>
    /// More of the powerup, which also takes the first free slot unless a slot holds it.
    /// </summary>
    public static void AddPowerup(string id, int qty)
    {
        // Stock always grows, even when all four slots are taken; in that case the powerup is
        // simply left without a slot.
        Stock.Seti(id, GetPowerupStock(id) + qty);
        bool held = false;
        int free = -1;
        // Scans all four slots. held becomes true if any slot has the ID, and free keeps the
        // lowest empty slot. For example, with slots ["A","","B",""], adding "C" fills slot 1,
        // while adding "B" changes no slot.
        for (int i = 0; i < 4; i++)
        {
            string slot = GetPowerup(i);
            if (slot == id)
                held = true;
            else if (slot == string.Empty && free < 0)
                free = i;
        }
        if (!held && free >= 0)
            Powerups.Set(free.ToString(), id);
    }

    public static void ClearPowerupSlot(int slot)
    {
        Powerups.Remove(slot.ToString());
    }

    public static void SaveInventory()
    {
        // Calling Load first makes sure the three fields exist before Write reads them.
        Load();
        Write();
    }

    /// <summary>
    /// A fresh inventory holds one pair of fists.
    /// </summary>
    public static void LoadInventory()
    {
        // Replaces all three in-memory collections with what PlayerPrefs holds, then writes them
        // back and flushes at once.
        weapons = Read("Weapons");
        if (weapons.Keys.Length == 1)
            weapons.Seti("FISTS", 1);
        stock = Read("Stock");
        powerups = Read("Powerups");
        Write();
    }

    static void Load()
    {
        // The null test covers first use. The empty-string test reloads when the stored Weapons
        // text is gone, for example after PlayerPrefs.DeleteAll.
        if (null == weapons || PlayerPrefs.GetString("Weapons") == string.Empty)
            LoadInventory();
    }

    static cmlData Read(string key)
    {
        string text = PlayerPrefs.GetString(key);
        // A missing key gives a new empty cmlData instead of parsing an empty string.
        return text == string.Empty ? new cmlData(0) : cmlData.FromText(text);
    }

    static void Write()
    {
        PlayerPrefs.SetString("Weapons", weapons.ToText());
        PlayerPrefs.SetString("Stock", stock.ToText());
        PlayerPrefs.SetString("Powerups", powerups.ToText());
        PlayerPrefs.Save();
    }
}
