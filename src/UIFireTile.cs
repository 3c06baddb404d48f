using UnityEngine;

/// <summary>
/// The fire overlay on a burning tile. last_updated is the move count at which the fire last
/// burnt down, so it burns once per move.
/// </summary>
public class UIFireTile : MonoBehaviour
{
    public int last_updated;
}
