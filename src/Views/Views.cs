using UnityEngine;
using UnityEngine.SceneManagement;

public static class Views
{
	[RuntimeInitializeOnLoadMethod]
	static void RegisterViews()
	{
		BOARD.BoardView.Register();
		Resources.Register("Prefabs/Shamus", GameSceneView.BuildShamus);
		SceneManager.RegisterScene("_3_GameScene", GameSceneView.Build);
		Resources.Register("Screens/LevelVictory", LevelVictoryView.Build);
	}
}
