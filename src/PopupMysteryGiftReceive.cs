using System;
using UnityEngine;
using TMPro;
using MBS;

/// <summary>
/// Shows a gift ("reward" and "qty"); closing it puts the gift in the inventory: coins, a weapon,
/// a powerup, or stat points ("stat", "hp", "att", "def").
/// </summary>
public class PopupMysteryGiftReceive : MonoBehaviour
{
	public TextMeshProUGUI reward_text;
	public Action onClose;

	cmlData gift;

	public static PopupMysteryGiftReceive SpawnInstance(cmlData gift, bool modal, bool block_top)
	{
		PopupMysteryGiftReceive instance = Instantiate(Resources.Load<PopupMysteryGiftReceive>("Prefabs/MysteryGift"));
		instance.gift = gift;
		instance.reward_text.text = gift.Int("qty") + " x " + gift.String("reward");
		return instance;
	}

	public void Close()
	{
		string reward = gift.String("reward");
		int qty = gift.Int("qty");
		switch (reward)
		{
			case "coins": Inventory.Coins += qty; break;
			case "stat": Inventory.StatPoints += qty; break;
			case "hp": Inventory.HP += qty; break;
			case "att": Inventory.Attack += qty; break;
			case "def": Inventory.Defense += qty; break;
			default:
				if (null != DB.WEAPONS[reward])
					Inventory.Weapons.Seti(reward, Inventory.Weapons.Int(reward) + qty);
				else
				{
					Inventory.AddPowerup(reward, qty);
					TELROZOEvents.OnStoreClosed();
				}
				break;
		}
		Inventory.SaveInventory();
		if (null != onClose)
			onClose();
		Destroy(gameObject);
	}
}
