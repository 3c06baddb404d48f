/*
 * Runs the level-complete screen. After unlocking the next level, it steps a state machine through
 * sliding in, counting the score up, turning remaining moves into 1000-point bonuses, and showing
 * and raining reward coins, then idles until the player continues. Each state handler either
 * starts a coroutine or calls SetState for the next state, so the chain runs by itself once
 * BeginCounter fires. The counters and SkipTheEntireThing share the current points, star count and
 * best score; skipping stops every coroutine and jumps to the final totals. A rewarded video can
 * start a second, doubled coin shower, and closing fades the audio and the screen before loading a
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GAME;
using System;
using TMPro;
using MBS;

public class TELROZOLevelVictory : MonoBehaviour, ISuperSonicAdHander, IBackButton
{
	//===========================================================================
	// PROPERTIES
	//===========================================================================

	public GameObject 			replaykit_button;
	public Animator	 			loot_animator;
	public Animator				game_over_screen_animator;
	public GameObject 			screen_progress;
	public GameObject  			loot_heart_obj, loot_gold_obj;
	public GameObject  			continue_button;
	public GameObject  			rewards_banner_object;
	public GameObject  			video_rewards_object;
	public GameObject  			moves_left_obj;
	/// <summary>
	/// Indexed by star_count, so it needs at least three entries, in the order the stars are
	/// earned.
	/// </summary>
	public TELROZOStarAward[] 		stars;
	public TextMeshProUGUI 		score_text;
	public TextMeshProUGUI 		best_score_text;
	public Text 				loot_gold_text;
	public Button			star_screen_skip_button;
	public Sprite				coin_shower_icon;
	public string				coins_counter_id;
	/// <summary>
	/// Points added per frame while counting; Start overwrites the inspector value through
	/// DetermineCounterSpeed.
	/// </summary>
	public int					count_incrementer = 9;
	public float				post_complete_recording_delay = 1f;
	public float				delay_before_countdown = 0.75f;
	public float				audio_fade_speed = 0.6f;
	public Image				FadeToBlack;

	/// <summary>
	/// WaitBeforeStoppingRecording only continues once both this flag and counters_completed are
	/// true.
	/// </summary>
	[System.NonSerialized] public bool	stars_completed = true;
	[System.NonSerialized] public bool	counters_completed =false;
	/// <summary>
	/// These two flags gate CoinShower: it waits for video_ad_closed and only spawns coins if
	/// video_ad_success is set.
	/// </summary>
	private bool				video_ad_success = false;
	private bool				video_ad_closed = false;
	private int					coins_left;
	/// <summary>
	/// Static coin reward that CoinShower adds to the inventory; the moves-left bonuses are added
	/// to it before the shower runs.
	/// </summary>
	public static int			gold_bonus=0;
	private int					cur_points;
	private int					cur_loot;
	private int					star_count = 0;
	private int					best_score = 0;

	protected enum eProgressState { SlidingIn, Countscore, ShowMovesLeft, AwardMovesLeftBonus, ShowRewardsBanner, Idle, Close }

	private mbsStateMachine<eProgressState> 	state;
	private TELROZOShamusDialogue shamus;

	public float				golden_shower_drop_speed = 0.2f;
	private bool				do_coin_jiggle;
	private TELROZOScreenshots		screenshots_panel;
	/// <summary>
	/// Shower tally state: coins_left counts coins still in flight, current_tally is the shown
	/// running total and bonus_per_coin is what each landed coin adds.
	/// </summary>
	private int					current_tally;
	private int					bonus_per_coin;
	private const int			shower_count = 50;
	public string				coin_rain_audio = "COIN";
	public eBackButtonFocus		Focus;


	//===========================================================================
	// METHODS
	//===========================================================================

	public static TELROZOLevelVictory SpawnInstance()
	{
		return Instantiate(Resources.Load<TELROZOLevelVictory>("Screens/LevelVictory"));
	}

	void HideShamus()
	{
		if(null != shamus)
		{
			StartCoroutine(TELROZOCharacterPool.ReturnAfterScale(shamus.transform));
		}
	}

	void ShowShamus()
	{
		shamus = TELROZOCharacterPool.Requisition(ePooledCharacters.Shamus).GetComponent<TELROZOShamusDialogue>();
	}

	void Start()
	{
		BackButtonScanner.current_focus = Focus;
		RegisterBackButton();
		TELROZOStarAward.queue = new List<TELROZOStarAward>();
		TELROZOStarAward.busy = false;
		// Marks the ad as already finished, so the first CoinShower, started by doShowRewards with
		// no video involved, passes its wait and spawns coins.
		video_ad_success = video_ad_closed = true;
		replaykit_button.gameObject.SetActive(false);

		Inventory.UnlockLevel(TELROZOLevel.CurrentLevelInfo.ID + 1);

		// Starts from the stored score; AddPointToScore raises it, and onSetStateIdle writes it
		// back only if it beats the stored value.
		best_score = Inventory.LevelScore(TELROZOLevel.CurrentLevelInfo.ID);
		best_score_text.text = string.Format(DB.COPY.level_complete_bestscore.copy, best_score.FormattedCurrency());

		// Without the turns system there are no moves left at the end of the level
		if(!GKSGAMESTATEBASE.Instance || !GKSGAMESTATEBASE.Instance.use_level_turns_system)
			TELROZOLevel.remainingMoves = 0;


		FadeToBlack.gameObject.SetActive(false);

		cur_points = star_count = 0;

		// Each state's action runs as soon as SetState is called; Close has no action because
		// OnCloseGameOverScreenClick does the closing itself.
		state = new mbsStateMachine<eProgressState>();
		state.AddState(eProgressState.SlidingIn, onSetStateSlidingIn);
		state.AddState(eProgressState.Countscore, onSetStateCountScore);
		state.AddState(eProgressState.ShowMovesLeft, onSetStateShowMovesRemaining);
		state.AddState(eProgressState.AwardMovesLeftBonus, onSetStateAwardMovesLeftBonus);
		state.AddState(eProgressState.ShowRewardsBanner, onSetStateShowRewardsBanner);
		state.AddState(eProgressState.Idle, onSetStateIdle);
		state.AddState(eProgressState.Close, null);

		HideShamus();

		game_over_screen_animator.SetBool("Open", true);

		if(TELROZOModalBackground.ModalAvailble && TELROZOModalBackground.popups_active == 0)
		{
			TELROZOModalBackground.EnableModal();
		}

		SetState(eProgressState.SlidingIn);
		
		// Must run before BeginCounter fires, so that AddPoint uses a step sized to this score.
		DetermineCounterSpeed(TELROZOLevel.currentScore);
		
		if(null != shamus)
		{
			Destroy(shamus.gameObject);
		}

		// Counting starts half a second after the screen begins sliding in.
		Invoke("BeginCounter", 0.5f);
		TELROZOGoogleAnalithics.LogProgressLevelComplete(TELROZOLevel.CurrentLevelInfo.ID);
	}

	void OnDestroy()
	{
		BackButtonScanner.current_focus = eBackButtonFocus.NONE;
		if(TELROZOAudioLoader.Instance != null)
		{
			TELROZOAudioLoader.Instance.StopPlaying((int)eTELROZOAudioChannels.Loops);
			TELROZOAudioLoader.Instance.StopPlaying((int)eTELROZOAudioChannels.Sounds);
		}
	}

	void BeginCounter()
	{
		SetState(eProgressState.Countscore);
	}

	void SetState(eProgressState new_state)
	{
		state.SetState(new_state);
		// The action runs at once, so a handler that calls SetState nests the next state's action
		// inside its own call, as ShowMovesLeft does with AwardMovesLeftBonus.
		state.PerformAction();
	}

	public void StarSlammedDown()
	{

	}

	IEnumerator WaitBeforeStoppingRecording()
	{
		// Checks once per frame until both flags are set, then waits post_complete_recording_delay
		// seconds more.
		while(!counters_completed || !stars_completed)
			yield return new WaitForEndOfFrame();

		yield return new WaitForSeconds(post_complete_recording_delay);
		FinishedDisplayingScreen();
	}

	void onSetStateIdle()
	{
		// best_score only exceeds the stored value if the counted points beat it.
		if(best_score > Inventory.LevelScore(TELROZOLevel.CurrentLevelInfo.ID))
			Inventory.SetLevelScore(TELROZOLevel.CurrentLevelInfo.ID, best_score);
		Inventory.SaveInventory();
		continue_button.SetActive(true);

		StartCoroutine(WaitBeforeStoppingRecording());
	}

	public void FinishedDisplayingScreen()
	{
		
	}

	void onSetStateSlidingIn ()
	{
		screen_progress.SetActive(true);
  		game_over_screen_animator.transform.Translate(0, 900, 0);
	}

	public virtual void onSetStateShowMovesRemaining()
	{
		if (GKSGAMESTATEBASE.Instance && GKSGAMESTATEBASE.Instance.use_level_turns_system)
		{
			moves_left_obj.SetActive(true);
		}

		SetState (eProgressState.AwardMovesLeftBonus);
	}

	public virtual void onSetStateCountScore ()
	{
		// Without the audio manager the countdown never starts, and the screen stays in
		// Countscore.
		if (null == TELROZOAudioManager.Instance)
			return;

		StartCoroutine(__startScoreCountdown());
	}

	IEnumerator __startScoreCountdown()
	{
		yield return new WaitForSeconds (delay_before_countdown);

		StartCoroutine(AddPoint (TELROZOLevel.currentScore));
	}

	void onSetStateAwardMovesLeftBonus ()
	{
		StartCoroutine(CountDownMovesLeft());
	}

	void onSetStateShowRewardsBanner ()
	{
		doShowRewards();
		SetState (eProgressState.Idle);
	}

	void TestForShamus()
	{
		if(Inventory.ShamusFirstVideoTut && TELROZOLevel.CurrentLevelInfo.ID == DB.SHAMUSDATA[0].VideoTutorialTurn)
		{
			TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].AboutVideo, 0f, true);
			Inventory.ShamusFirstVideoTut = false;
		}

	}

	void doShowRewards()
	{
		loot_gold_obj.SetActive(true);

		// The double-coins video button shows only when videos are available and the device
		// reports some network.
		video_rewards_object.SetActive(TELROZOSuperSonic.videos_available 
			&& Application.internetReachability != NetworkReachability.NotReachable);

		TestForShamus();

		StartCoroutine(_animateDoubler());

		loot_heart_obj.SetActive(false);

		// The label starts at zero so the shower can count it up.
		loot_gold_text.text = string.Format("x {0}", 0);

		StartCoroutine(CoinShower());
	}

	IEnumerator _animateDoubler()
	{
		float rate = 0f;
		Vector3 position = video_rewards_object.transform.localPosition;
		Vector3	euler = video_rewards_object.transform.localEulerAngles;
		do_coin_jiggle = true;

		while(do_coin_jiggle)
		{
			// Rotation swings by sin(rate) degrees and position by cos(rate) units, with rate
			// advancing 0.2 per frame until do_coin_jiggle is cleared.
			euler.z = Mathf.Sin(rate) * 1f;

			yield return new WaitForEndOfFrame();

			video_rewards_object.transform.localEulerAngles = euler;
			video_rewards_object.transform.localPosition = position + new Vector3(Mathf.Cos(rate) * 1f, 0f, 0f);

			rate += 0.2f;
		}

		video_rewards_object.transform.localEulerAngles = Vector3.zero;
	}


	void DetermineCounterSpeed(int source)
	{
		int[] limits = { 0, 120, 1000, 10000, 9999999 };
		int[] dividers = { 1, 30, 60, 120, 180 }; // += should be small enough times to give the appearance of the counter slowing down


		int limit_index = limits.Length;
		
		// Picks the highest limit at or below source. limits[0] is never tested, so anything under
		// 120 falls through to index 0.
		while(--limit_index > 0)
		{
			if(limits[limit_index] <= source)
				break;
		}
		
		// Example: a score of 5000 stops at limits[2] = 1000, so the step is 5000 / 60 = 83 per
		// frame; a score of 150 stops at index 1, giving 150 / 30 = 5.
		count_incrementer = limit_index == 0 ? 1 : source / dividers[limit_index];
	}

	public void SkipTheEntireThing()
	{
		TELROZOAudioLoader.Instance.StopPlaying((int)eTELROZOAudioChannels.Loops);
		star_screen_skip_button.gameObject.SetActive(false);

		StopAllCoroutines();
		CancelInvoke();

		if (GKSGAMESTATEBASE.Instance && !GKSGAMESTATEBASE.Instance.use_level_turns_system)
		{
			TELROZOLevel.remainingMoves = 0;
		}

		// Each remaining move is worth 1000 points, the same rate CountDownMovesLeft pays.
		int moves_left_as_points = TELROZOLevel.remainingMoves * 1000;
		cur_points = TELROZOLevel.currentScore;
		cur_points += moves_left_as_points;
		gold_bonus += moves_left_as_points;

		score_text.text = cur_points.FormattedCurrency();

		// Checks every star not yet earned against the final total; stars are handed out in order
		// through star_count.
		for(int x = star_count; x < 3; ++x)
		{
			if(cur_points >= TELROZOLevel.CurrentLevelInfo.StarRequirements[x])
			{
				stars[star_count].Receive();
				star_count++;
			}
		}

		// Before we go, lets make sure we've got the proper number of stars
		// to give the player credit for (earlier than he's suppose to get already)
		if(star_count > Inventory.LevelStars(TELROZOLevel.CurrentLevelInfo.ID))
		{
			Inventory.SetLevelStars(TELROZOLevel.CurrentLevelInfo.ID, star_count);
		}	

		if(cur_points > best_score)
			best_score = cur_points;
		best_score_text.text = string.Format(DB.COPY.level_complete_bestscore.copy, best_score.FormattedCurrency());

		TELROZOLevel.remainingMoves = 0;

		loot_gold_obj.SetActive(true);

		if (GKSGAMESTATEBASE.Instance && GKSGAMESTATEBASE.Instance.use_level_turns_system)
		{
			moves_left_obj.SetActive(true);
		}

		rewards_banner_object.SetActive(true);
		// The animator is turned off and the scale set to one, so the banner appears at once in
		// its final pose.
		rewards_banner_object.GetComponent<Animator>().enabled = false;
		rewards_banner_object.transform.localScale = Vector3.one;

		video_rewards_object.SetActive(TELROZOSuperSonic.videos_available 
			&& Application.internetReachability != NetworkReachability.NotReachable);

		TestForShamus();

		// A new jiggle starts only if none has been flagged as running.
		if(!do_coin_jiggle)
			StartCoroutine(_animateDoubler());
		
		if(Inventory.ShamusFirstVideoTut && TELROZOLevel.CurrentLevelInfo.ID == DB.SHAMUSDATA[0].VideoTutorialTurn)
		{
			TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].AboutVideo, 0f, true);
			Inventory.ShamusFirstVideoTut = false;
		}

		// Marks the counters done, so WaitBeforeStoppingRecording can finish once Idle starts it.
		counters_completed = true;

		// Give the coins
		doShowRewards();

		SetState(eProgressState.Idle);

	}

	IEnumerator CountDownMovesLeft()
	{
		// Runs when there is no game-state object or when the turns system is on; Start already
		// zeroed the moves when there is no turns system.
		if (!GKSGAMESTATEBASE.Instance || GKSGAMESTATEBASE.Instance.use_level_turns_system)
		{
			int remaining_moves_bonus = 0;

			yield return new WaitForSeconds(1f);

			TELROZOAudioLoader.Instance.Play(coins_counter_id, (int)eTELROZOAudioChannels.Loops);

			// The post-decrement leaves remainingMoves at -1 when the loop ends, so it is set back
			// to 0 afterwards.
			while (TELROZOLevel.remainingMoves-- > 0)
			{
				yield return new WaitForSeconds(0.025f);
				remaining_moves_bonus += 1000;
				AddPointToScore(1000);
			}

			TELROZOLevel.remainingMoves = 0;
			gold_bonus += remaining_moves_bonus;

			TELROZOAudioLoader.Instance.StopPlaying((int)eTELROZOAudioChannels.Loops);
		}

		// Before we go, lets make sure we've got the proper number of stars
		// to give the player credit for (earlier than he's suppose to get already)
		if(star_count > Inventory.LevelStars(TELROZOLevel.CurrentLevelInfo.ID))
		{
			Inventory.SetLevelStars(TELROZOLevel.CurrentLevelInfo.ID, star_count);
		}

		// Reached only after the moves countdown, so the banner never appears before the bonus is
		// added to gold_bonus.
		SetState(eProgressState.ShowRewardsBanner);
	}

	void ShowLevelUp()
	{
		// With level-up points to spend, the level-up flow takes over; otherwise the screen fades
		// and loads the next scene.
		if(PopupLevelup.points_available > 0)
		{
			if(null != shamus)
			{
				Destroy(shamus.gameObject);
			}
			
			TELROZOEvents.OnShowLevelUp();
		}
		else
		{
			StartCoroutine(FadeAudioThenLoadLevel());
		}
		
	}

	void AddPointToScore(int amt)
	{
		cur_points += amt;

		if(cur_points > best_score)
		{
			best_score = cur_points;
			best_score_text.text = string.Format(DB.COPY.level_complete_bestscore.copy, best_score.FormattedCurrency());
		}

		score_text.text = cur_points.FormattedCurrency();

		// Each call awards at most one star, so a step that crosses two thresholds gets the second
		// star on the next call.
		if (star_count < 3 && cur_points >= TELROZOLevel.CurrentLevelInfo.StarRequirements[star_count])
		{
			stars[star_count].Receive();
			star_count++;
		}
	}

	IEnumerator AddPoint(int val)
	{
		TELROZOAudioLoader.Instance.Play(coins_counter_id, (int)eTELROZOAudioChannels.Loops);

		// With a score no higher than cur_points, for example 0, the loop is skipped and the
		// screen goes straight to ShowMovesLeft.
		while(val > cur_points)
		{
			yield return 0;
			
			// Clamps the last step. Example: with a target of 1000 and a step of 16, going from
			// 992 would reach 1008, so the points are set to 1000 and AddPointToScore(0) still
			// refreshes the text and the stars.
			if(cur_points + count_incrementer > val)
			{
				cur_points = val;
				AddPointToScore(0);
			}
			else
			{
				AddPointToScore(count_incrementer);
			}
		}

		counters_completed = true;
		star_screen_skip_button.gameObject.SetActive(false);

		TELROZOAudioLoader.Instance.StopPlaying((int)eTELROZOAudioChannels.Loops);
		SetState(eProgressState.ShowMovesLeft);
	}

	void UpdateGoldLootTally(bool gold_bonus_version = true)
	{
		coins_left--;
		// The last coin shows the exact total and takes up any rounding. Example: a reward of 3010
		// gives 60 per coin, 49 coins reach 2940, and the 50th shows 3010.
		if (coins_left == 0) 
		{
			if(gold_bonus_version)
				loot_gold_text.text = string.Format ("x {0}", gold_bonus * 2);	// double the initial tally for the video version
			else
				loot_gold_text.text = string.Format ("x {0}", gold_bonus);		// show the real value for the normal version
			
			TELROZOAudioLoader.Instance.StopPlaying((int)eTELROZOAudioChannels.Sounds);
		} 
		else 
		{
			current_tally += bonus_per_coin;
			loot_gold_text.text = string.Format ("x {0}", current_tally);
		}
	}

	IEnumerator CoinShower(bool coin_doubler = false)
	{
		BackButtonScanner.current_focus = Focus;
		
		// The coins are credited when the shower starts, so the doubled shower adds gold_bonus to
		// the inventory a second time.
		Inventory.Coins += gold_bonus;
		bonus_per_coin = gold_bonus / shower_count;
		// The doubled shower starts its tally at gold_bonus, so the label climbs towards twice the
		// reward.
		current_tally = (coin_doubler ? gold_bonus : 0);
		coins_left = shower_count;

		// Give time for the text to update so it doesn't look
		// weird
		yield return new WaitForSeconds (0.25f);

		// Wait until the video ad has been closed
		while(!video_ad_closed){
			// Blocks the doubled shower until OnAdClosed runs; the first shower passes at once
			// because of the flags set in Start.
			yield return new WaitForEndOfFrame();
		}

		if (true == video_ad_success) 
		{
			TELROZOAudioLoader.Instance.Play(coin_rain_audio, (int)eTELROZOAudioChannels.Sounds);

			int index = 0;

			do
			{
				// Spawns coins in batches of 3 to 6, since the integer Range excludes its upper
				// bound.
				int range = UnityEngine.Random.Range (3, 7);
				for (int x = 0; x < range; ++x) 
				{
					GameObject obj = new GameObject ("GoldenShowerMist"+ index);
					obj.transform.SetParent (loot_gold_obj.transform);
					obj.transform.localPosition = new Vector3 (UnityEngine.Random.Range (-80f, 525f), 820f);

					RectTransform rect = obj.AddComponent<RectTransform> ();
					rect.sizeDelta = new Vector2 (60f, 60f);

					Image img = obj.AddComponent<Image> ();
					img.rectTransform.sizeDelta = new Vector2 (60f, 60f);
					img.sprite = coin_shower_icon;

					obj.transform.Translate (0f, UnityEngine.Random.Range (1f, 15.0f), 0f);
					StartCoroutine (AnimateCoinToTarget (obj.transform, loot_gold_obj.transform.position, golden_shower_drop_speed, coin_doubler));

					// Stops at exactly shower_count coins, even in the middle of a batch.
					if (++index >= shower_count)
						break;
				}
				yield return new WaitForSeconds (UnityEngine.Random.Range (0f, 0.1f));
			} while(index < shower_count);
		} 
		// Clears both flags, so any later shower has to wait for a new ad result.
		video_ad_closed = video_ad_success = false;
	}

	IEnumerator AnimateCoinToTarget(Transform source, Vector3 destination, float time, bool gold_bonus = true)
	{
		Vector3 velocity = Vector3.zero;

		// A coin counts as landed within 10 units of the target, then updates the tally and is
		// destroyed.
		while(Vector3.Distance(source.position, destination) > 10f)
		{
			source.position = Vector3.SmoothDamp(source.position, destination, ref velocity, time);
			yield return 0;
		}
		
		UpdateGoldLootTally(gold_bonus);

		Destroy(source.gameObject);
	}

	public void WatchVideo()
	{
		if(TELROZOSuperSonic.videos_available)
		{
			OnAdResponseSetup();

			// Cleared here so that the CoinShower(true) started by OnAdDisplayed waits until the
			// ad closes.
			video_ad_success = video_ad_closed = false;
			// Clearing the focus keeps the back button inactive while the ad plays; OnAdClosed and
			// OnAdDidntPlay restore it.
			BackButtonScanner.current_focus = eBackButtonFocus.NONE;
			TELROZOSuperSonic.ShowRewardsVideo("DefaultRewardedVideo");
		}
		else
		{
			TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].VideoDidntPlay, 0f, true);

		}
		// The counter is incremented and the button hidden whether or not a video was shown.
		Inventory.Doubler++;
		video_rewards_object.SetActive(false);

		TELROZOGoogleAnalithics.CreateGameEvent(eGALabels.Double_Coins, 1);
	}

	public void OnAdResponseSetup()
	{
		TELROZOEvents.Instance.onAdDisplayed += OnAdDisplayed;
		TELROZOEvents.Instance.onAdDidntPlay += OnAdDidntPlay;
		TELROZOEvents.Instance.onAdClosed += OnAdClosed;
	}

	public void OnAdDisplayed()
	{
		// Only the displayed and didn't-play handlers are removed here; onAdClosed stays
		// subscribed until OnAdClosed removes itself.
		OnAdCleanup();
		video_ad_success = true;
		
		Debug.LogWarning("video ad was successful");
		StartCoroutine(CoinShower(true));
	}

	public void OnAdClosed()
	{
		Debug.LogWarning("video ad closed");
		video_ad_closed = true;

		TELROZOEvents.Instance.onAdClosed -= OnAdClosed;
		BackButtonScanner.current_focus = Focus;
	}

	public void OnAdDidntPlay()
	{
		BackButtonScanner.current_focus = Focus;
		OnAdCleanup();
		video_ad_success = false;

		Debug.LogError("Add is set to available but didn't play. Most likely the user turned off his internet");
	}

	public void OnAdCleanup()
	{
		TELROZOEvents.Instance.onAdDisplayed -= OnAdDisplayed;
		TELROZOEvents.Instance.onAdDidntPlay -= OnAdDidntPlay;
	}

	public void OnCloseGameOverScreenClick()
	{
		BackButtonScanner.current_focus = eBackButtonFocus.NONE;
		TELROZOAudioLoader.Instance.StopPlaying((int)eTELROZOAudioChannels.Sounds);
		SetState(eProgressState.Close);
		TELROZOLevel.isGameOver = true;
		// Sets isGameOver first, so ShowLevelUp's fallback and CloseWindow both take the
		// fade-and-load path.
		SlidingWindowClosed();
	}

	public void SlidingWindowClosed()
	{
		ShowLevelUp();
	}

	void CloseWindow()
	{
		UnregisterBackButton();
		
		if(!TELROZOLevel.isGameOver)
		{
			game_over_screen_animator.SetBool("Open", false);
			TELROZOModalBackground.DisableModal();
		}
		else
		{
			StartCoroutine(FadeAudioThenLoadLevel());
		}
	}

	IEnumerator FadeAudioThenLoadLevel()
	{
		// The fade runs off the current ambient volume; if that volume is already 0, the loop is
		// skipped and the screen goes straight to black.
		float volume = TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient);
		Color col = new Color(0f, 0f, 0f, 0f);
		FadeToBlack.gameObject.SetActive(true);
		FadeToBlack.color = col;

		while(volume > 0)
		{
			yield return 1;

			// Example: from volume 1 at the default speed of 0.6, the fade takes about 1.7
			// seconds.
			volume -= Time.deltaTime * audio_fade_speed;
			if(volume < 0f)
				volume = 0f;

			TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Ambient, volume);
			// The overlay's opacity is the inverse of the volume, so sound and picture fade out
			// together.
			col.a = 1f - volume;
			FadeToBlack.color = col;

		}

		col.a = 1f;
		FadeToBlack.color = col;

		TELROZOModalBackground.DisableModal();
		TELROZOModalBackground.popups_active = 0;
		BackButtonScanner.current_focus = eBackButtonFocus.NONE;

		// The level whose ID is second from the end of the level data loads the post-last scene
		// with its text hidden; every other level returns to the load scene.
		if(TELROZOLevel.CurrentLevelInfo.ID == DB.LEVEL_DATA.Length - 2)
		{
			TELROZOLevelLoader.show_text = false;
			SceneManager.LoadScene(eTELROZOLevelNames._6_PostLast.ToString());
		}
		else
		{
			SceneManager.LoadScene(eTELROZOLevelNames._2_LoadScene.ToString());
		}
	}

	#region BACK_BUTTON_STUFF
	public void RegisterBackButton()
	{
		TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
	}

	public void UnregisterBackButton()
	{
		if(null != TELROZOEvents.Instance)
		{
			TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
		}
	}

	public void BackButtonResponse()
	{
		// Responds only while this screen holds the back-button focus.
		if(BackButtonScanner.current_focus == Focus)
		{
			// A visible skip button means counting is still running, so the back button skips to
			// the final totals instead of closing.
			if (star_screen_skip_button.gameObject.activeSelf) 
			{
				SkipTheEntireThing ();
				return;
			}
			OnCloseGameOverScreenClick();
		}
	}

	#endregion


}
