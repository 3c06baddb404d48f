using UnityEngine;
using UnityEngine.SceneManagement;

public static class Views
{
	[RuntimeInitializeOnLoadMethod]
	static void RegisterViews()
	{
		BOARD.BoardView.Register();
		Resources.Register("Prefabs/Shamus", GameSceneView.BuildShamus);
		Resources.Register("Prefabs/MysteryGift", GiftPopupView.Build);
		Resources.Register("Prefabs/DialogueBubble", DialogueBubbleView.Build);
		SceneManager.RegisterScene("_3_GameScene", GameSceneView.Build);
	}
}
