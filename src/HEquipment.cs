using System;
using UnityEngine;

/// <summary>
/// The page of the equipment list on show.
/// </summary>
[Serializable]
public class HEquipmentPagination
{
	public int CurrentPage;

	public void OnPageSelected(int page)
	{
		CurrentPage = page;
	}
}

/// <summary>
/// The equipment screen: its page, the weapon picked and the one equipped.
/// </summary>
public class HEquipment : MonoBehaviour
{
	public static HEquipment Instance;
	public static DBTypes.WEAPONS equipped_weapon;

	public HEquipmentPagination pagination = new HEquipmentPagination();
	public DBTypes.WEAPONS selected_weapon;

	void Awake()
	{
		Instance = this;
		equipped_weapon = DB.WEAPONS[Inventory.SelectedWeapon];
		SelectCategory();
	}

	public void __equipPowerup(DBTypes.WEAPONS w)
	{
		Inventory.SelectedWeapon = w.ID;
		equipped_weapon = w;
		Inventory.SaveInventory();
	}

	public void SelectWeapon(DBTypes.WEAPONS w)
	{
		selected_weapon = w;
	}

	/// <summary>
	/// A category opens at its first page.
	/// </summary>
	public void SelectCategory()
	{
		pagination.OnPageSelected(0);
	}
}
