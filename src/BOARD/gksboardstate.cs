/*
 * Runs a chain-matching tile board as a state machine: it builds the board, waits in IDLE until
 * the game allows a move, lets the player drag a chain of adjacent same-type tiles, queues those
 * tiles (or a special tile's blast area) for timed destruction, lets tiles fall into the holes,
 * refills from a pool of emptied tiles, and handles fire and slime infections before settling back
 * to IDLE. Two machines share the same states: State runs each state's on-enter callback once, and
 * StateTest runs a per-frame action from Update for four of them. Every transition goes through
 * SetState, which applies it at the end of the frame. The grid, selected_items, wait_for_destroy,
 * the emptyTiles pool and the attack counts held by the game state are shared by all stages of the
 * turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DBTypes;
using MBS;
using GAME;

namespace BOARD
{
    public class GKSBOARDSTATE : TELROZOJewelsPanel
    {
        /// <summary>
        /// Holds the on-enter callbacks registered in Start; _ChangeState calls PerformAction right
        /// after SetState, so each callback runs once per entry.
        /// </summary>
        private mbsStateMachine<BoardState> State;
        /// <summary>
        /// Wraps State and carries per-frame actions that Update runs every frame; only IDLE,
        /// ACCEPT_INPUT, DO_DESTRUCTION and DROP_TILES get an action, the other states do nothing
        /// per frame.
        /// </summary>
        private mbsStateMachineLeech<BoardState> StateTest;

        private static GKSBOARDSTATE _instance = null;

        /// <summary>
        /// Found with FindObjectOfType on first access and cached; if no board exists in the scene
        /// this returns null and CurrentState and CurrentChainLength throw a
        /// NullReferenceException.
        /// </summary>
        public static GKSBOARDSTATE Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = FindObjectOfType<GKSBOARDSTATE>();
                }
                return _instance;
            }
        }

        public static BoardState CurrentState
        {
            get
            {
                return Instance.State.CurrentState;
            }
        }

        public DBTypes.TILES ChainTileType
        {
            get
            {
                return remember_tile_type;
            }
        }

        /// <summary>
        /// Returns 0 until BUILD_BOARD has created the selection list.
        /// </summary>
        public static int CurrentChainLength
        {
            get
            {
                if (Instance.selected_items == null)
                    return 0;
                return _instance.selected_items.Count;
            }
        }

        /// <summary>
        /// Indexed by chain length in PlayTileSelectAudio, clamped to the last clip for longer
        /// chains.
        /// </summary>
        public AudioClip[] tile_audio;

        /// <summary>
        /// Type of the first tile of the current chain; OnPointerEnter only extends the chain with
        /// tiles of this exact type.
        /// </summary>
        private DBTypes.TILES remember_tile_type;
        /// <summary>
        /// Maps a special tile's type ID to the blast coroutine it runs; each receives the grid
        /// position of the special tile, and an ID missing from this map throws
        /// KeyNotFoundException on lookup.
        /// </summary>
        private Dictionary<string, Func<MPosition, IEnumerator>> special_actions;

        /// <summary>
        /// Position of the tile that started the turn; DO_DESTRUCTION does not re-run a special
        /// action at this position, so the special that began the turn fires once.
        /// </summary>
        private MPosition chain_origin;
        private MPosition specialItem;
        private TELROZOTile first_in_line;
        /// <summary>
        /// The dragged chain on a normal turn; blasts also append the tiles they queue when
        /// add_to_tile_count is true.
        /// </summary>
        private List<TELROZOTile> selected_items;

        /// <summary>
        /// Longest chain committed since Start; beating it takes a screenshot.
        /// </summary>
        private int longest_chain;
        /// <summary>
        /// Counts refills in CALCULATE_NEW_TILES and is reset in TILES_SETTLED; at 15 or more,
        /// DROP_TILES routes to SLIDE_TILES and TEST_DROP_TILES goes straight to
        /// PRE_TILES_SETTLING.
        /// </summary>
        private int tile_drop_mode_counter;

        /// <summary>
        /// Speed lines appear when the chain is longer than this, so with 5 a chain of 6 shows
        /// them.
        /// </summary>
        public int tilecount_for_speedlines = 5;

        /// <summary>
        /// Set and cleared by the mouse button in Update; OnPointerEnter uses it to start a chain
        /// when the pointer enters a tile while held.
        /// </summary>
        [NonSerialized]
        public bool touching;

        [NonSerialized]
        public DBTypes.ENEMIES.eElement tile_type_this_turn;
        [NonSerialized]
        public DBTypes.ENEMIES.eElement enemy_type_this_turn;
        [NonSerialized]
        public float last_activity;
        /// <summary>
        /// Set to 1 each time a tile is destroyed or emptied here.
        /// </summary>
        [NonSerialized]
        public float shake;

        /// <summary>
        /// Chosen in OnPointerDown from the first tile; CALCULATE_DESTRUCTION uses it to pick
        /// between a special action and NormalDestroy.
        /// </summary>
        private bool isSpecialTurn;
        /// <summary>
        /// False while a drop is pending; DROP_TILES uses it to tell a drop that moved tiles (run
        /// the post-drop checks once) from a frame where nothing was falling (return to IDLE).
        /// </summary>
        private bool doneApplyingGravity = true;
        /// <summary>
        /// Makes the once-per-turn bookkeeping in DO_DESTRUCTION (move count, events, tile
        /// disabling) happen only the first time the queue empties; TILES_SETTLED sets it back.
        /// </summary>
        private bool contact_top_section = true;
        /// <summary>
        /// Recomputed from the level whenever remaining moves change; cleared once a column has
        /// placed CollectiblesToDrop collectibles.
        /// </summary>
        private bool can_drop_collectible;
        /// <summary>
        /// Tiles with a pending destroyDelay countdown; DO_DESTRUCTION drains it each frame.
        /// </summary>
        private List<TELROZOTile> wait_for_destroy = new List<TELROZOTile>();

        /// <summary>
        /// Reads and writes the array owned by the game state; one slot per tile index, and
        /// assigning replaces that shared array.
        /// </summary>
        private int[] currentAttackCount { get { return GKSGAMESTATEBASE.Instance.currentAttackCount; } set { GKSGAMESTATEBASE.Instance.currentAttackCount = value; } }

        /// <summary>
        /// Accumulates time spent in ACCEPT_INPUT with an idle game; after
        /// acceptOverrideBugFreezeDelay seconds the tiles are force-enabled.
        /// </summary>
        private float acceptOverrideBugFreezeTimer = 0;
        private bool debugTileStates = true;
        private float acceptOverrideBugFreezeDelay = 3.0f; 
        private string prevFunctionCalledFrom = string.Empty;

        /// <summary>
        /// Any code can set this to make the next post-drop check go back to MOVE_EMPTY_TILES_UP
        /// instead of settling; it is cleared when consumed.
        /// </summary>
        public static bool force_redo_move_tiles_up;
        /// <summary>
        /// Slime-infected neighbours cleared this turn; SpreadDisease does not spread slime while
        /// it is nonzero.
        /// </summary>
        private int slimers_destroyed;

        /// <summary>
        /// Builds both state machines before the first SetState; the per-column arrays get seven
        /// entries and DROP_TILES walks them by their Length.
        /// </summary>
        public override void Start()
        {
            base.Start();
            touching = false;

            longest_chain = 0;
            colDelay = new float[7];
            speedForEachStack = new float[7];

            State = new mbsStateMachine<BoardState>();

            State.AddState(BoardState.BUILD_BOARD, OnSetStateBUILD_BOARD);
            State.AddState(BoardState.IDLE, null);
            State.AddState(BoardState.ACCEPT_INPUT, OnSetStateACCEPT_INPUT);
            State.AddState(BoardState.CALCULATE_DESTRUCTION, OnSetStateCALCULATE_DESTRUCTION);
            State.AddState(BoardState.DO_DESTRUCTION, null);
            State.AddState(BoardState.MOVE_EMPTY_TILES_UP, OnSetStateMOVE_EMPTY_TILES_UP);
            State.AddState(BoardState.CALCULATE_NEW_TILES, OnSetStateCALCULATE_NEW_TILES);
            State.AddState(BoardState.DROP_TILES, null);
            State.AddState(BoardState.SLIDE_TILES, OnSetStateSLIDE_TILES);
            State.AddState(BoardState.TEST_DROP_TILES, OnSetStateTEST_DROP_TILES);
            State.AddState(BoardState.PRE_TILES_SETTLING, OnSetStatePRE_TILES_SETTLING);
            State.AddState(BoardState.TILES_SETTLED, OnSetStateTILES_SETTLED);

            // The leech is built after every State entry exists; each state is first registered
            // with no action, then four are registered again with their per-frame actions.
            StateTest = new mbsStateMachineLeech<BoardState>(State);

            // Add extra states here
            for (BoardState state = BoardState.BUILD_BOARD; state < BoardState.NUM_STATES; state++)
                StateTest.AddState(state);

            // special actions
            StateTest.AddState(BoardState.IDLE, DoStateIDLE);
            StateTest.AddState(BoardState.ACCEPT_INPUT, DoStateACCEPT_INPUT);
            StateTest.AddState(BoardState.DO_DESTRUCTION, DoStateDO_DESTRUCTION);
            StateTest.AddState(BoardState.DROP_TILES, DoStateDROP_TILES);

            // Forced so BUILD_BOARD is entered even if the machine already compares equal to it;
            // special_actions is filled below before it can be used because the change only
            // happens at the end of the frame.
            SetState(BoardState.BUILD_BOARD, true);

            // Keys must equal tile_type.ID of the special tiles, since lookups index this map with
            // that ID.
            special_actions = new Dictionary<string, Func<MPosition, IEnumerator>>();
            special_actions.Add("AREA_BLAST", Bomb);
            special_actions.Add("ROW_BLAST", RowDestroy);
            special_actions.Add("COL_BLAST", ColumnDestroy);
            special_actions.Add("ROW_COL_BLAST", RowAndColumnDestroy);

            // Subscribed here and removed in OnDestroy so the event source keeps no handler for a
            // destroyed board.
            TELROZOEvents.Instance.onRemainingMovesChange += OnRemainingMovesChanged;
            TELROZOEvents.Instance.onReturnToGame += OnReturnToGame;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            TELROZOEvents.Instance.onRemainingMovesChange -= OnRemainingMovesChanged;
            TELROZOEvents.Instance.onReturnToGame -= OnReturnToGame;
        }

        /// <summary>
        /// Handles the mouse button, commits a chain on release through OnPointerUp, then runs the
        /// current state's per-frame action.
        /// </summary>
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                touching = true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                touching = false;
                OnPointerUp();
            }


            // With no active touches, any remaining selection is unselected and emptied from the
            // front.
            if (Input.touchCount == 0 && selected_items != null && selected_items.Count > 0)
            {
                while (selected_items.Count > 0)
                {
                    selected_items[0].Unselect();
                    selected_items.RemoveAt(0);
                }
            }

            StateTest.PerformAction();
        }

        /// <summary>
        /// When no tutorial dialogue is present, remaining moves become int.MaxValue, so the
        /// RemainingMoves &gt; 0 test in DoStateIDLE keeps passing.
        /// </summary>
        private void OnReturnToGame()
        {
            TELROZOShamusDialogue dialogue = FindObjectOfType<TELROZOShamusDialogue>();
            if(null == dialogue)
            {
                TELROZOLevel.remainingMoves = int.MaxValue;
            }
        }

        /// <summary>
        /// A request for the current state is ignored unless forced; the check uses the state at
        /// request time, and each accepted request starts its own coroutine, so two requests in one
        /// frame both apply. The source argument is passed on but not read.
        /// </summary>
        void SetState(BoardState new_state, bool force = false, string source="")
        {
            if (State.CompareState(new_state) && !force)
                return;

            StartCoroutine(_ChangeState(new_state,source));
        }

        /// <summary>
        /// Sets the new state and immediately runs its on-enter callback from State.
        /// </summary>
        IEnumerator _ChangeState(BoardState new_state, string source="")
        {
            yield return new WaitForEndOfFrame(); // wait until the current method is finished before changing state
            State.SetState(new_state);
            State.PerformAction();
        }

        #region ON STATE CHANGED

        /// <summary>
        /// A fresh selection list is created before InitializeBoard, then the board waits in IDLE.
        /// </summary>
        void OnSetStateBUILD_BOARD()
        {
            selected_items = new List<TELROZOTile>();
            InitializeBoard();
            SetState(BoardState.IDLE);
        }

        private void OnRemainingMovesChanged()
        {
            if (debugTileStates)
            {
                DebugTileState("OnRemainingMovesChanged");
            }
            // Rescanned on every moves change, so a collectible drop decided earlier can be turned
            // back on.
            can_drop_collectible = TELROZOLevel.CurrentLevelInfo.ScanForCollectibleDrop();
        }

        void OnSetStateACCEPT_INPUT()
        {
            if (debugTileStates)
            {
                DebugTileState("OnSetStateACCEPT_INPUT");
            }
            // Clears any drag left over and enables tiles so the player can press one.
            is_dragging = false;
            TELROZOEvents.OnEnableTiles(true);
        }

        void OnSetStateCALCULATE_DESTRUCTION()
        {
            if (debugTileStates)
            {
                DebugTileState("OnSetStateCALCULATE_DESTRUCTION");
            }

            is_dragging = false;
            // Needs first_in_line, set in OnPointerDown; the origin is taken from its current grid
            // position.
            chain_origin = new MPosition(first_in_line.grid_index_col, first_in_line.grid_index_row);

            if (isSpecialTurn)
                StartCoroutine(special_actions[first_in_line.tile_type.ID](chain_origin));
            else
                NormalDestroy();
        }

        /// <summary>
        /// Applies gravity inside the grid by swapping holes upward: an empty cell takes the tile
        /// directly above, or when that is an obstacle the tile up-left, then up-right.
        /// </summary>
        void OnSetStateMOVE_EMPTY_TILES_UP()
        {
            if (debugTileStates)
            {
                DebugTileState("OnSetStateMOVE_EMPTY_TILES_UP");
            }

            bool found_empty_tiles = false;
            doneApplyingGravity = false;
            bool breakOut = true;
            int safetyCheck = 0;

            // Each pass sweeps the whole grid; another pass runs while a swap happened or row 0
            // has a hole, capped at cols passes. Holes in row 0 cannot be filled by swaps, so once
            // one exists the loop runs to the cap.
            while (breakOut && safetyCheck++ < cols)
            {
                breakOut = false;

                // Stops at row 1 because row 0 has no row above it to pull from.
                for (int row_check = rows - 1; row_check > 0; row_check--)
                {
                    for (int col_check = 0; col_check < cols; col_check++)
                    {
                        TELROZOTile tile = GetTileAt(col_check, row_check);
                        TELROZOTile tile_above = GetTileAt(col_check, row_check - 1);

                        // Only an empty cell with a tile directly above is handled; a hole under a
                        // hole waits for a later pass.
                        if (null != tile || null == tile_above)
                            continue;

                        // Example in column 0 under an obstacle: the up-left step is skipped, the
                        // obstacle stays in tile_above, so up-right is tried next.
                        if (tile_above.tile_type.TileType == DBTypes.TILES.eTileType.OBSTACTLE)
                        {
                            if (col_check > 0)
                                tile_above = GetTileAt(col_check - 1, row_check - 1);

                            if (null == tile_above || tile_above.tile_type.TileType == DBTypes.TILES.eTileType.OBSTACTLE)
                            {
                                if (col_check < cols - 1)
                                    tile_above = GetTileAt(col_check + 1, row_check - 1);
                            }
                        }

                        // The swap moves the tile down and the hole up, which is how holes end up
                        // in the top rows.
                        if (null != tile_above && tile_above.tile_type.TileType != DBTypes.TILES.eTileType.OBSTACTLE)
                        {
                            found_empty_tiles = true;
                            breakOut = true;
                            SwapTiles(col_check, row_check, tile_above.grid_index_col, tile_above.grid_index_row);
                        }
                    }
                }

                // Holes left in row 0 are what CALCULATE_NEW_TILES refills.
                for (int i = 0; i < cols; i++)
                {
                    if (null == grid[i, 0])
                    {
                        found_empty_tiles = true;
                        breakOut = true;
                    }
                }
            }

            // Holes need refilling first; otherwise the tiles only need to fall.
            SetState(found_empty_tiles ? BoardState.CALCULATE_NEW_TILES : BoardState.DROP_TILES);
        }

        /// <summary>
        /// Refills the top holes of each column with pooled tiles, placed above the board so
        /// DROP_TILES animates them in.
        /// </summary>
        void OnSetStateCALCULATE_NEW_TILES()
        {
            if (debugTileStates)
            {
                DebugTileState("OnSetStateCALCULATE_NEW_TILES");
            }
            // Clears overlays from every pooled tile before any is reused.
            for (int index = 0; index < emptyTiles.Count; index++)
            {
                emptyTiles[index].DestroyMonsterOverlay();
            }

            for (int col = 0; col < cols; col++)
            {
                int emptys = 0;
                TELROZOTile tile = grid[col, 0];

                // A column whose top cell is an obstacle gets no new tiles; otherwise it counts
                // consecutive holes from row 0 down to the first tile.
                if (null == tile || tile.tile_type.TileType != DBTypes.TILES.eTileType.OBSTACTLE)
                {
                    for (int row = 0; row < rows; row++)
                    {
                        if (null != grid[col, row])
                            break;

                        emptys++;
                    }
                }

                if (emptys > 0)
                    doneApplyingGravity = false;

                // The counter is per column, while the flag is cleared when one column's count
                // reaches CollectiblesToDrop.
                int collectible_counter = 0;
                for (int i = 0; i < emptys; i++)
                {
                    // Always takes the first pooled tile, so the pool must hold at least as many
                    // tiles as there are holes.
                    TELROZOTile emptyTile = emptyTiles[0];
                    grid[col, i] = emptyTile;
                    emptyTiles.Remove(emptyTile);
                    emptyTile.SetTileGridPosition(col, i);
                    // Stacked above the board in order: with 3 holes, rows 0, 1 and 2 start at
                    // grid rows -3, -2 and -1.
                    emptyTile.rectTransform.anchoredPosition = getPositionOfGridLocation(col, -(emptys - i));
                    emptyTile.isLocked = false;

                    if (can_drop_collectible && collectible_counter < TELROZOLevel.CurrentLevelInfo.CollectiblesToDrop)
                    {
                        string type = TELROZOLevel.CurrentLevelInfo.Collectibles[UnityEngine.Random.Range(0, TELROZOLevel.CurrentLevelInfo.CollectibleCount)];
                        emptyTile.tile_type = DB.TILES[type];
                        collectible_counter++;
                        if (collectible_counter >= TELROZOLevel.CurrentLevelInfo.CollectiblesToDrop)
                            can_drop_collectible = false;
                    }
                    else
                    {
                        // Rerolls until the type is NORMAL, so refills never create specials,
                        // obstacles or other kinds.
                        do
                        {
                            emptyTile.tile_type = TELROZOLevel.getRandomTile();
                        } while (emptyTile.tile_type.TileType != DBTypes.TILES.eTileType.NORMAL);
                    }

                    emptyTile.Refresh();
                    OverlayPowerupDisplay(emptyTile);
                }
            }

            tile_drop_mode_counter++;

            SetState(BoardState.DROP_TILES);
        }

        /// <summary>
        /// Asks each movable tile, bottom row first, to fall diagonally; any tile that moved sends
        /// the board back through MOVE_EMPTY_TILES_UP.
        /// </summary>
        void OnSetStateSLIDE_TILES()
        {
            if (debugTileStates)
            {
                DebugTileState("OnSetStateSLIDE_TILES");
            }

            bool check_slide = true;

            for (int row = rows - 1; row >= 0; row--)
            {
                for (int col = 0; col < cols; col++)
                {
                    TELROZOTile tile = grid[col, row];

                    // Null, solid, obstacle and EMPTY tiles never slide.
                    if (null != tile && !tile.isSolid && tile.tile_type.TileType != DBTypes.TILES.eTileType.OBSTACTLE && tile.tile_type.TileType != DBTypes.TILES.eTileType.EMPTY)
                    {
                        if (grid[col, row].checkForDiagonalFall(col, row, true))
                            check_slide = false;
                    }
                }
            }

            // check_slide is false when at least one tile slid; with no slide, only an empty pool
            // lets the board test for holes instead of refilling again.
            if (!check_slide)
                SetState(BoardState.MOVE_EMPTY_TILES_UP);
            else
                SetState(emptyTiles.Count == 0 ? BoardState.TEST_DROP_TILES : BoardState.MOVE_EMPTY_TILES_UP);
        }

        void OnSetStateTEST_DROP_TILES()
        {
            if (debugTileStates)
            {
                DebugTileState("OnSetStateTEST_DROP_TILES");
            }
            // Below 15 refills, any null cell restarts the gravity pass; if no hole is found, no
            // new state is requested here.
            if (tile_drop_mode_counter < 15)
            {
                for (int col = 0; col < cols; col++)
                {
                    for (int row = 0; row < rows; row++)
                    {
                        TELROZOTile grid_test = grid[col, row];
                        if (grid_test == null)
                        {
                            SetState(BoardState.MOVE_EMPTY_TILES_UP);
                            return;
                        }
                    }
                }
            }
            else
            {
                SetState(BoardState.PRE_TILES_SETTLING);
            }
        }

        void OnSetStatePRE_TILES_SETTLING()
        {
            if (debugTileStates)
            {
                DebugTileState("OnSetStatePRE_TILES_SETTLING");
            }
            // Settling waits for the infection checks in TestNukesBeforeSettling.
            StartCoroutine(TestNukesBeforeSettling());
        }

        void OnSetStateTILES_SETTLED()
        {
            if (debugTileStates)
            {
                DebugTileState("OnSetStateTILES_SETTLED");
            }
            // Ends the turn: per-column fall speeds go back to the initial speed and the
            // once-per-turn flags and counters reset before IDLE.
            TELROZOEvents.OnTilesHaveSettled();

            for (int i = 0; i < speedForEachStack.Length; i++)
                speedForEachStack[i] = DB.GAMEDATA[0].InitialSpeed;

            tile_drop_mode_counter = 0;
            contact_top_section = true;
            SetState(BoardState.IDLE);
        }

        /// <summary>
        /// Ticks tile timers, waits a frame, then either reruns the gravity pass (forced redo or a
        /// fire burned out and left a hole) or clears the turn's lists, spreads slime and settles.
        /// </summary>
        IEnumerator TestNukesBeforeSettling()
        {
            TELROZOEvents.OnUpdateTileTimer();

            // Yielding an int in a Unity coroutine resumes on the next frame.
            yield return 10;

            if (force_redo_move_tiles_up)
            {
                force_redo_move_tiles_up = false;
                SetState(BoardState.MOVE_EMPTY_TILES_UP);
            }
            else if (StokeTheFires())
            {
                SetState(BoardState.MOVE_EMPTY_TILES_UP);
            }
            else
            {
                selected_items.Clear();
                wait_for_destroy.Clear();
                SpreadDisease();

                SetState(BoardState.TILES_SETTLED);
            }
        }

        /// <summary>
        /// Polled every frame; input opens only when the game, hero and enemy-overlay state are
        /// idle, moves remain and the game is not over.
        /// </summary>
        void DoStateIDLE()
        {
            if (debugTileStates)
            {
                DebugTileState("DoStateIDLE");
            }

            if (GAME.GKSGAMESTATEBASE.Instance.IsIdle && GAME.GKSGAMESTATEBASE.Instance.GameIsUnderway && TELROZOCharacterHero.IsIdle && TELROZOLevel.RemainingMoves > 0 && UDEA.State == eUDEAState.Inactive && !TELROZOLevel.isGameOver)
            {
                // The freeze timer restarts each time input opens.
                acceptOverrideBugFreezeTimer = 0;
                SetState(BoardState.ACCEPT_INPUT);
            }
        }

        void DoStateACCEPT_INPUT()
        {
            if (debugTileStates)
            {
            }

            // Input closes again as soon as the overlay activates or the game leaves IDLE.
            if (UDEA.State == eUDEAState.Active || GAME.GKSGAMESTATEBASE.Instance.CurrentState != GameState.IDLE)
            {
                SetState(BoardState.IDLE);
            }
            else
            {
                if (UDEA.State == eUDEAState.Inactive && GKSBOARDSTATE.Instance.isActiveAndEnabled && GAME.GKSGAMESTATEBASE.Instance.CurrentState == GameState.IDLE)
                {
                    // Time accumulates only while input stays open with an idle game.
                    acceptOverrideBugFreezeTimer += Time.deltaTime;
                    if (acceptOverrideBugFreezeTimer > acceptOverrideBugFreezeDelay)
                    {
                        acceptOverrideBugFreezeTimer = 0;

                        bool skipDebug = false;
                        if(GAME.GKSGAMESTATEBASE.Instance.CurrentState == GameState.RUN_TO_TARGET)
                        {
                            skipDebug = true;
                        }
                        else if(GAME.GKSGAMESTATEBASE.Instance.CurrentState == GameState.RUN_TO_WAVE)
                        {
                            skipDebug = true;
                        }
                        else if(GAME.GKSGAMESTATEBASE.Instance.CurrentState == GameState.SHOW_DIALOGUE)
                        {
                            skipDebug = true;
                        }
                        else if (GAME.GKSGAMESTATEBASE.Instance.CurrentState == GameState.RUN_TO_WAVE_END)
                        {
                            skipDebug = true;
                        }
                        else if (GAME.GKSGAMESTATEBASE.Instance.CurrentState == GameState.STARTGAME)
                        {
                            skipDebug = true;
                        }

                        if (!skipDebug)
                        {
                            // The forced re-enable happens only when no dialogue bubble exists in
                            // the scene.
                            TELROZODialogueBubble dialog = FindObjectOfType<TELROZODialogueBubble>();
                            if (dialog == null)
                            {
                                // Something got garbled and we're stuck, let's dump some debug and then re-enable the tiles
                                Debug.Log("********* DUMPING STATE FOR FREEZE HERE **********");
                                Debug.Log("GAME.GKSGAMESTATE.Instance.CurrentState:" + GAME.GKSGAMESTATEBASE.Instance.CurrentState);
                                Debug.Log("GAME.GKSGAMESTATE.Instance.AttackIndex:" + GAME.GKSGAMESTATEBASE.Instance.AttackIndex);
                                Debug.Log("GAME.GKSGAMESTATE.Instance.IsIdle:" + GAME.GKSGAMESTATEBASE.Instance.IsIdle);
                                Debug.Log("GAME.GKSGAMESTATE.Instance.GameIsUnderway:" + GAME.GKSGAMESTATEBASE.Instance.GameIsUnderway);
                                Debug.Log("GAME.GKSGAMESTATE.Instance.LevelStatus:" + GAME.GKSGAMESTATEBASE.Instance.LevelStatus);
                                Debug.Log("DUMPDEBUG:");
                                GAME.GKSGAMESTATEBASE.Instance.DumpDebugData();
                                Debug.Log("GKSBOARDSTATE.Instance.isActiveAndEnabled:" + GKSBOARDSTATE.Instance.isActiveAndEnabled);
                                Debug.Log("ACtIVATING BOARD VIA EVENT OnEnableTiles(true)");

                                TELROZOEvents.OnForceEnableTiles(true); // + well if the timer goes up this is what we'll call..
                                SetState(BoardState.ACCEPT_INPUT);
                            }
                        }

                    }

                }
            }


        }

        private void DebugTileState(string functionCalledFrom)
        {
        }
        /// <summary>
        /// Counts down each queued tile's delay and destroys those that reach zero; once the queue
        /// is empty it does the turn's move bookkeeping and starts the gravity pass.
        /// </summary>
        void DoStateDO_DESTRUCTION()
        {
            if (debugTileStates)
            {
                DebugTileState("DoStateDO_DESTRUCTION");
            }
            if (wait_for_destroy.Count > 0)
            {
                // Removing an element inside this loop shifts the next one into the current index,
                // so that tile is visited on the next frame instead.
                for (int index = 0; index < wait_for_destroy.Count; index++)
                {
                    wait_for_destroy[index].destroyDelay -= Time.deltaTime;

                    if (wait_for_destroy[index].destroyDelay <= 0)
                    {
                        TELROZOTile currentTile = wait_for_destroy[index];

                        // A queued special sets off its own blast, whose coroutine queues more
                        // tiles at once; its StartTileDestruction request is ignored because the
                        // board is already in DO_DESTRUCTION, so this loop simply processes them.
                        if (currentTile.tile_type.TileType == DBTypes.TILES.eTileType.SPECIAL)
                        {
                            MPosition specialPos = new MPosition(currentTile.grid_index_col, currentTile.grid_index_row);
                            if (specialPos != chain_origin)
                                StartCoroutine(special_actions[currentTile.tile_type.ID](specialPos));
                        }
                        else
                        {
                            // Normal tiles fly to the collection point and count as cleared;
                            // specials do not.
                            SpawnFlyingItem(currentTile);
                            TELROZOEvents.OnTileCleared(currentTile.tile_type);
                        }

                        currentTile.reset();
                        currentTile.PlayExplosion();
                        // Parks the tile off-grid, one slot per pooled tile, before it returns to
                        // the pool.
                        currentTile.rectTransform.anchoredPosition = getPositionOfGridLocation(cols + 1, emptyTiles.Count);
                        shake = 1;
                        // Clearing a tile also damages infections on its four orthogonal
                        // neighbours.
                        TreatInfections(currentTile);
                        if (null != currentTile.special_effect)
                            UITileSpecialEffectManager.Repool(currentTile.special_effect);

                        selected_items.Remove(currentTile);
                        wait_for_destroy.Remove(currentTile);
                        ReturnTileToPool(currentTile);
                        // The grid cell is cleared last, using the tile's stored column and row.
                        grid[currentTile.grid_index_col, currentTile.grid_index_row] = null;
                    }
                }
            }
            else
            {
                if (contact_top_section)
                {
                    contact_top_section = false;
                    TELROZOEvents.OnTileDestructionStarts();
                    // Only the first time the queue empties in a turn is a move spent and tile
                    // input disabled.
                    TELROZOLevel.RemainingMoves--;
                    TELROZOEvents.OnRevertFromOverride(eTileActiveState.Inactive);
                    TELROZOEvents.OnEnableTiles(false);
                }

                SetState(BoardState.MOVE_EMPTY_TILES_UP);
            }
        }

        /// <summary>
        /// Moves every tile one gravity step per frame, bottom row first; ApplyGravity returns
        /// false while a tile is still falling.
        /// </summary>
        void DoStateDROP_TILES()
        {
            if (debugTileStates)
            {
                DebugTileState("DoStateDROP_TILES");
            }
            bool finished_applying_gravity = true;

            for (int row = rows - 1; row >= 0; row--)
            {
                for (int col = 0; col < cols; col++)
                {
                    TELROZOTile tile = GetTileAt(col, row);

                    if (null == tile)
                        continue;

                    if (!tile.ApplyGravity())
                    {
                        finished_applying_gravity = false;
                        doneApplyingGravity = false;
                    }
                }
            }

            // While a drop is pending, each column whose start delay has run out speeds up by 9.8
            // × deltaTime × Gravity until it reaches 2.5 × Gravity; with Gravity 1 and a 0.02 s
            // frame that is 0.196 per frame. Columns still delayed count their delay down instead.
            if (!doneApplyingGravity)
            {
                for (int index = 0; index < colDelay.Length; index++)
                {
                    if (colDelay[index] <= 0)
                    {
                        if (speedForEachStack[index] < DB.GAMEDATA[0].Gravity * 2.5f)
                            speedForEachStack[index] += (9.8f * Time.deltaTime * DB.GAMEDATA[0].Gravity);
                    }
                    else
                    {
                        colDelay[index] -= Time.deltaTime;
                    }
                }
            }

            // Once nothing is falling, the post-drop checks run once per drop; a frame with
            // nothing to drop at all returns to IDLE.
            if (finished_applying_gravity)
            {
                if (!doneApplyingGravity)
                {
                    doneApplyingGravity = true;

                    if (force_redo_move_tiles_up)
                    {
                        force_redo_move_tiles_up = false;
                        SetState(BoardState.MOVE_EMPTY_TILES_UP);
                        return;
                    }
                    else if (checkForCollectable() || checkForTimedObjects())
                    {
                        SetState(BoardState.MOVE_EMPTY_TILES_UP);
                    }
                    else
                    {
                        // Fewer than 15 refills settle directly; more go through a diagonal slide
                        // pass first.
                        if (tile_drop_mode_counter < 15)
                        {
                            SetState(BoardState.PRE_TILES_SETTLING);
                        }
                        else
                        {
                            SetState(BoardState.SLIDE_TILES);
                        }
                    }
                }
                else
                {
                    SetState(BoardState.IDLE);
                }
            }
        }

        #endregion

        private void PlayTileSelectAudio()
        {
            // Chain length picks the clip, clamped to the last: with 4 clips, a chain of 2 plays
            // clip 2 and a chain of 6 plays clip 3.
            int soundIndex = selected_items.Count >= tile_audio.Length ? tile_audio.Length - 1 : selected_items.Count;
            TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Explosions, tile_audio[soundIndex], Inventory.SFXVolume);
        }

        public bool CheckIfIsState(BoardState state)
        {
            return State.CompareState(state);
        }

        #region TILE LOGIC

        /// <summary>
        /// Extends or shortens the chain as the pointer moves over tiles and updates the damage
        /// preview and speed lines.
        /// </summary>
        public void OnPointerEnter(TELROZOTile currentTile)
        {
            // Entering a tile while held with no drag in progress is treated as a press on it.
            if (!is_dragging && touching)
            {
                TELROZOEvents.OnTileSelectionVerify();
                OnPointerDown(currentTile);
                return;
            }

            if (currentTile.tile_type != remember_tile_type)
                return;

            switch (currentTile.CurrentTileState)
            {
                case eTileActiveState.Inactive:
                    return;

                case eTileActiveState.Active:
                    if (!State.CompareState(BoardState.ACCEPT_INPUT) || !is_dragging)
                        return;
                    break;
            }

            // Only fully opaque, uninfected NORMAL tiles join, only in ACCEPT_INPUT or IDLE, and
            // only once a chain has started.
            if (currentTile.tile_type.TileType != DBTypes.TILES.eTileType.NORMAL || currentTile.infectionLevel > 0 || currentTile.isInfected || currentTile.Alpha < 1 || (!State.CompareState(BoardState.ACCEPT_INPUT) && !State.CompareState(BoardState.IDLE)) || selected_items.Count == 0)
                return;

            // ignore if we 're selecting the same tile

            // but allow us to go back along our path to deselect tiles
            // this implies random paths, storing y positions of tiles

            int index = selected_items.IndexOf(currentTile);
            // A new tile joins only if it is within one column and one row of the last tile, so
            // diagonal steps count as adjacent.
            if (index == -1 && currentTile.tile_type == remember_tile_type && currentTile != selected_items[selected_items.Count - 1])
            {
                // allow to create random selection only if all objects are either adjacent X or adjacent Y

                if (selected_items.Count > 0 && Mathf.Abs(selected_items[selected_items.Count - 1].grid_index_col - currentTile.grid_index_col) <= 1 && Mathf.Abs(selected_items[selected_items.Count - 1].grid_index_row - currentTile.grid_index_row) <= 1)
                {
                    if (selected_items.Count > 0)
                        currentTile.ShowSpeedLines(selected_items[selected_items.Count - 1]);

                    currentTile.Select();
                    selected_items.Add(currentTile);
                }
            }
            else if (index != -1)
            {
                // Backtracking: the chain is cut after the re-entered tile, with no increment
                // because each Remove shifts the next tile into removeIndex. Example: chain
                // A,B,C,D and re-entering B removes C and D.
                for (int removeIndex = index + 1; removeIndex < selected_items.Count;)
                {
                    TELROZOTile previousTileInChain = GetTileAt(selected_items[removeIndex].grid_index_col, selected_items[removeIndex].grid_index_row);
                    previousTileInChain.Unselect();
                    selected_items.Remove(selected_items[removeIndex]);
                }
            }

            // Below MinTiles every attack count is zeroed and the damage number hidden.
            if (selected_items.Count < DB.GAMEDATA[0].MinTiles)
            {
                TELROZOEvents.OnSetEffect(string.Empty);
                for (int reset = 0; reset < currentAttackCount.Length; reset++)
                {
                    currentAttackCount[reset] = 0;
                }
                TELROZOEvents.OnSetDamageToEnemyText(-1);
            }
            else
            {
                // The slot for this tile type holds the chain length only when it exceeds 2.
                currentAttackCount[remember_tile_type.TileIndex()] = selected_items.Count > 2 ? selected_items.Count : 0;
                TELROZOLevel.CalculateDamageFromTiles(currentAttackCount[remember_tile_type.TileIndex()], tile_type_this_turn, enemy_type_this_turn, remember_tile_type.TileIndex());
                TELROZOCharacterHero.DetermineTotalEnemyDamage(remember_tile_type.TileIndex());
                TELROZOEvents.OnHeroSetWeaponEffect(remember_tile_type.TileIndex(), selected_items.Count);

                // Tile indices above 3 never show an enemy damage number.
                if (remember_tile_type.TileIndex() > 3)
                {
                    TELROZOEvents.OnSetDamageToEnemyText(-1);
                }
                else
                {
                    TELROZOEvents.OnSetDamageToEnemyText(TELROZOCharacterHero.damageToDealEnemy);
                }
            }

            switch (remember_tile_type.TileIndex())
            {
                // Indices 4 and 5 also need their own show flag before speed lines appear; every
                // other index only needs the length threshold.
                case 4: GKSGAMESTATEBASE.Instance.anime_speed_lines.SetActive((selected_items.Count > tilecount_for_speedlines && GKSGAMESTATEBASE.Instance.show_speed_lines_for_hearts)); break;
                case 5: GKSGAMESTATEBASE.Instance.anime_speed_lines.SetActive((selected_items.Count > tilecount_for_speedlines && GKSGAMESTATEBASE.Instance.show_speed_lines_for_shields)); break;
                default: GKSGAMESTATEBASE.Instance.anime_speed_lines.SetActive((selected_items.Count > tilecount_for_speedlines)); break;
            }

            if (GKSGAMESTATEBASE.Instance.anime_speed_lines.activeSelf)
                GKSGAMESTATEBASE.Instance.anim_speed_line_gradient_image.sprite = GKSGAMESTATEBASE.Instance.speed_line_gradients[remember_tile_type.TileIndex()];

            if (selected_items.Count > 0 && currentTile.tile_type == remember_tile_type)
                PlayTileSelectAudio();
        }

        /// <summary>
        /// Starts a turn from the pressed tile, or fires a special tile at once.
        /// </summary>
        public void OnPointerDown(TELROZOTile currentTile)
        {
            if (currentTile.Alpha < 1)
                currentTile.isSelected = false;

            // Any failed precondition cancels the press and asks listeners to re-verify tile
            // selection.
            if (!TELROZOCharacterEnemy.standing_idle || is_dragging || !touching || currentTile.Alpha < 1 || selected_items.Count > 0 || !TELROZOEnemyProjectile.NoProjectilesFlying || TELROZOLevel.isPaused || TELROZOModalBackground.popups_active > 0 || HPowerup.shop_open)
            {
                TELROZOEvents.OnTileSelectionVerify();
                return;
            }

            switch (currentTile.CurrentTileState)
            {
                case eTileActiveState.OverrideInactive:
                case eTileActiveState.Active:
                    // Active and OverrideInactive tiles also need the board in ACCEPT_INPUT or
                    // IDLE and both characters idle; Inactive tiles are ignored.
                    if ((!State.CompareState(BoardState.ACCEPT_INPUT) && !State.CompareState(BoardState.IDLE)) || (!TELROZOCharacterEnemy.standing_idle || !TELROZOCharacterHero.IsIdle))
                        return;
                    break;
                case eTileActiveState.Inactive:
                    return;
            }

            // Attack counts and tile points are replaced with six zeroed slots before the
            // selectability check.
            currentAttackCount = new int[6];
            TELROZOLevel.PointsFromTiles = new int[6];
            if (currentTile.isSelectable)
            {
                HideClue();

                first_in_line = currentTile;

                // A special tile does not start a drag; it goes straight to destruction.
                isSpecialTurn = currentTile.isSpecial;
                is_dragging = !isSpecialTurn;

                wait_for_destroy.Clear();
                selected_items.Clear();

                if (isSpecialTurn)
                    DoSpecialTileSelect(currentTile);
                else
                    DoNormalTileSelect(currentTile);
            }
        }

        /// <summary>
        /// Starts the chain with this tile and records the elements used for this turn's damage.
        /// </summary>
        void DoNormalTileSelect(TELROZOTile currentTile)
        {
            Debug.Log("SELECTING TILE HERE: " + currentTile);
            if (selected_items.IndexOf(currentTile) == -1)
            {
                remember_tile_type = currentTile.tile_type;
                selected_items.Add(currentTile);
                currentTile.Select();

                // No targeted enemy counts as NEUTRAL; tile IDs other than the four element names
                // leave the tile element as NONE.
                enemy_type_this_turn = null == TELROZOLevel.currentlyTargetedEnemy ? DBTypes.ENEMIES.eElement.NEUTRAL : TELROZOLevel.currentlyTargetedEnemy.enemyType.Element;
                tile_type_this_turn = DBTypes.ENEMIES.eElement.NONE;

                switch (currentTile.tile_type.ID)
                {
                    case "FIRE":
                        tile_type_this_turn = DBTypes.ENEMIES.eElement.FIRE;
                        break;
                    case "ICE":
                        tile_type_this_turn = DBTypes.ENEMIES.eElement.ICE;
                        break;
                    case "LIGHTNING":
                        tile_type_this_turn = DBTypes.ENEMIES.eElement.LIGHTNING;
                        break;
                    case "POISON":
                        tile_type_this_turn = DBTypes.ENEMIES.eElement.POISON;
                        break;
                }

                PlayTileSelectAudio();
            }
        }

        /// <summary>
        /// Skips the drag and sends the press straight to destruction.
        /// </summary>
        void DoSpecialTileSelect(TELROZOTile currentTile)
        {
            chain_origin = new MPosition(currentTile.grid_index_col, currentTile.grid_index_row);
            SetState(BoardState.CALCULATE_DESTRUCTION, false, "DoSpecialtileSelect");
        }

        /// <summary>
        /// Unselects each chain tile, restores its scale and empties the chain.
        /// </summary>
        void RevertToSelectionState()
        {
            foreach (TELROZOTile selection in selected_items)
            {
                selection.Unselect();
                Transform tileTransform = GetTileAt(selection.grid_index_col, selection.grid_index_row).transform;
                tileTransform.localScale = Vector3.one;
            }
            selected_items.Clear();
        }

        /// <summary>
        /// Commits the chain on release when it is long enough, otherwise cancels it.
        /// </summary>
        public void OnPointerUp()
        {
            // Releases are ignored unless the game is idle and the board is in ACCEPT_INPUT or
            // IDLE.
            if (!GKSGAMESTATEBASE.Instance.IsIdle || (!State.CompareState(BoardState.ACCEPT_INPUT) && !State.CompareState(BoardState.IDLE)))
            {
                TELROZOEvents.OnTileSelectionVerify();
                return;
            }

            TELROZOEvents.OnSetDamageToEnemyText(-1); // hide the damage value on screen
            is_dragging = false;
            // && binds tighter than ||: in the tutorial the chain needs required_chain_length
            // tiles, otherwise at least 3.
            if (TELROZOShamusDialogue.tutorial_active && selected_items.Count >= TELROZOShamusDialogue.required_chain_length || !TELROZOShamusDialogue.tutorial_active && selected_items.Count > 2)
            {
                TELROZOCharacterHero.Instance.ChangeState(eAnimationState.Idle);

                if (selected_items.Count > longest_chain)
                {
                    longest_chain = selected_items.Count;
                    TELROZOScreenshots.CaptureScreenshot(0, true);
                }

                TILES make_special = getSpecialTileForTileCount(selected_items.Count, remember_tile_type);

                // Outside the tutorial, levels whose ID is below SpecialsStartAt never create
                // specials.
                if (!TELROZOShamusDialogue.tutorial_active && TELROZOLevel.CurrentLevelInfo.ID < DB.GAMEDATA[0].SpecialsStartAt)
                    make_special = null;

                // The last tile of the chain becomes the special in place and is dropped from the
                // chain and the queue, so it survives this turn's destruction.
                if (null != make_special)
                {
                    int new_col = selected_items[selected_items.Count - 1].grid_index_col;
                    int new_row = selected_items[selected_items.Count - 1].grid_index_row;

                    SetTileAt(new_col, new_row, make_special);

                    TELROZOTile fillInTile = selected_items[selected_items.Count - 1];
                    fillInTile.Unselect();
                    fillInTile.Refresh();

                    if (null != fillInTile.special_effect)
                        UITileSpecialEffectManager.Repool(fillInTile.special_effect);

                    selected_items.Remove(fillInTile);
                    wait_for_destroy.Remove(fillInTile);
                }

                isSpecialTurn = false;

                SetState(BoardState.CALCULATE_DESTRUCTION, false, "OnPointerUp");
                TELROZOEvents.OnChainReactionStart();

                if(TELROZOShamusDialogue.tutorial_active)
                {
                    TELROZOShamusDialogue.ResetChainLength();
                }

            }
            else
            {
                RevertToSelectionState();
                TELROZOEvents.OnSetEffect("none");
            }
        }

        /// <summary>
        /// Returns the tile type of the last power-tile entry, in DB order, whose TilesRequired is
        /// met and whose TileType is ANY or this tile's ID, or null if none qualify. Example:
        /// entries needing 5 and then 8 with a chain of 9 give the 8-tile result because it comes
        /// later.
        /// </summary>
        public static DBTypes.TILES getSpecialTileForTileCount(int tileCount, DBTypes.TILES tileType)
        {
            DBTypes.TILES specialTile = null;

            foreach (DBTypes.POWERTILES item in DB.POWERTILES)
            {
                if (item.TilesRequired <= tileCount && (item.TileType == "ANY" || item.TileType == tileType.ID))
                {
                    foreach (DBTypes.TILES itemType in DB.TILES)
                    {
                        if (itemType.ID == item.ID)
                        {
                            specialTile = itemType;
                        }
                    }
                }
            }

            return specialTile;
        }

        /// <summary>
        /// While the board is already in DO_DESTRUCTION, this request is ignored.
        /// </summary>
        void StartTileDestruction()
        {
            SetState(BoardState.DO_DESTRUCTION);
        }

        /// <summary>
        /// Queues a tile with delay 0.1 × increment + offset and returns the next increment; a tile
        /// already queued, null, or with a delay still pending is skipped and the increment
        /// returned unchanged. Example: increment 3 and offset 0.2 give 0.5 s.
        /// </summary>
        int AddTilesToDestructionQueue(TELROZOTile tile, int increment = 0, float offset = 0, bool add_to_tile_count = true)
        {
            if (wait_for_destroy.Contains(tile))
                return increment;

            if (null != tile && tile.destroyDelay <= 0)
            {
                tile.destroyDelay = 0.1f * increment + offset;
                increment++;

                wait_for_destroy.Add(tile);

                if (add_to_tile_count)
                {
                    selected_items.Add(tile);

                    int tileIndex = tile.tile_type.TileIndex();
                    // Indices outside the attack-count array are not counted.
                    if (tileIndex >= 0 && tileIndex < currentAttackCount.Length)
                    {
                        currentAttackCount[tileIndex]++;
                    }
                }
            }

            return increment;
        }

        /// <summary>
        /// Queues the bomb tile and its surrounding tiles, then starts destruction a frame later.
        /// </summary>
        IEnumerator Bomb(MPosition gridPos)
        {
            float destroy_delay = 0;

            TELROZOTile currentTile = GetTileAt(gridPos.col, gridPos.row);
            currentTile.PlayExplosion();
            // The increment is never advanced, so the bomb tile and every neighbour get delay 0
            // and go in the same frame.
            int increment = 0;
            bool added_already = wait_for_destroy.Contains(currentTile);
            if (!added_already)
                AddTilesToDestructionQueue(currentTile, increment, 0, true);

            List<TELROZOTile> surrounding = currentTile.SurroundingTiles();

            if (null == surrounding || surrounding.Count == 0)
            {
                // A bomb set off during destruction with no neighbours adds nothing new, so it
                // stops here.
                if (added_already)
                {
                    yield break;
                }

                yield return new WaitForEndOfFrame();
                StartTileDestruction();

            }
            else
            {
                int count = 0;
                for (int i = 0; i < surrounding.Count; i++)
                {
                    TELROZOTile tile = surrounding[i];

                    if (null != tile && !wait_for_destroy.Contains(tile) && tile.isDestroyable)
                    {
                        AddTilesToDestructionQueue(tile, increment, destroy_delay);
                        count++;
                    }
                }

                yield return new WaitForEndOfFrame();

                // Destruction is requested only when at least one neighbour was queued.
                if (count > 0)
                    StartTileDestruction();

            }
        }

        /// <summary>
        /// Sweeps the special tile's column.
        /// </summary>
        IEnumerator ColumnDestroy(MPosition gridPos)
        {
            float first_delay = 0;

            TELROZOTile currentTile = GetTileAt(gridPos.col, gridPos.row);
            ChainReaction(currentTile, false, out first_delay);

            yield return new WaitForEndOfFrame();
            StartTileDestruction();
        }

        /// <summary>
        /// Sweeps the special tile's row.
        /// </summary>
        IEnumerator RowDestroy(MPosition gridPos)
        {
            float first_delay = 0;

            TELROZOTile currentTile = GetTileAt(gridPos.col, gridPos.row);
            ChainReaction(currentTile, true, out first_delay);

            yield return new WaitForEndOfFrame();
            StartTileDestruction();
        }

        /// <summary>
        /// The column sweep starts from the row sweep's first delay, so both arms leave the center
        /// at the same pace.
        /// </summary>
        IEnumerator RowAndColumnDestroy(MPosition gridPos)
        {
            float first_delay = 0;

            TELROZOTile currentTile = GetTileAt(gridPos.col, gridPos.row);
            ChainReaction(currentTile, true, out first_delay);
            ChainReaction(currentTile, false, out first_delay, first_delay);

            yield return new WaitForEndOfFrame();
            StartTileDestruction();
        }

        /// <summary>
        /// Queues the tile, then steps outward one cell at a time in both directions along a row
        /// (horizontal) or a column, for up to cols steps either way.
        /// </summary>
        void ChainReaction(TELROZOTile currentTile, bool horizontal, out float first_delay, float destroyDelay = 0)
        {
            int col = currentTile.grid_index_col;
            int row = currentTile.grid_index_row;

            int position = 0;
            int increment = 0;

            float dest_del = 0;
            // When tiles are already queued, the sweep is offset by the explicit destroyDelay or
            // else by the last queued tile's delay, so it follows the blast that set it off.
            if (wait_for_destroy.Count > 0)
                dest_del = destroyDelay == 0 ? wait_for_destroy[wait_for_destroy.Count - 1].destroyDelay : destroyDelay;

            first_delay = 0;
            bool rejected_left = false;
            bool rejected_right = false;

            AddTilesToDestructionQueue(currentTile, increment);

            while (increment < cols)
            {
                increment++;

                for (int dir = -1; dir <= 1; dir += 2)
                {
                    // Both sides at the same distance share a delay: with offset 0.3, the tiles
                    // two cells out on each side get 0.5 s.
                    position = horizontal ? col + increment * dir : row + increment * dir;

                    if (dir == -1 && rejected_left)
                        continue;

                    if (dir == 1 && rejected_right)
                        continue;

                    if (horizontal)
                        currentTile = GetTileAt(position, row);
                    else
                        currentTile = GetTileAt(col, position);

                    if (null != currentTile)
                    {
                        // An obstacle stops the sweep in that direction for the rest of the sweep.
                        if (currentTile.tile_type.TileType == DBTypes.TILES.eTileType.OBSTACTLE)
                        {
                            if (dir == -1)
                                rejected_left = true;
                            else
                                rejected_right = true;
                            continue;
                        }


                        if (!wait_for_destroy.Contains(currentTile))
                        {
                            if (currentTile.isDestroyable)
                                AddTilesToDestructionQueue(currentTile, increment, dest_del);

                            // Records the delay of the most recently queued tile after the first
                            // step out.
                            if (increment == 1)
                                first_delay = wait_for_destroy[wait_for_destroy.Count - 1].destroyDelay;

                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Queues the chain in drag order, 0.1 s apart, so the fourth tile goes at 0.3 s; the tiles
        /// are already in selected_items, so they are not counted again.
        /// </summary>
        public void NormalDestroy()
        {
            int increment = 0;

            // start the destruction of the tiles from origin
            if (null != wait_for_destroy)
                wait_for_destroy.Clear();


            for (int index = 0; index < selected_items.Count; index++)
            {
                TELROZOTile tile = selected_items[index];

                AddTilesToDestructionQueue(tile, increment, 0, false);

                increment++;
            }

            StartTileDestruction();
        }

        /// <summary>
        /// Launches the tile's flying item from a fixed point with integer jitter from -40 to 39 on
        /// each axis, then credits the tile to the level.
        /// </summary>
        void SpawnFlyingItem(TELROZOTile currentTile)
        {
            Vector2 spawnPos = new Vector2(-200, 420);
            spawnPos += new Vector2(UnityEngine.Random.Range(-40, 40), UnityEngine.Random.Range(-40, 40));

            showFlyingItem(currentTile, spawnPos);
            TELROZOLevel.CollectTile(currentTile);
        }

        /// <summary>
        /// Clears slime and fire overlays on the four orthogonal neighbours, counting slime for
        /// SpreadDisease; stone and ice lose one infection level and show a break instead.
        /// </summary>
        void TreatInfections(TELROZOTile tile)
        {
            List<TELROZOTile> infectedTilesInReach = new List<TELROZOTile>() { tile.tileBefore, tile.tileAfter, tile.tileAbove, tile.tileBelow };
            for (int index = 0; index < infectedTilesInReach.Count; index++)
            {
                TELROZOTile thisTile = infectedTilesInReach[index];
                if (thisTile != null && thisTile.isInfected == true)
                {
                    switch (thisTile.InfectionType)
                    {
                        case ENEMIES.eSpecialAttacks.SLIME:
                            slimers_destroyed++;
                            thisTile.DestroyMonsterOverlay();
                            break;
                        case ENEMIES.eSpecialAttacks.FIRE:
                            thisTile.DestroyMonsterOverlay();
                            break;
                        case ENEMIES.eSpecialAttacks.STONE:
                        case ENEMIES.eSpecialAttacks.ICE:
                            thisTile.decreaseInfectionLevel();
                            thisTile.breakInfectedTile();
                            thisTile.Refresh();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Burns down each fire-infected tile once per remaining-moves value, skipping those
        /// already updated at this count; returns true if any fire burned out, so the caller reruns
        /// the gravity pass. The local cols and rows come from the grid's own dimensions.
        /// </summary>
        bool StokeTheFires()
        {
            bool doneStocking = false;

            int cols = grid.GetLength(0);
            int rows = grid.GetLength(1);

            TELROZOTile gridTile;
            for (int indexColl = 0; indexColl < cols; indexColl++)
            {
                for (int indexRow = 0; indexRow < rows; indexRow++)
                {
                    gridTile = grid[indexColl, indexRow];
                    if (gridTile != null && gridTile.InfectionType == ENEMIES.eSpecialAttacks.FIRE)
                    {
                        UIFireTile fireTile = gridTile.fire_tile;
                        if (fireTile.last_updated == TELROZOLevel.RemainingMoves) continue;
                        gridTile.decreaseInfectionLevel();
                        if (gridTile.InfectionType == ENEMIES.eSpecialAttacks.NONE)
                            doneStocking = true;
                    }
                }
            }

            return doneStocking;
        }

        /// <summary>
        /// Spreads slime only when no slime was cleared this turn: the first slime tile found,
        /// scanning column by column, infects its first eligible neighbour among eight, and the
        /// method returns at once, so at most one new infection happens per call.
        /// </summary>
        public void SpreadDisease()
        {
            TELROZOTile gridTile;
            int cols = grid.GetLength(0);
            int rows = grid.GetLength(1);

            for (int indexColl = 0; indexColl < cols; indexColl++)
            {
                for (int indexRow = 0; indexRow < rows; indexRow++)
                {
                    gridTile = grid[indexColl, indexRow];
                    if (gridTile != null && gridTile.InfectionType == ENEMIES.eSpecialAttacks.SLIME && slimers_destroyed == 0)
                    {
                        List<TELROZOTile> infectedTilesInReach = new List<TELROZOTile>()
                        {
                            gridTile.tileBefore,
                            gridTile.tileAfter,
                            gridTile.tileAbove,
                            gridTile.tileBelow,
                            gridTile.tileBelowLeft,
                            gridTile.tileAboveRight,
                            gridTile.tileAboveLeft,
                            gridTile.tileBelowRight
                        };

                        foreach (TELROZOTile thisTile in infectedTilesInReach)
                        {
                            // Only plain, uninfected NORMAL tiles with no special effect can catch
                            // slime.
                            if (null != thisTile && thisTile.tile_type.TileType == DBTypes.TILES.eTileType.NORMAL && null == thisTile.special_effect && thisTile.isInfected == false && thisTile.infectionLevel <= 0)
                            {
                                thisTile.BecomeInfected(ENEMIES.eSpecialAttacks.SLIME, 1);
                                thisTile.Refresh();
                                TELROZOEvents.OnNewInfection();
                                return;
                            }
                        }
                    }
                }
            }
            // Skipped after a spread, but a spread only happens when the counter is already 0.
            slimers_destroyed = 0;
        }

        /// <summary>
        /// A timed tile on the bottom row triggers its effect and is parked off-grid; returns true
        /// so the board reruns the gravity pass.
        /// </summary>
        bool checkForTimedObjects()
        {
            bool new_empty = false;

            for (int col = 0; col < cols; col++)
            {
                TELROZOTile tile = GetTileAt(col, rows - 1);
                if (tile != null && tile.tile_type.TileType == DBTypes.TILES.eTileType.TIMED)
                {
                    tile.TimedObjectHitBottom();
                    tile.rectTransform.anchoredPosition = getPositionOfGridLocation(cols, emptyTiles.Count);
                    new_empty = true;
                    if (null != tile.special_effect)
                        UITileSpecialEffectManager.Repool(tile.special_effect);
                }
            }

            return new_empty;
        }

        /// <summary>
        /// Removes collectables from the bottom row and clears their cells, so the next gravity
        /// pass refills those columns.
        /// </summary>
        bool checkForCollectable()
        {
            bool new_empty = false;


            for (int col = 0; col < cols; col++)
            {
                TELROZOTile tile = GetTileAt(col, rows - 1);
                if (null != tile && tile.tile_type.TileType == DBTypes.TILES.eTileType.COLLECTABLE)
                {
                    MakeItemZeros(tile);
                    tile.rectTransform.anchoredPosition = getPositionOfGridLocation(cols, emptyTiles.Count);
                    grid[col, rows - 1] = null;
                    new_empty = true;
                }
            }

            return new_empty;
        }

        /// <summary>
        /// Empties a tile, firing the cleared event when collected; collectables raise their own
        /// spawn event, while other collected tiles fly to the collection point. The tile is
        /// removed from both lists and pooled.
        /// </summary>
        private void MakeItemZeros(TELROZOTile currentTile, bool collect_tile = true)
        {
            if (collect_tile)
            {
                TELROZOEvents.OnTileCleared(currentTile.tile_type);
            }

            if (currentTile.tile_type.TileType == DBTypes.TILES.eTileType.COLLECTABLE)
            {
                TELROZOEvents.OnSpawnCollectable(currentTile);
            }
            else if (collect_tile)
            {
                SpawnFlyingItem(currentTile);
            }

            currentTile.tile_type = DB.TILES.EMPTY;
            shake = 1;
            if (selected_items.Contains(currentTile))
                selected_items.Remove(currentTile);

            if (wait_for_destroy.Contains(currentTile))
                wait_for_destroy.Remove(currentTile);

            ReturnTileToPool(currentTile);
            if (null != currentTile.special_effect)
                UITileSpecialEffectManager.Repool(currentTile.special_effect);
        }

        /// <summary>
        /// Resets the tile's overlay, infection, type and flags, and adds it to the refill pool
        /// once.
        /// </summary>
        void ReturnTileToPool(TELROZOTile currentTile)
        {
            currentTile.DestroyMonsterOverlay();
            currentTile.ClearInfection();
            currentTile.tile_type = DB.TILES.EMPTY;
            currentTile.isFalling = false;
            currentTile.isLocked = false;
            currentTile.isSelected = false;
            if (!emptyTiles.Contains(currentTile))
                emptyTiles.Add(currentTile);
        }

    }

}
