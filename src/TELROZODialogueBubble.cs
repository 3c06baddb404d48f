using System;
using UnityEngine;
using TMPro;

/// <summary>
/// The bubble of a level's DIALOGUE trigger: shows the DB.DIALOGUE lines of StartAtTurn until closed.
/// </summary>
public class TELROZODialogueBubble : MonoBehaviour
{
	public static int StartAtTurn;

	public TextMeshProUGUI dialogue_text;
	public Action onClose;

	public static TELROZODialogueBubble SpawnInstance()
	{
		TELROZODialogueBubble instance = Instantiate(Resources.Load<TELROZODialogueBubble>("Prefabs/DialogueBubble"));
		instance.dialogue_text.text = string.Join("\n", DB.DialogueLines(StartAtTurn));
		return instance;
	}

	public void Close()
	{
		if (null != onClose)
			onClose();
		Destroy(gameObject);
	}
}
