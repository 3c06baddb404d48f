using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screenshots panel: three shot images, the video replay object holding the fourth, and the
/// panel's animator.
/// </summary>
public static class ScreenshotsPanelView
{
	public static GameObject Build()
	{
		GameObject root = new GameObject("ScreenShotsPanel");
		root.AddComponent<RectTransform>();
		root.AddComponent<Animator>();
		TELROZOScreenshots panel = root.AddComponent<TELROZOScreenshots>();
		EngineHost.AutoWire(panel);
		panel.screenshot_images = new Image[4];
		for (int i = 0; i < panel.screenshot_images.Length; i++)
			panel.screenshot_images[i] = Views.Child<Image>(i < 3 ? root.transform : panel.video_replay_object.transform, "Screenshot" + i);
		return root;
	}
}
