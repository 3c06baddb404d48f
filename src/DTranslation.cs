/// <summary>
/// Holds one shared, mutable character spacing value, zero at start.
/// </summary>
public static class DTranslation
{
	public static float characterSpacing = 0f;
}
