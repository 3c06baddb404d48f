using UnityEngine;

/// <summary>
/// The mystery gift popup: its reward text.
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
