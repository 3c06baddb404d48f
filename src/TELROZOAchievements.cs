/// <summary>
/// The game's achievements, reported through the sign-in service.
/// </summary>
public static class TELROZOAchievements
{
	public static void SellAWeapon()
	{
		AchievementManager.UnlockAchievement("sell_a_weapon");
	}
}
