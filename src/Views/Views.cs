using UnityEngine;
using UnityEngine.SceneManagement;

public static class Views
{
	[RuntimeInitializeOnLoadMethod]
	static void RegisterViews()
	{
		BOARD.BoardView.Register();
		Resources.Register("Prefabs/Shamus", GameSceneView.BuildShamus);
		Resources.Register("Prefabs/Nuke", PowerupView.BuildNuke);
		Resources.Register("Effects/Effects", PowerupView.BuildEffects);
		SceneManager.RegisterScene("_3_GameScene", GameSceneView.Build);
	}
}
