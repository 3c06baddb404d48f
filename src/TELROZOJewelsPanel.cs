/*
 * Builds and owns the tile grid. InitializeBoard parses the current level's layout, creates one
 * tile per cell and records each tile's cell in the tile itself, then parks a second set of EMPTY
 * tiles in an off-board pool that ReturnToPool later refills. GetTileAt is the bounds-checked way
 * in for every tile lookup, and SwapTiles keeps the grid and the tiles' own indices in step.
 * colDelay and speedForEachStack are reset whenever tile destruction starts and are read by each
 * tile's ApplyGravity. ResetDropSpeeds needs both arrays allocated, with speedForEachStack at
 * least as long as colDelay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board's base: the grid of tiles (grid[col, row], row 0 at the top), the pool of spare
/// tiles, and building the board from the current level's layout.
/// </summary>
public class TELROZOJewelsPanel : MonoBehaviour
{
    public TELROZOTile tile_prefab;
    public RectTransform tile_container;
    public GameObject clue;
    /// <summary>
    /// Distance between neighbouring cell centres in container units; ApplyGravity also multiplies
    /// fall speed by it.
    /// </summary>
    public float tile_size = 100;

    protected internal int cols = 7;
    protected internal int rows = 7;
    protected TELROZOTile[,] grid;
    /// <summary>
    /// Spare tiles set to EMPTY and parked off the grid at column cols + 1, one slot per pooled
    /// tile.
    /// </summary>
    protected List<TELROZOTile> emptyTiles = new List<TELROZOTile>();
    protected bool is_dragging;

    [NonSerialized]
    public float[] colDelay;
    [NonSerialized]
    public float[] speedForEachStack;

    public virtual void Start()
    {
        // OnDestroy removes this handler, and skips that when the events object is already gone.
        TELROZOEvents.Instance.onTileDestructionStarts += ResetDropSpeeds;
    }

    public virtual void OnDestroy()
    {
        if (TELROZOEvents.Instance)
            TELROZOEvents.Instance.onTileDestructionStarts -= ResetDropSpeeds;
    }

    /// <summary>
    /// Each turn's fall starts at InitialSpeed, the columns released one after another.
    /// </summary>
    void ResetDropSpeeds()
    {
        for (int col = 0; col < colDelay.Length; col++)
        {
            // Each column waits 0.02 longer than the one to its left, e.g. column 3 waits 0.06
            // while column 0 waits nothing.
            colDelay[col] = 0.02f * col;
            speedForEachStack[col] = DB.GAMEDATA[0].InitialSpeed;
        }
    }

    public TELROZOTile GetTileAt(int col, int row)
    {
        // Out-of-range cells and calls before InitializeBoard give null, which the tiles'
        // neighbour lookups treat as the board edge.
        if (null == grid || col < 0 || row < 0 || col >= cols || row >= rows)
            return null;
        return grid[col, row];
    }

    public void SetTileAt(int col, int row, DBTypes.TILES type)
    {
        TELROZOTile tile = GetTileAt(col, row);
        if (null != tile)
            tile.tile_type = type;
    }

    public void SwapTiles(int col1, int row1, int col2, int row2)
    {
        // Either cell may be null, so this also moves a tile into an empty cell. Only the indices
        // change here; the tile's picture moves later, through ApplyGravity.
        TELROZOTile tile = grid[col1, row1];
        grid[col1, row1] = grid[col2, row2];
        grid[col2, row2] = tile;

        if (null != grid[col1, row1])
            grid[col1, row1].SetTileGridPosition(col1, row1);
        if (null != tile)
            tile.SetTileGridPosition(col2, row2);
    }

    public Vector2 getPositionOfGridLocation(int col, int row)
    {
        // With 7 columns and tile_size 100, column 0 gives x = -300 and column 6 gives x = 300,
        // while row 0 gives y = 300 and row 6 gives y = -300. The grid is centred on the container
        // and y falls as row rises; column cols + 1 lands at x = 500, off the board.
        return new Vector2((col - (cols - 1) * 0.5f) * tile_size, ((rows - 1) * 0.5f - row) * tile_size);
    }

    /// <summary>
    /// Layout cells: "." is a random normal tile of the level's tileset, anything else a TILES ID;
    /// an optional "/KIND&lt;level&gt;" infects the tile. A second board's worth of tiles waits in the pool.
    /// </summary>
    public void InitializeBoard()
    {
        grid = new TELROZOTile[cols, rows];
        string[] layout = TELROZOLevel.CurrentLevelInfo.Layout;

        for (int row = 0; row < rows; row++)
        {
            // Each layout row needs at least cols space-separated cells, and the layout needs at
            // least rows lines.
            string[] cells = layout[row].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int col = 0; col < cols; col++)
            {
                string[] parts = cells[col].Split('/');
                TELROZOTile tile = CreateTile();
                if (parts[0] == ".")
                {
                    // Rerolls until a NORMAL tile comes up, so the tileset must hold at least one
                    // NORMAL tile for this loop to end.
                    do
                    {
                        tile.tile_type = TELROZOLevel.getRandomTile();
                    } while (tile.tile_type.TileType != DBTypes.TILES.eTileType.NORMAL);
                }
                else
                {
                    tile.tile_type = DB.TILES[parts[0]];
                }

                grid[col, row] = tile;
                tile.SetTileGridPosition(col, row);
                tile.rectTransform.anchoredPosition = getPositionOfGridLocation(col, row);

                if (parts.Length > 1)
                {
                    // The last character is the level and the rest is the infection's enum name,
                    // so "./SLIME2" gives SLIME at level 2. Only one digit is read, so levels run
                    // from 0 to 9.
                    string kind = parts[1].Substring(0, parts[1].Length - 1);
                    tile.BecomeInfected((DBTypes.ENEMIES.eSpecialAttacks)Enum.Parse(typeof(DBTypes.ENEMIES.eSpecialAttacks), kind), parts[1][parts[1].Length - 1] - '0');
                }

                tile.Refresh();
                OverlayPowerupDisplay(tile);
            }
        }

        // With the default 7 by 7 board this pools 49 tiles, stacked down column cols + 1 by their
        // index.
        for (int i = 0; i < cols * rows; i++)
        {
            TELROZOTile tile = CreateTile();
            tile.tile_type = DB.TILES.EMPTY;
            tile.Refresh();
            tile.rectTransform.anchoredPosition = getPositionOfGridLocation(cols + 1, i);
            emptyTiles.Add(tile);
        }
    }

    TELROZOTile CreateTile()
    {
        TELROZOTile tile = Instantiate(tile_prefab);
        tile.transform.SetParent(tile_container, false);
        // Tiles use this reference for neighbour lookups, gravity and returning to the pool.
        tile.board = this;

        TELROZOTileWhiteTileDispute white_tile = tile.GetComponent<TELROZOTileWhiteTileDispute>();
        if (white_tile)
            white_tile.target_parent = tile_container;
        return tile;
    }

    /// <summary>
    /// Returns a tile that left the board (burnt out, timed out) to the pool; its cell stays empty
    /// for gravity to refill.
    /// </summary>
    public void ReturnToPool(TELROZOTile tile)
    {
        // The cell is cleared only if it still points at this tile, so a tile already moved
        // elsewhere cannot empty another tile's cell.
        if (GetTileAt(tile.grid_index_col, tile.grid_index_row) == tile)
            grid[tile.grid_index_col, tile.grid_index_row] = null;

        tile.ClearInfection();
        tile.tile_type = DB.TILES.EMPTY;
        tile.isFalling = false;
        tile.isLocked = false;
        tile.isSelected = false;
        // The slot is taken from the pool's count before the Add, so each newly pooled tile gets
        // the next slot down.
        tile.rectTransform.anchoredPosition = getPositionOfGridLocation(cols + 1, emptyTiles.Count);
        // Guards against listing a tile twice when it is returned more than once.
        if (!emptyTiles.Contains(tile))
            emptyTiles.Add(tile);
    }

    public void OverlayPowerupDisplay(TELROZOTile tile)
    {
        if (!tile.isSpecial)
        {
            if (tile.special_effect)
                UITileSpecialEffectManager.Repool(tile.special_effect);
            return;
        }

        if (!tile.special_effect)
        {
            tile.special_effect = UITileSpecialEffectManager.Requisition();
            tile.special_effect.transform.SetParent(tile.transform, false);
        }
        // The sprite is looked up from the type's ID on every call, so a tile that becomes a
        // different special gets the matching effect art.
        tile.special_effect.GetComponent<Image>().sprite = Resources.Load<Sprite>("Tiles/FX_" + tile.tile_type.ID);
    }

    public void HideClue()
    {
        if (clue && clue.activeSelf)
            clue.SetActive(false);
    }

    /// <summary>
    /// A copy of the tile's picture flies from the tile to target (the hero's spot above the
    /// board) and is destroyed on arrival.
    /// </summary>
    public void showFlyingItem(TELROZOTile tile, Vector2 target)
    {
        GameObject item = new GameObject("FlyingItem");
        RectTransform item_transform = item.AddComponent<RectTransform>();
        item.AddComponent<Image>().sprite = tile.image.sprite;
        item_transform.SetParent(tile_container, false);
        item_transform.anchoredPosition = tile.rectTransform.anchoredPosition;
        StartCoroutine(FlyItem(item_transform, target));
    }

    IEnumerator FlyItem(RectTransform item, Vector2 target)
    {
        Vector2 start = item.anchoredPosition;
        // The movement is linear over 15 frames regardless of frame time. Frame 5 is a third of
        // the way, and frame 15 lands exactly on target.
        for (int frame = 1; frame <= 15; frame++)
        {
            item.anchoredPosition = start + (target - start) * (frame / 15f);
            yield return null;
        }
        Destroy(item.gameObject);
    }
}
