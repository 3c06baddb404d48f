using UnityEngine;

public static class UIUtilities
{
	/// <summary>
	/// True on the tall screens (about 19.5:9) that need the safe-area layout.
	/// </summary>
	public static bool CheckIphoneX()
	{
		int longer = Mathf.Max(Screen.width, Screen.height);
		int shorter = Mathf.Min(Screen.width, Screen.height);
		return shorter > 0 && longer > 2.1f * shorter;
	}
}
