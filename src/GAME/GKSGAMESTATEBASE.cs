/*
 * In Awake, registers the STARTGAME and DIALOGUE handlers on an mbsStateMachine, loads the
 * selected level and builds its triggers. Start then hooks those triggers to the settled-tiles
 * event and enters STARTGAME. STARTGAME waits start_delay seconds before marking the game underway
 * and switching to IDLE; closing a dialogue bubble and finishing a gift also return to IDLE. Awake
 * must run before Start, because Start subscribes the triggers object that Awake creates.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MBS;

namespace GAME
{
	/// <summary>
	/// The game's state: loads the level, starts the game and tells the board when it is idle.
	/// </summary>
	public class GKSGAMESTATEBASE : MonoBehaviour
	{
		public static GKSGAMESTATEBASE Instance;

		public GameObject anime_speed_lines;
		public Image anim_speed_line_gradient_image;
		public Sprite[] speed_line_gradients = new Sprite[6];
		public bool show_speed_lines_for_hearts = true;
		public bool show_speed_lines_for_shields = true;
		public HPowerup shop;
		public bool use_level_turns_system = true;
		public float start_delay = 0.5f;

		/// <summary>
		/// Kept out of Unity serialization, so the inspector neither shows nor overrides it.
		/// </summary>
		[NonSerialized]
		public int[] currentAttackCount = new int[6];

		protected mbsStateMachine<GameState> State;
		TELROZOTriggers triggers;

		public GameState CurrentState { get { return State.CurrentState; } }
		public bool IsIdle { get { return State.CompareState(GameState.IDLE); } }
		public bool GameIsUnderway { get; protected set; }
		public int AttackIndex { get; protected set; }
		/// <summary>
		/// Game over takes precedence: a finished game reads OVER even while GameIsUnderway is
		/// still true.
		/// </summary>
		public string LevelStatus { get { return TELROZOLevel.isGameOver ? "OVER" : GameIsUnderway ? "UNDERWAY" : "STARTING"; } }

		protected virtual void Awake()
		{
			Instance = this;
			GKSIAPAndroid.init();
			State = new mbsStateMachine<GameState>();
			State.AddState(GameState.STARTGAME, OnSetStateSTARTGAME);
			State.AddState(GameState.DIALOGUE, OnSetStateDIALOGUE);
			TELROZOLevel.LoadLevel(TELROZOLevel.selected_map);
			triggers = new TELROZOTriggers(TELROZOLevel.selected_map);
			TELROZOScreenshots.Reset();
		}

		protected virtual void Start()
		{
			// The event hub must already exist here, because TELROZOEvents.Instance is only set in
			// its Awake.
			TELROZOEvents.Instance.onTilesHaveSettled += triggers.OnCheckTriggers;
			SetState(GameState.STARTGAME);
		}

		public void SetState(GameState new_state)
		{
			// Every state change goes through here, so the new state is set and then acted on in
			// one call.
			State.SetState(new_state);
			State.PerformAction();
		}

		void OnSetStateSTARTGAME()
		{
			// GameIsUnderway drops to false first, so LevelStatus reads STARTING during the delay.
			GameIsUnderway = false;
			StartCoroutine(BeginPlay());
		}

		IEnumerator BeginPlay()
		{
			yield return new WaitForSeconds(start_delay);
			GameIsUnderway = true;
			SetState(GameState.IDLE);
		}

		void OnSetStateDIALOGUE()
		{
			// The close handler is bound to this bubble, so closing it always sends the game back
			// to IDLE.
			TELROZODialogueBubble.SpawnInstance().onClose += () => SetState(GameState.IDLE);
		}

		public void OnAfterShowingGift()
		{
			SetState(GameState.IDLE);
		}

		public void DumpDebugData()
		{
			Debug.Log("moves:" + TELROZOLevel.RemainingMoves + " score:" + TELROZOLevel.currentScore + " attacks:" + string.Join(",", currentAttackCount));
		}
	}
}
