using System;
using UnityEngine;
using GAME;

/// <summary>
/// The game scene: events, audio, modal background, game state with its powerup slots and shop,
/// board, hero, the first wave's enemy, and the popup layers.
/// </summary>
public static class GameSceneView
{
	public static void Build()
	{
		BuildSceneServices();

		GameObject game = new GameObject("GameState");
		GKSGAMESTATE state = game.AddComponent<GKSGAMESTATE>();
		EngineHost.AutoWire(state);
		state.shop.gameObject.SetActive(false);
		PowerupView.Build(state);
		state.anime_speed_lines.SetActive(false);
		state.anim_speed_line_gradient_image.transform.SetParent(state.anime_speed_lines.transform, false);
		for (int i = 0; i < state.speed_line_gradients.Length; i++)
			state.speed_line_gradients[i] = Resources.Load<Sprite>("Sprites/SpeedLineGradient" + i);

		BOARD.BoardView.Build(new GameObject("Board").transform);

		GameObject hero = new GameObject("Hero");
		hero.transform.position = new Vector3(-200f, 400f, 0f);
		hero.AddComponent<TELROZOCharacterHero>();

		string first_wave = Array.Find(TELROZOLevel.CurrentLevelInfo.EnemyWaves, id => null != DB.ENEMIES[id]);
		if (null != first_wave)
		{
			GameObject enemy = new GameObject("Enemy");
			enemy.transform.position = new Vector3(200f, 400f, 0f);
			enemy.AddComponent<TELROZOCharacterEnemy>().enemyType = DB.ENEMIES[first_wave];
		}

		new GameObject("PreGamePopups");
		new GameObject("OverlayCanvas");
	}

	/// <summary>
	/// What every scene has: events with the back key, audio and the modal background.
	/// </summary>
	public static void BuildSceneServices()
	{
		GameObject events = new GameObject("Events");
		events.AddComponent<TELROZOEvents>();
		events.AddComponent<BackButtonScanner>();

		GameObject audio = new GameObject("Audio");
		audio.AddComponent<TELROZOAudioManager>();
		audio.AddComponent<TELROZOAudioLoader>();

		GameObject modal = new GameObject("ModalBackground");
		modal.SetActive(false);
		EngineHost.AutoWire(modal.AddComponent<TELROZOModalBackground>());
		modal.SetActive(true);
	}

	public static GameObject BuildShamus()
	{
		GameObject root = new GameObject("Shamus");
		TELROZOShamusDialogue shamus = root.AddComponent<TELROZOShamusDialogue>();
		EngineHost.AutoWire(shamus);
		shamus.dialogue_text.transform.SetParent(shamus.bubble.transform, false);
		shamus.bubble.SetActive(false);
		return root;
	}
}
