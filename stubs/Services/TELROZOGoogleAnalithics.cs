// Stand-in for the analytics service: each call logs one line.
using UnityEngine;

public enum eGALabels
{
	IAP_ID,
	Double_Coins,
	Used_Powerup
}

public static class TELROZOGoogleAnalithics
{
	public static void LogScreen(string screen)
	{
		Debug.Log("GA screen: " + screen);
	}

	public static void CreateIAPEvent(eGALabels label, int value, string action, string product)
	{
		Debug.Log("GA IAP event: " + label + " " + value + " " + action + " " + product);
	}

	public static void LogTransaction(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
	{
		Debug.Log("GA transaction: " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
	}

	public static void LogProgressLevelComplete(int level)
	{
		Debug.Log("GA level complete: " + level);
	}

	public static void CreateGameEvent(eGALabels label, int value)
	{
		Debug.Log("GA game event: " + label + " " + value);
	}

	public static void CreateGameEvent(eGALabels label, int value, string detail, bool flag)
	{
		Debug.Log("GA game event: " + label + " " + value + " " + detail + " " + flag);
	}
}
