public static class IntExtensions
{
	/// <summary>
	/// The amount with thousands separators, e.g. 12,500.
	/// </summary>
	public static string FormattedCurrency(this int value)
	{
		return string.Format("{0:N0}", value);
	}
}
