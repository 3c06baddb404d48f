namespace BOARD
{
    public enum BoardState
    {
        BUILD_BOARD,
        IDLE,
        ACCEPT_INPUT,
        CALCULATE_DESTRUCTION,
        DO_DESTRUCTION,
        MOVE_EMPTY_TILES_UP,
        CALCULATE_NEW_TILES,
        DROP_TILES,
        SLIDE_TILES,
        TEST_DROP_TILES,
        PRE_TILES_SETTLING,
        TILES_SETTLED,
        NUM_STATES
    }
}

/// <summary>
/// Active and Inactive follow the board's input state. The override states come from a forced
/// enable and hold until the board reverts them.
/// </summary>
public enum eTileActiveState { Active, Inactive, OverrideInactive, OverrideActive }

public struct MPosition
{
    public int col;
    public int row;

    public MPosition(int col, int row)
    {
        this.col = col;
        this.row = row;
    }

    public static bool operator ==(MPosition a, MPosition b) { return a.col == b.col && a.row == b.row; }
    public static bool operator !=(MPosition a, MPosition b) { return !(a == b); }
    public override bool Equals(object obj) { return obj is MPosition && this == (MPosition)obj; }
    public override int GetHashCode() { return col * 31 + row; }
}
