// Stand-in for the rewarded-video ad service: no video is available, and none plays unless a test makes the next one play.
public static class TELROZOSuperSonic
{
	public static bool videos_available = false;
	static bool play_next;

	public static void PlayNextVideoForTest()
	{
		play_next = true;
	}

	public static void ShowRewardsVideo(string placement)
	{
		if (!play_next)
		{
			TELROZOEvents.OnAdDidntPlay();
			return;
		}
		play_next = false;
		TELROZOEvents.OnAdDisplayed();
		TELROZOEvents.OnAdClosed();
	}
}
