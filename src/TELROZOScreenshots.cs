/*
 * Keeps up to four screen captures in static storage, with one flag per slot so each slot is
 * captured only once unless forced. Reset must run first to allocate the array, and destroying a
 * panel sets it back to null. A spawned panel turns the first three captures into sprites, and the
 * fourth only when action replay is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class TELROZOScreenshots : MonoBehaviour
{
	Animator	anim;
	public Image[] screenshot_images;
	public static bool took_shot0 = false, took_shot1 = false, took_shot2 = false, took_shot3 = false;

	public static bool use_action_replay;

	public GameObject video_replay_object;

	public static Texture2D[] screenshots;

	public static TELROZOScreenshots SpawnInstance()
	{
		TELROZOScreenshots instance = Instantiate(Resources.Load<TELROZOScreenshots>("Prefabs/ScreenShotsPanelPrefab"));
		instance.transform.SetParent(GameObject.Find("OverlayCanvas").transform);

		return instance;
	}

	public static void CaptureScreenshot(int index, bool force = false)
	{
		// Any index other than 0, 1 or 2 reads and sets the fourth flag.
		bool taken = index == 0 ? took_shot0 : index == 1 ? took_shot1 : index == 2 ? took_shot2 : took_shot3;
		if(screenshots == null || (taken && !force))
			return;

		screenshots[index] = ScreenCapture.CaptureScreenshotAsTexture();
		switch(index)
		{
			case 0: took_shot0 = true; break;
			case 1: took_shot1 = true; break;
			case 2: took_shot2 = true; break;
			default: took_shot3 = true; break;
		}
	}

	public static Sprite FetchSprite(int index)
	{
		if(screenshots == null || null == screenshots[index])
			return null;
		
		// The sprite covers the full current screen size, with a centred pivot and 100 pixels per
		// unit.
		return Sprite.Create(screenshots[index], new Rect(0,0, Screen.width, Screen.height), new Vector2(.5f, .5f), 100);
	}

	public static void Reset()
	{
		took_shot3 = took_shot2 = took_shot1 = took_shot0 = false;

		screenshots = new Texture2D[4];
	}

	void Start()
	{
		anim = GetComponent<Animator>();

		if(!use_action_replay)
		{
			// Without action replay the replay object is destroyed and the fourth image is left as
			// it is.
			Destroy(video_replay_object);
		}
		else
		{
			screenshot_images[3].sprite = FetchSprite(3);
		}
	
		for(int i = 0; i < 3; ++i)
		{
			screenshot_images[i].sprite = FetchSprite(i);
		}

	}

	void OnDestroy()
	{
		// Until Reset runs again, captures are ignored and fetches return null.
		screenshots = null;
	}



	public void PreviewImage(int index)
	{
		string text = string.Empty;
		switch(index)
		{
			case 0:
				text = "Check out this sick chain, man!";
				break;
			case 1:
				text = "Kicking ass and taking names!";
				break;
			case 2:
				text = "One serious can of whoop ass!";
				break;
		}
	}

	public void ClosePanel()
		{
		if(null != anim)
			anim.Play("SlideOut", 0, 0.0f);
		}
}
