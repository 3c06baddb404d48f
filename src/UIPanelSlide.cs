/*
 * Awake records the laid-out localPosition and moves the panel to the hidden spot. SlideIn and
 * SlideOut only set a direction; Update then steps a 0-to-1 shown fraction until it reaches an
 * end. onFinshSlideOut fires only when a slide out completes, and the panel stays active
 * afterwards.
 */
using System;
using UnityEngine;

/// <summary>
/// Slides a panel in from hidden_offset to where it was laid out, and back out.
/// </summary>
public class UIPanelSlide : MonoBehaviour
{
	public Vector3 hidden_offset = new Vector3(0f, -1500f, 0f);
	public float duration = 0.3f;
	public Action onFinshSlideOut;

	private Vector3 shown_position;
	private float shown;
	private int direction;

	void Awake()
	{
		shown_position = transform.localPosition;
		transform.localPosition = shown_position + hidden_offset;
	}

	public void SlideIn()
	{
		gameObject.SetActive(true);
		direction = 1;
	}

	public void SlideOut()
	{
		direction = -1;
	}

	void Update()
	{
		if (direction == 0)
			return;

		// Reversing mid-slide continues from the current fraction. With a duration of 0.3 at 60
		// fps, each step adds about 0.056, so a full slide takes about 18 frames. Clamp01 lands
		// exactly on 0 or 1, so the end checks below fire.
		shown = Mathf.Clamp01(shown + direction * Time.deltaTime / duration);
		transform.localPosition = shown_position + hidden_offset * (1f - shown);

		if (direction > 0 && shown >= 1f)
		{
			direction = 0;
		}
		else if (direction < 0 && shown <= 0f)
		{
			direction = 0;
			if (null != onFinshSlideOut)
				onFinshSlideOut();
		}
	}
}
