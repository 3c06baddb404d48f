/*
 * Builds a text list of the powerups. Buy spends coins, adds one to stock, saves and redraws the
 * list; Close hides the shop and raises the store-closed event.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The powerup shop: lists DB.POWERUPS with price and stock, sells them for coins.
/// </summary>
public class HPowerup : MonoBehaviour
{
	public static bool shop_open;
	public static int? opened_by_slot;

	public TextMeshProUGUI list_text;

	public void Init()
	{
		string list = string.Empty;
		foreach (DBTypes.POWERUPS p in DB.POWERUPS)
			list += p.Name + " " + p.Price + " (" + Inventory.GetPowerupStock(p.ID) + ")\n";
		list_text.text = list.TrimEnd('\n');
	}

	public void Buy(int index)
	{
		DBTypes.POWERUPS powerup = DB.POWERUPS[index];
		// With too few coins the purchase silently does nothing; an index outside the table
		// throws.
		if (Inventory.Coins < powerup.Price)
			return;

		Inventory.Coins -= powerup.Price;
		Inventory.AddPowerup(powerup.ID, 1);
		Inventory.SaveInventory();
		Init();
	}

	public void Close()
	{
		shop_open = false;
		gameObject.SetActive(false);
		TELROZOEvents.OnStoreClosed();
	}
}
