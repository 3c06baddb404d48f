/*
 * Tests the weapon sell window on the world map. Spawn gives the player a number of swords, equips
 * one, selects page 1 and spawns the window for the sword.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EquipSellTests
{
	static HEquipSell Spawn(int swords)
	{
		EngineHost.Reset();
		Inventory.LoadInventory();
		Inventory.Weapons.Seti("SWORD", swords);
		Inventory.SelectedWeapon = "SWORD";
		SceneManager.LoadScene("_1_WorldMap");
		EngineHost.Frame();
		HEquipment.Instance.pagination.OnPageSelected(1);
		HEquipSell sell = HEquipSell.SpawnInstance(DB.WEAPONS["SWORD"], Resources.Load<Sprite>("Sprites/Sword"));
		EngineHost.Frame();
		return sell;
	}

	[Fact]
	public void SellingPaysRemovesOneAndEquipsFistsAfterTheLast()
	{
		HEquipSell sell = Spawn(2);
		Assert.Equal("Sword", sell.Weapon_name_text.text);
		Assert.Equal("Sword", sell.weapon_icon.sprite.name);
		Assert.Equal("500", sell.cost_text.text);
		sell.SellWeapon();
		Assert.Equal(500, Inventory.Coins);
		// The count is saved as cml text under "Weapons", down from 2 to 1.
		Assert.Equal(1, MBS.cmlData.FromText(PlayerPrefs.GetString("Weapons")).Int("SWORD"));
		Assert.Contains("Achievements: unlock sell_a_weapon", EngineHost.Log);
		Assert.Equal(1, HEquipment.Instance.pagination.CurrentPage);
		// One sword remains, so it stays equipped.
		Assert.Equal("SWORD", HEquipment.equipped_weapon.ID);
		Assert.True(EngineHost.RunUntil(() => !sell));

		sell = HEquipSell.SpawnInstance(DB.WEAPONS["SWORD"], null);
		// Selling the last sword equips FISTS everywhere; a null sprite is accepted.
		sell.SellWeapon();
		Assert.Equal(0, Inventory.Weapons.Int("SWORD"));
		Assert.Same(DB.WEAPONS.FISTS, HEquipment.equipped_weapon);
		Assert.Equal("FISTS", Inventory.SelectedWeapon);
		Assert.Same(DB.WEAPONS.FISTS, HEquipment.Instance.selected_weapon);
	}

	[Fact]
	public void CloseButtonAndBackKeyCloseWithoutSelling()
	{
		HEquipSell sell = Spawn(1);
		sell.CloseWindow();
		Assert.True(EngineHost.RunUntil(() => !sell));

		sell = HEquipSell.SpawnInstance(DB.WEAPONS["SWORD"], null);
		EngineHost.Frame();
		// The back key also closes the window, and no sale happens, so the coins and the count
		// stay as they were.
		EngineHost.PressBack();
		Assert.True(EngineHost.RunUntil(() => !sell));
		Assert.Equal(0, Inventory.Coins);
		Assert.Equal(1, Inventory.Weapons.Int("SWORD"));
	}
}
