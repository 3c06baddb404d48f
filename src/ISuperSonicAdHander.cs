/// <summary>
/// A screen that shows a rewarded video and answers the ad events.
/// </summary>
public interface ISuperSonicAdHander
{
	void OnAdResponseSetup();
	void OnAdDisplayed();
	void OnAdClosed();
	void OnAdDidntPlay();
	void OnAdCleanup();
}
