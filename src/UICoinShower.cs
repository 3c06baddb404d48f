/*
 * SpawnInstance creates a bare GameObject and runs Shower on it. Shower builds count coin Images
 * under it at jittered start points and moves each one along a staggered Lerp every frame. Coins
 * finish in index order: arrived is both the number landed so far and the index of the next coin
 * allowed to finish. After the last coin lands, Shower calls onDone and destroys the shower.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coins that leave a spot one after another and fly to a target; onEachCoin is called as each one
/// arrives and onDone after the last, then the shower removes itself.
/// </summary>
public class UICoinShower : MonoBehaviour
{
	public float flight_time = 0.5f;
	public float interval = 0.05f;

	public static UICoinShower SpawnInstance(Vector3 from, Vector3 to, Vector3 randomize, Action onEachCoin, Action onDone, int count)
	{
		UICoinShower shower = new GameObject("UICoinShower").AddComponent<UICoinShower>();
		shower.StartCoroutine(shower.Shower(from, to, randomize, onEachCoin, onDone, count));
		return shower;
	}

	IEnumerator Shower(Vector3 from, Vector3 to, Vector3 randomize, Action onEachCoin, Action onDone, int count)
	{
		Sprite sprite = Resources.Load<Sprite>("Sprites/Coin");
		Transform[] coins = new Transform[count];
		Vector3[] starts = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			// Each start point is offset by up to plus or minus randomize on x and y; z stays as
			// given in from.
			starts[i] = from + new Vector3(UnityEngine.Random.Range(-randomize.x, randomize.x), UnityEngine.Random.Range(-randomize.y, randomize.y), 0f);
			Image coin = new GameObject("Coin").AddComponent<Image>();
			coin.sprite = sprite;
			coin.transform.SetParent(transform, false);
			coin.transform.position = starts[i];
			coins[i] = coin.transform;
		}

		float start_time = Time.time;
		int arrived = 0;
		// With count 0 the loop never runs, so onDone fires and the shower is destroyed inside
		// StartCoroutine, before SpawnInstance returns.
		while (arrived < count)
		{
			// The first move happens a frame later, so every coin shows at its start point for one
			// frame.
			yield return null;
			for (int i = arrived; i < count; i++)
			{
				// Coin i leaves interval seconds after coin i-1. With interval 0.05 and
				// flight_time 0.5, coin 3 starts at 0.15s and lands at 0.65s. Vector3.Lerp clamps
				// t, so a coin waits at its start while t is negative and stops on the target once
				// t passes 1.
				float t = (Time.time - start_time - i * interval) / flight_time;
				coins[i].position = Vector3.Lerp(starts[i], to, t);
				// After arrived++, the next index is this loop's next i, so several coins can land
				// in one frame, each firing onEachCoin.
				if (t >= 1f && i == arrived)
				{
					arrived++;
					Destroy(coins[i].gameObject);
					if (null != onEachCoin)
						onEachCoin();
				}
			}
		}

		if (null != onDone)
			onDone();
		Destroy(gameObject);
	}
}
