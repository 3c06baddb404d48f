// Stand-in for the MBS library's screen fader.
using System;
using UnityEngine;
using UnityEngine.UI;

public class mbsScreenFader : MonoBehaviour
{
	public Action onFadedIn, onFadedOut;

	private bool fading, fading_in;
	private float remaining;

	public void FadeIn()
	{
		StartFade(true);
	}

	public void FadeOut()
	{
		StartFade(false);
	}

	private void StartFade(bool fade_in)
	{
		fading = true;
		fading_in = fade_in;
		remaining = 0.5f;
	}

	void Update()
	{
		if (!fading)
			return;
		remaining -= Time.deltaTime;
		if (remaining > 0f)
			return;
		fading = false;
		Image image = GetComponent<Image>();
		if (image != null)
		{
			Color color = image.color;
			color.a = fading_in ? 1f : 0f;
			image.color = color;
		}
		Action done = fading_in ? onFadedIn : onFadedOut;
		if (done != null)
			done();
	}
}
