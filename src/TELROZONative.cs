using UnityEngine;

/// <summary>
/// The device side: log lines, a native message box, and the store.
/// </summary>
public static class TELROZONative
{
	public static bool IsStoreLoaded;

	public static void LogCatWarning(string message)
	{
		Debug.LogWarning(message);
	}

	public static void LogCatError(string message)
	{
		Debug.LogError(message);
	}

	public static void ShowMessage(string title, string message, string button)
	{
		Debug.Log(title + ": " + message);
	}

	public static void BuyItem(int index)
	{
		GKSIAPAndroid.buyItem(index);
	}
}
