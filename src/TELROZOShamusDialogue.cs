/*
 * SpawnInstance takes a Shamus from the character pool, sets its top blocker and starts a
 * coroutine on it. The coroutine waits for the delay and then calls Speak, which fills the bubble
 * from DB.DialogueLines. The coroutine lives on the pooled object, so deactivating that object
 * before the delay ends cancels the speech. The static fields are shared tutorial settings, and
 * ResetChainLength puts the chain length back to 3.
 */
using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// Shamus, the guide, says the DB.DIALOGUE lines of a turn in his speech bubble.
/// </summary>
public class TELROZOShamusDialogue : MonoBehaviour
{
	public static bool tutorial_active;
	public static int required_chain_length = 3;

	public GameObject shamus;
	public GameObject bubble;
	public TextMeshProUGUI dialogue_text;
	public GameObject top_blocker;

	public static TELROZOShamusDialogue SpawnInstance(int turn, float delay, bool block_top)
	{
		TELROZOShamusDialogue instance = TELROZOCharacterPool.Requisition(ePooledCharacters.Shamus).GetComponent<TELROZOShamusDialogue>();
		// The flag is inverted: block_top true shows the blocker.
		instance.HideTopBlocker(!block_top);
		instance.StartCoroutine(instance.SpeakAfter(turn, delay));
		return instance;
	}

	IEnumerator SpeakAfter(int turn, float delay)
	{
		// With a delay of zero or less, there is no yield, so Speak runs inside StartCoroutine
		// before SpawnInstance returns.
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		Speak(turn);
	}

	public void Speak(int turn)
	{
		string said = string.Join("\n", DB.DialogueLines(turn));
		dialogue_text.text = said;
		// A turn with no lines hides the bubble. Two lines "Hi" and "Go" show as "Hi", then "Go"
		// on a second row.
		bubble.SetActive(said.Length > 0);
	}

	public void HideTopBlocker(bool hide)
	{
		top_blocker.SetActive(!hide);
	}

	public static void ResetChainLength()
	{
		required_chain_length = 3;
	}
}
