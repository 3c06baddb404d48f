// Stand-in for the sign-in and achievements service: signs in at once, logs what it would show or report.
using UnityEngine;

public static class AchievementManager
{
	public static bool isReady;

	public static void DoLogin()
	{
		isReady = true;
		TELROZOEvents.OnGooglePlayReady(true);
	}

	public static void DoLogOut()
	{
		isReady = false;
		TELROZOEvents.OnGooglePlayReady(false);
	}

	public static void ShowAchievementsAndroid()
	{
		Debug.Log("Achievements: show");
	}

	public static void UnlockAchievement(string id)
	{
		Debug.Log("Achievements: unlock " + id);
	}
}
