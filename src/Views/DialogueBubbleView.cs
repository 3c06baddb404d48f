using UnityEngine;

/// <summary>
/// A level dialogue's speech bubble with its text.
/// </summary>
public static class DialogueBubbleView
{
	public static GameObject Build()
	{
		GameObject root = new GameObject("DialogueBubble");
		EngineHost.AutoWire(root.AddComponent<TELROZODialogueBubble>());
		return root;
	}
}
