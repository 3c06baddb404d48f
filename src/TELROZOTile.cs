/*
 * Draws one board cell and moves it. Each tile keeps a reference to its board and a column and row
 * that must match the board's grid entry; all neighbour properties go through board.GetTileAt,
 * which returns null past the edges. It subscribes to the board events that switch it between the
 * normal and override active states, and forwards pointer entry to the board state. ApplyGravity
 * moves the picture toward the tile's cell at the column's speed, once that column's delay has run
 * out. Infections carry a kind and a level, and stepping a level down clears the infection at
 * zero, or pools the tile for fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DBTypes;

/// <summary>
/// One cell's tile: its type, grid place, selection look, infection overlays and fall. Touches
/// are handed to the board.
/// </summary>
public class TELROZOTile : MonoBehaviour, IPointerEnterHandler
{
    public Image image;
    public Image overlay;
    public UIFireTile fire_tile;
    public Transform speed_line;
    public Animator animator;

    /// <summary>
    /// Set by the board when the tile is created; neighbour lookups, gravity and pooling all go
    /// through it.
    /// </summary>
    [NonSerialized]
    public TELROZOJewelsPanel board;
    [NonSerialized]
    public TILES tile_type;
    [NonSerialized]
    public int grid_index_col;
    /// <summary>
    /// Kept equal to the tile's grid cell by SetTileGridPosition, which InitializeBoard and
    /// SwapTiles call.
    /// </summary>
    [NonSerialized]
    public int grid_index_row;
    [NonSerialized]
    public bool isLocked, isFalling, isSelected;
    [NonSerialized]
    public float destroyDelay;
    [NonSerialized]
    public GameObject special_effect;
    /// <summary>
    /// Stays Inactive until the first enable event reaches the tile.
    /// </summary>
    [NonSerialized]
    public eTileActiveState CurrentTileState = eTileActiveState.Inactive;

    [NonSerialized]
    public ENEMIES.eSpecialAttacks InfectionType = ENEMIES.eSpecialAttacks.NONE;
    /// <summary>
    /// Refresh uses it in the overlay sprite name, e.g. "Tiles/SLIME2".
    /// </summary>
    [NonSerialized]
    public int infectionLevel;

    public RectTransform rectTransform { get { return (RectTransform)transform; } }
    public float Alpha { get { return image.color.a; } }
    public bool isInfected { get { return InfectionType != ENEMIES.eSpecialAttacks.NONE; } }
    public bool isSpecial { get { return tile_type.TileType == TILES.eTileType.SPECIAL; } }
    public bool isSolid { get { return isLocked || InfectionType == ENEMIES.eSpecialAttacks.STONE; } }
    /// <summary>
    /// A special tile can be selected even while infected, but a normal one only when clean.
    /// </summary>
    public bool isSelectable { get { return isSpecial || (tile_type.TileType == TILES.eTileType.NORMAL && !isInfected); } }
    /// <summary>
    /// Unlike isSelectable, this ignores infection.
    /// </summary>
    public bool isDestroyable { get { return isSpecial || tile_type.TileType == TILES.eTileType.NORMAL; } }

    /// <summary>
    /// Column -1 is to the left, and row -1 is above because row 0 is the top row.
    /// </summary>
    public TELROZOTile tileBefore { get { return Neighbour(-1, 0); } }
    public TELROZOTile tileAfter { get { return Neighbour(1, 0); } }
    public TELROZOTile tileAbove { get { return Neighbour(0, -1); } }
    public TELROZOTile tileBelow { get { return Neighbour(0, 1); } }
    public TELROZOTile tileAboveLeft { get { return Neighbour(-1, -1); } }
    public TELROZOTile tileAboveRight { get { return Neighbour(1, -1); } }
    public TELROZOTile tileBelowLeft { get { return Neighbour(-1, 1); } }
    public TELROZOTile tileBelowRight { get { return Neighbour(1, 1); } }

    static bool IsObstacle(TELROZOTile tile)
    {
        // Null counts as no obstacle, so empty cells and cells off the board pass.
        return null != tile && tile.tile_type.TileType == TILES.eTileType.OBSTACTLE;
    }

    bool CanFeedGapBelow(int dir)
    {
        int col = grid_index_col + dir;
        // An empty cell beside the tile also counts as able to feed the gap.
        return col >= 0 && col < board.cols && !IsObstacle(board.GetTileAt(col, grid_index_row));
    }

    TELROZOTile Neighbour(int col, int row)
    {
        return board.GetTileAt(grid_index_col + col, grid_index_row + row);
    }

    void Start()
    {
        TELROZOEvents events = TELROZOEvents.Instance;
        // With no events object the tile never subscribes and stays Inactive.
        if (!events)
            return;
        events.onEnableTiles += OnEnableTiles;
        events.onForceEnableTiles += OnForceEnableTiles;
        events.onRevertFromOverride += OnRevertFromOverride;
    }

    void OnDestroy()
    {
        TELROZOEvents events = TELROZOEvents.Instance;
        if (!events)
            return;
        events.onEnableTiles -= OnEnableTiles;
        events.onForceEnableTiles -= OnForceEnableTiles;
        events.onRevertFromOverride -= OnRevertFromOverride;
    }

    bool IsOverridden { get { return CurrentTileState == eTileActiveState.OverrideActive || CurrentTileState == eTileActiveState.OverrideInactive; } }

    void OnEnableTiles(bool enable)
    {
        // Ordinary enable events are ignored while an override holds; only OnRevertFromOverride
        // ends it.
        if (!IsOverridden)
            CurrentTileState = enable ? eTileActiveState.Active : eTileActiveState.Inactive;
    }

    void OnForceEnableTiles(bool enable)
    {
        CurrentTileState = enable ? eTileActiveState.OverrideActive : eTileActiveState.OverrideInactive;
    }

    void OnRevertFromOverride(eTileActiveState state)
    {
        // Tiles that are not overridden keep their current state.
        if (IsOverridden)
            CurrentTileState = state;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        BOARD.GKSBOARDSTATE.Instance.OnPointerEnter(this);
    }

    public void SetTileGridPosition(int col, int row)
    {
        grid_index_col = col;
        grid_index_row = row;
    }

    public List<TELROZOTile> SurroundingTiles()
    {
        List<TELROZOTile> tiles = new List<TELROZOTile>();
        // The neighbours are taken in reading order, so an edge tile yields 5 and a corner tile 3.
        foreach (TELROZOTile tile in new[] { tileAboveLeft, tileAbove, tileAboveRight, tileBefore, tileAfter, tileBelowLeft, tileBelow, tileBelowRight })
        {
            if (null != tile)
                tiles.Add(tile);
        }
        return tiles;
    }

    /// <summary>
    /// The tile grows to 1.25; the highlight leaves it once it has grown (see
    /// TELROZOTileWhiteTileDispute).
    /// </summary>
    public void Select()
    {
        isSelected = true;
        TELROZOTileWhiteTileDispute white_tile = GetComponent<TELROZOTileWhiteTileDispute>();
        if (white_tile)
        {
            white_tile.highlight.gameObject.SetActive(true);
            white_tile.OnTileScaled();
        }
        // This stops a Grow already running on this tile before a new one starts.
        StopAllCoroutines();
        StartCoroutine(Grow());
    }

    IEnumerator Grow()
    {
        while (transform.localScale.x < 1.25f)
        {
            // Growing 0.05 per frame from 1.0 reaches 1.25 in 5 frames, and Min keeps the last
            // step from going past 1.25.
            float scale = Mathf.Min(1.25f, transform.localScale.x + 0.05f);
            transform.localScale = new Vector3(scale, scale, 1);
            yield return null;
        }
    }

    public void Unselect()
    {
        isSelected = false;
        StopAllCoroutines();
        transform.localScale = Vector3.one;
        speed_line.gameObject.SetActive(false);

        TELROZOTileWhiteTileDispute white_tile = GetComponent<TELROZOTileWhiteTileDispute>();
        if (white_tile)
        {
            white_tile.StopAllCoroutines();
            // The highlight is put back under the tile at its centre and hidden, ready for the
            // next Select.
            white_tile.highlight.SetParent(transform, false);
            white_tile.highlight.localPosition = Vector3.zero;
            white_tile.highlight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Points the speed line from this tile back to the previous tile of the chain.
    /// </summary>
    public void ShowSpeedLines(TELROZOTile prev)
    {
        Vector2 direction = prev.rectTransform.anchoredPosition - rectTransform.anchoredPosition;
        speed_line.gameObject.SetActive(true);
        // Atan2 gives the angle in degrees: a previous tile directly to the left, (-100, 0), gives
        // 180, and one directly above, (0, 100), gives 90.
        speed_line.localEulerAngles = new Vector3(0, 0, (float)(Math.Atan2(direction.y, direction.x) * 180 / Math.PI));
    }

    public void Refresh()
    {
        image.sprite = Resources.Load<Sprite>("Tiles/" + tile_type.ID);

        // Fire shows through fire_tile rather than through the overlay image.
        bool show_overlay = isInfected && InfectionType != ENEMIES.eSpecialAttacks.FIRE;
        overlay.gameObject.SetActive(show_overlay);
        if (show_overlay)
            overlay.sprite = Resources.Load<Sprite>("Tiles/" + InfectionType + infectionLevel);
        fire_tile.gameObject.SetActive(InfectionType == ENEMIES.eSpecialAttacks.FIRE);
    }

    public void reset()
    {
        Unselect();
        isFalling = false;
        destroyDelay = 0;
    }

    public void PlayExplosion()
    {
        animator.Play("Explode");
    }

    /// <summary>
    /// Moves the tile towards its cell at its column's speed once the column's delay has run out.
    /// Returns true when the tile is in place.
    /// </summary>
    public bool ApplyGravity()
    {
        Vector2 target = board.getPositionOfGridLocation(grid_index_col, grid_index_row);
        Vector2 position = rectTransform.anchoredPosition;
        Vector2 delta = target - position;
        float distance = delta.magnitude;

        // Within 0.01 units the tile snaps into place and stops falling.
        if (distance < 0.01f)
        {
            rectTransform.anchoredPosition = target;
            isFalling = false;
            // A gap left below (under an obstacle, filled from its sides) asks for another pass.
            if (grid_index_row < board.rows - 1 && null == tileBelow && (!IsObstacle(this) || CanFeedGapBelow(-1) || CanFeedGapBelow(1)))
                BOARD.GKSBOARDSTATE.force_redo_move_tiles_up = true;
            return true;
        }

        // While its column's delay lasts, the tile waits without being marked as falling.
        if (board.colDelay[grid_index_col] > 0)
            return false;

        isFalling = true;
        // For example, speed 2, tile_size 100 and deltaTime 0.02 give 2 × 100 × 5 × 0.02 = 20
        // units a frame, so one cell of 100 takes 5 frames. A step as long as the remaining
        // distance snaps to the target instead of overshooting.
        float step = board.speedForEachStack[grid_index_col] * board.tile_size * 5f * Time.deltaTime;
        rectTransform.anchoredPosition = step >= distance ? target : position + delta * (step / distance);
        return false;
    }

    /// <summary>
    /// With an obstacle directly below, the tile slides into an empty cell diagonally below it,
    /// left first. Returns true when it moved (or, without doMove, could move).
    /// </summary>
    public bool checkForDiagonalFall(int col, int row, bool doMove)
    {
        TELROZOTile below = board.GetTileAt(col, row + 1);
        if (null == below || below.tile_type.TileType != TILES.eTileType.OBSTACTLE)
            return false;

        for (int dir = -1; dir <= 1; dir += 2)
        {
            int new_col = col + dir;
            // The left side (dir -1) is tried before the right, and the tile takes the first empty
            // cell on the board.
            if (new_col < 0 || new_col >= board.cols || null != board.GetTileAt(new_col, row + 1))
                continue;

            // Without doMove this only probes. With it, the swap with the empty cell moves the
            // tile's indices, and ApplyGravity then carries its picture there.
            if (doMove)
                board.SwapTiles(col, row, new_col, row + 1);
            return true;
        }
        return false;
    }

    public void BecomeInfected(ENEMIES.eSpecialAttacks kind, int level)
    {
        InfectionType = kind;
        infectionLevel = level;
        if (kind == ENEMIES.eSpecialAttacks.FIRE)
            fire_tile.last_updated = TELROZOLevel.RemainingMoves;
        Refresh();
    }

    /// <summary>
    /// One level down. At 0 the infection ends; a fire that burns out takes the tile with it,
    /// leaving a gap for gravity to refill.
    /// </summary>
    public void decreaseInfectionLevel()
    {
        if (!isInfected)
            return;

        infectionLevel--;
        bool fire = InfectionType == ENEMIES.eSpecialAttacks.FIRE;
        if (fire)
            fire_tile.last_updated = TELROZOLevel.RemainingMoves;

        // Level 2 drops to 1 and is redrawn. Level 1 drops to 0 and either pools a fire tile,
        // which also clears its infection, or clears any other infection.
        if (infectionLevel > 0)
            Refresh();
        else if (fire)
            board.ReturnToPool(this);
        else
            ClearInfection();
    }

    /// <summary>
    /// Stone or ice that lost its last level breaks open.
    /// </summary>
    public void breakInfectedTile()
    {
        // Nothing plays while any infection remains.
        if (!isInfected)
            PlayExplosion();
    }

    public void ClearInfection()
    {
        InfectionType = ENEMIES.eSpecialAttacks.NONE;
        infectionLevel = 0;
        Refresh();
    }

    /// <summary>
    /// Removes a slime or fire overlay, and with it the infection.
    /// </summary>
    public void DestroyMonsterOverlay()
    {
        // Stone, ice and other kinds are left untouched.
        if (InfectionType == ENEMIES.eSpecialAttacks.SLIME || InfectionType == ENEMIES.eSpecialAttacks.FIRE)
            ClearInfection();
    }

    /// <summary>
    /// A timed tile that reaches the bottom row leaves the board, and its cell is refilled.
    /// </summary>
    public void TimedObjectHitBottom()
    {
        // Pooling empties the tile's grid cell, and gravity refills it.
        board.ReturnToPool(this);
    }
}
