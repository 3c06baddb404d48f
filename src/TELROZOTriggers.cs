/*
 * Fires scripted level events in order from the trigger rows of the level data selected by ID.
 * Each OnCheckTriggers call skips incomplete rows, tests only the current row's condition against
 * the kill counters and, if met, runs its action and moves on. Actions switch the tileset, start a
 * dialogue, or enter the gift state and show a reward popup that hands control back when closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GAME;
using MBS;

public class TELROZOTriggers : IDisposable
{
	private int triggerIndex = 0;
	/////////////////////////////////////////////////////////////////////////////
	// HASH MAPS
	/////////////////////////////////////////////////////////////////////////////
	private static Dictionary<string, int> hf;
	private static Dictionary<string, int> hg;
	
	//======================================================================
	//======================================================================
	
	public TELROZOTriggers(int id)
	{
		ID = id;
	}

	/// <summary>
	/// Index into DB.LEVEL_DATA, read again on every access through data.
	/// </summary>
	public int ID { get; private set; }

	protected DBTypes.LEVEL_DATA data
	{
		get { return DB.LEVEL_DATA[ID]; }
	}

	//----------------------------------
	public int TriggerV(int index)
	{
		return data.TriggerValue[index];
	}

	//----------------------------------
	public string TriggerN(int index)
	{
		return data.Trigger[index];
	}

	//----------------------------------
	public string ActionN(int index)
	{
		return data.Action[index];
	}

	//----------------------------------
	public string ActionV(int index)
	{
		return data.ActionValue[index];
	}

	//----------------------------------
	public void OnCheckTriggers()
	{
		// Skips any row whose trigger, action or action value is empty, or whose trigger value is
		// 0.
		while (triggerIndex < data.Trigger.Length && 
			(string.IsNullOrEmpty(TriggerN(triggerIndex)) || 
			string.IsNullOrEmpty(ActionN(triggerIndex)) ||
			string.IsNullOrEmpty(ActionV(triggerIndex)) ||
			TriggerV(triggerIndex) == 0))
			triggerIndex++;
		
		// Once every row is used or skipped, later calls return at once.
		if(triggerIndex>=data.Trigger.Length) return;
		
		// At most one row fires per call, and the index only advances when it fires. A row with an
		// unmet condition or an unknown trigger name stays current. Example: with KILLCOUNT 5 and
		// 4 kills nothing happens, and at 5 kills it fires and row 1 becomes current.
		switch (TriggerN(triggerIndex))
		{
			case "KILLCOUNT":
				if (TELROZOLevel.KillCount >= TriggerV(triggerIndex))
					doTriggerAction(triggerIndex++, "KILLCOUNT");
				break;
				
			case "ALLKILLS":
				if (TELROZOLevel.TotalKills >= TriggerV(triggerIndex))
					doTriggerAction(triggerIndex++, "KILLCOUNT");
				break;
		}
	}
	
	private void doTriggerAction(int trigger_index, string source)
	{
		string action_value = ActionV(trigger_index);
		switch (ActionN(trigger_index))
		{
			case "SWITCH_TILESET":
				// Every tileset is checked, so the last one with a matching ID is used.
				foreach (DBTypes.TILESETS tileset in DB.TILESETS)
					if (tileset.ID == action_value)
						TELROZOLevel.currentTileset = tileset;
				break;
			case "DIALOGUE":
				// Int32.Parse throws if the action value is not a whole number.
				TELROZODialogueBubble.StartAtTurn = Int32.Parse(ActionV(trigger_index)); 
				GKSGAMESTATEBASE.Instance.SetState(GameState.DIALOGUE);
				break;
				
			case "WEAPON":
			case "SPELL":
			case "GETCOINS":
			case "STAT":
			case "STATHP":
			case "STATATT":
			case "STATDEF":
				// Every reward action enters the same state and builds a gift with reward and qty
				// keys.
				GKSGAMESTATEBASE.Instance.SetState(GameState.WIN_FUNNY);
				cmlData gift = new cmlData(0);

				switch (ActionN(trigger_index))
				{
					case "WEAPON": 
					case "SPELL": 
						// Weapons and spells use the action value as the reward id with quantity
						// 1. The stat and coin cases below use it as the quantity instead.
						gift.Set("reward", action_value);
						gift.Seti("qty", 1);

						break;
					case "STAT": 
						gift.Set("reward", "stat");
						gift.Set("qty", action_value);
						break;
					case "STATHP": 
						gift.Set("reward", "hp");
						gift.Set("qty", action_value);
						break;
					case "STATATT": 
						gift.Set("reward", "att");
						gift.Set("qty", action_value);
						break;
					case "STATDEF": 
						gift.Set("reward", "def");
						gift.Set("qty", action_value);
						break;
					case "GETCOINS":
						gift.Set("reward", "coins");
						gift.Set("qty", action_value);
						break;
				}

				var receiveGift = PopupMysteryGiftReceive.SpawnInstance(gift, false, false);

				// Requires a PreGamePopups object in the scene.
				receiveGift.transform.SetParent(GameObject.Find("PreGamePopups").transform);
				receiveGift.onClose += GKSGAMESTATEBASE.Instance.OnAfterShowingGift;
				break;
		}
	}

	//-------------------------------------
	// returns index of weapon with given id
	private int WeaponIDToInt(string id)
	{
		// Linear search returning the first matching index, or -1 if none matches.
		for (int i=0;i<DB.WEAPONS.Length;i++)
			if (DB.WEAPONS[i].ID == id)
				return i;
			
		return -1;
	}

	//-------------------------------------
	// returns index of powerup with given id
	private int PowerupIDToInt(string id)
	{
		for (int i=0;i<DB.POWERUPS.Length;i++)
			if (DB.POWERUPS[i].ID == id)
				return i;
		return -1;
	}
	//------------------------------------
	#region IDisposable implementation
	public virtual void Dispose()
	{
		// Finalization is suppressed after an explicit dispose, while the finalizer calls
		// Dispose(false).
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	
	//-----------------------------------
	public virtual void Dispose(bool disposing)
	{
		if (disposing)
			__ReleaseResources();
		else
		{
		}
		__ReleaseResources();
	}

	//------------------------------------
	~TELROZOTriggers() { Dispose(false); }

	//------------------------------------
	void __ReleaseResources()
	{
	}
	#endregion
}
