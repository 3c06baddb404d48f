/*
 * Tests the powerup slots, the powerup shop and the nuke in the game scene. Play sets the coins,
 * puts the given powerups in slots 0, 1 and so on with stock 2, 1 and so on, saves the inventory
 * and loads level 0. Saved parses a saved PlayerPrefs key, and Idle waits until both the game and
 * the board are idle.
 */
using GAME;
using BOARD;
using MBS;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PowerupTests
{
	static GPBottomScroll[] Play(int coins, params string[] slots)
	{
		EngineHost.Reset();
		TELROZOLevel.selected_map = 0;
		HPowerup.shop_open = false;
		HPowerup.opened_by_slot = null;
		Inventory.Coins = coins;
		for (int i = 0; i < slots.Length; i++)
		{
			Inventory.Powerups.Set(i.ToString(), slots[i]);
			Inventory.Stock.Seti(slots[i], 2 - i);
		}
		Inventory.SaveInventory();
		SceneManager.LoadScene("_3_GameScene");
		EngineHost.Frame();
		return GPPowerupManager.scrolls;
	}

	static cmlData Saved(string key)
	{
		return cmlData.FromText(PlayerPrefs.GetString(key));
	}

	static void Idle()
	{
		EngineHost.Frame();
		Assert.True(EngineHost.RunUntil(() => GKSGAMESTATEBASE.Instance.IsIdle && GKSBOARDSTATE.Instance.CheckIfIsState(BoardState.ACCEPT_INPUT)));
	}

	[Fact]
	public void SlotsShowStockAndUsingOneDropsIt()
	{
		GPBottomScroll[] slots = Play(0, "NUKE");
		Assert.Equal("NUKE", slots[0].powerup.ID);
		Assert.Equal("2", slots[0].counter_text_.text);
		Assert.Null(slots[1].powerup);
		// Before the board is idle, using a powerup changes nothing; the same holds during a held
		// chain.
		slots[0].UsePowerup();
		Assert.Equal(2, slots[0].stock);

		Idle();
		EngineHost.Press(GKSBOARDSTATE.Instance.GetTileAt(0, 6).gameObject);
		EngineHost.Frame();
		Assert.Equal(1, GKSBOARDSTATE.CurrentChainLength);
		slots[0].UsePowerup();
		Assert.Equal(2, slots[0].stock);
		EngineHost.Release();
		Idle();

		// Once idle, a use spends and saves one, and spawns the nuke; a second use while it is in
		// play is ignored.
		slots[0].UsePowerup();
		Assert.Equal(1, Saved("Stock").Int("NUKE"));
		Assert.NotNull(Object.FindObjectOfType<NukeBehavior>());
		slots[0].UsePowerup();
		Assert.Equal(1, slots[0].stock);

		Object.FindObjectOfType<NukeBehavior>().DoWhiteFlash();
		Assert.True(EngineHost.RunUntil(() => !TELROZOSpecialEffects.powerup_in_play));
		Idle();
		// Using the last one empties the slot and its saved entry; any further use does nothing.
		slots[0].UsePowerup();
		Assert.Null(slots[0].powerup);
		Assert.Equal("0", slots[0].counter_text_.text);
		Assert.Equal(string.Empty, Saved("Powerups").String("0"));
		slots[0].UsePowerup();
		Assert.Equal(0, slots[0].stock);
	}

	[Fact]
	public void ShopOpensOnlyWhenAllowedAndRefreshesTheSlots()
	{
		GPBottomScroll[] slots = Play(1000, "NUKE");
		GPPowerupManager manager = Object.FindObjectOfType<GPPowerupManager>();
		HPowerup shop = GKSGAMESTATEBASE.Instance.shop;
		// The shop refuses to open before idle, with slot 0 empty, with a powerup in play, or once
		// all wave enemies are killed.
		manager.OpenShop(1);
		Idle();
		Inventory.Powerups.Remove("0");
		manager.OpenShop(1);
		Inventory.Powerups.Set("0", "NUKE");
		TELROZOSpecialEffects.powerup_in_play = true;
		manager.OpenShop(1);
		TELROZOSpecialEffects.powerup_in_play = false;
		TELROZOLevel.all_wave_enemies_killed = true;
		manager.OpenShop(1);
		TELROZOLevel.all_wave_enemies_killed = false;
		Assert.False(HPowerup.shop_open);

		manager.OpenShop(1);
		Assert.True(shop.gameObject.activeSelf);
		Assert.Equal("Nuke 500 (2)", shop.list_text.text);
		// At 500 each, 1000 coins buy only two of the three: the stock goes from 2 to 4 and the
		// coins to 0.
		shop.Buy(0);
		shop.Buy(0);
		shop.Buy(0);
		Assert.Equal(0, Inventory.Coins);
		Assert.Equal(4, Saved("Stock").Int("NUKE"));
		Assert.Equal(string.Empty, Saved("Powerups").String("1"));

		shop.Close();
		Assert.False(HPowerup.shop_open);
		Assert.False(shop.gameObject.activeSelf);
		Assert.Null(slots[1].powerup);
		Assert.Equal(2, slots[0].stock);
		// The slot picks up the new stock only a few frames after closing.
		EngineHost.RunFrames(5);
		Assert.Equal(4, slots[0].stock);
	}

	[Fact]
	public void NukeFallsOnItsTargetFlashesExplodesAndIsGone()
	{
		GPBottomScroll[] slots = Play(0, "NUKE");
		Idle();
		Transform enemy = TELROZOLevel.currentlyTargetedEnemy.transform;
		slots[0].UsePowerup();
		NukeBehavior nuke = Object.FindObjectOfType<NukeBehavior>();
		EngineHost.Frame();
		// The nuke starts at the target's x, at height 800.
		Assert.Equal(new Vector3(enemy.position.x, 800f, 0f), nuke.nuke_image.position);

		AudioSource hits = TELROZOAudioManager.Instance.channels[(int)eTELROZOAudioChannels.Hits];
		nuke.PlayFallingAudioClip();
		Assert.True(hits.isPlaying);
		nuke.DoWhiteFlash();
		EngineHost.Frame();
		Assert.False(hits.isPlaying);
		nuke.PlayExplodingAudioClip();
		Assert.True(hits.isPlaying);
		Assert.Equal(enemy.position, Object.FindObjectOfType<TELROZOSpecialEffects>().nuke_explosion.position);

		bool exploded = false;
		TELROZOEvents.Instance.onNukeExploded += () => exploded = true;
		// The explosion event fires 70 to 80 frames after the explosion starts, and by then the
		// nuke is gone.
		EngineHost.RunFrames(70);
		Assert.False(exploded);
		EngineHost.RunFrames(10);
		Assert.True(exploded);
		Assert.False(nuke);
		Assert.False(TELROZOSpecialEffects.powerup_in_play);

		TELROZOLevel.currentlyTargetedEnemy = null;
		// With no target, the nuke falls at the hero's x.
		slots[0].UsePowerup();
		EngineHost.Frame();
		Assert.Equal(TELROZOCharacterHero.Instance.transform.position.x, Object.FindObjectOfType<NukeBehavior>().nuke_image.position.x);

		// With true the damage is 700; with false it rises with unlocked stages: 39 gives 1500, 40
		// gives 10000 and 80 gives 20000.
		Assert.Equal(700, NukeBehavior.CalculateNukeDamage(true));
		foreach ((int stages, int damage) in new[] { (39, 1500), (40, 10000), (80, 20000) })
		{
			Inventory.StagesUnlocked = stages;
			Assert.Equal(damage, NukeBehavior.CalculateNukeDamage(false));
		}
	}
}
