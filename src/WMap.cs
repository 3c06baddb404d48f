/// <summary>
/// The world map. auto_open_map is the level the level start panel went on into, -1 when the
/// panel closed back to the map.
/// </summary>
public static class WMap
{
	public static int auto_open_map = -1;
}
