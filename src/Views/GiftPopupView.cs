using UnityEngine;

/// <summary>
/// The mystery gift popup: the reward text and a top blocker.
/// </summary>
public static class GiftPopupView
{
	public static GameObject Build()
	{
		GameObject root = new GameObject("MysteryGift");
		EngineHost.AutoWire(root.AddComponent<PopupMysteryGiftReceive>());
		return root;
	}
}
