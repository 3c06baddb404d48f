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

	/// <summary>
	/// One more of the powerup, which also takes the first free slot unless a slot holds it.
	/// </summary>
	public void Buy(int index)
	{
		DBTypes.POWERUPS powerup = DB.POWERUPS[index];
		if (Inventory.Coins < powerup.Price)
			return;

		Inventory.Coins -= powerup.Price;
		Inventory.Stock.Seti(powerup.ID, Inventory.GetPowerupStock(powerup.ID) + 1);
		bool held = false;
		int free = -1;
		for (int i = 0; i < 4; i++)
		{
			string id = Inventory.GetPowerup(i);
			if (id == powerup.ID)
				held = true;
			else if (id == string.Empty && free < 0)
				free = i;
		}
		if (!held && free >= 0)
			Inventory.Powerups.Set(free.ToString(), powerup.ID);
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
