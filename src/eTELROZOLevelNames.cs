/// <summary>
/// Scenes, and the world map's panels that OnSelectScene opens, by name.
/// </summary>
public enum eTELROZOLevelNames
{
    _1_WorldMap,
    _2_LoadScene,
    _3_GameScene,
    _5_LanguageSelect,
    _6_PostLast,
    Config_0_WeaponEquip,
    Config_1_MagicSelect,
    Config_2_LevelStart
}
