/// <summary>
/// Tracks one shared on/off state, inactive at start.
/// </summary>
public enum eUDEAState { Inactive, Active }

public static class UDEA
{
	public static eUDEAState State = eUDEAState.Inactive;
}
