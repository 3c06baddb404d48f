/*
 * Tests the coin shop prefab in the game scene, with purchases faked through AN_Billing's test
 * hooks. xUnit builds a new instance for every test, so the constructor resets the host, billing
 * and statics each time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SA.Android.Vending.Billing;
using Xunit;

public class CoinShopTests
{
	public CoinShopTests()
	{
		EngineHost.Reset();
		AN_Billing.ResetForTest();
		GKSIAP.startup_function_still_loaded = false;
		TELROZOLevelGameOver.revive_screen_open = false;
		BackButtonScanner.current_focus = eBackButtonFocus.Game;
		TELROZOLevel.selected_map = 0;
		SceneManager.LoadScene("_3_GameScene");
	}

	static GKSIAP Open()
	{
		GKSIAP shop = Object.Instantiate(Resources.Load<GKSIAP>("Prefabs/CoinShop"));
		EngineHost.Frame();
		return shop;
	}

	static string ShamusSays()
	{
		return Object.FindObjectOfType<TELROZOShamusDialogue>().dialogue_text.text;
	}

	static string Line(int turn)
	{
		return string.Join("\n", DB.DialogueLines(turn));
	}

	[Fact]
	public void OpeningShowsTitlePacksAndStorePrices()
	{
		// Only the medium pack is registered, so pack 1 shows its price and pack 0 shows an empty
		// price.
		AN_Billing.AddProductForTest(new AN_Product("coins_medium", AN_ProductType.CONSUMABLE) { Price = "$4.99" });
		GKSIAP shop = Open();
		Assert.Equal("Coin Shop", shop.header.text);
		for (int i = 0; i < DB.IAP.Length; i++)
		{
			Assert.Equal(DB.IAP[i].Name, shop.coins[i].label_text.text);
			Assert.Equal(string.Format("{0:N0}", DB.IAP[i].reward), shop.coins[i].reward_text.text);
		}
		Assert.Equal("$4.99", shop.coins[1].price.text);
		Assert.Equal("", shop.coins[0].price.text);
	}

	[Fact]
	public void UnpaidPurchaseSaysStoreErrorAndGivesButtonsBack()
	{
		GKSIAP shop = Open();
		// No success was queued, so this purchase fails.
		shop.OnPurchaseClicked(0);
		Assert.Equal(Line(DB.SHAMUSDATA[0].ContactingAppStore), ShamusSays());
		Assert.True(shop.spinner.activeSelf);
		Assert.False(shop.close_button.interactable);
		Assert.True(EngineHost.RunUntil(() => !shop.spinner.activeSelf));
		// The spinner turned while it waited; the close button and the packs come back only after
		// 30 more frames.
		Assert.True(shop.spinner.transform.localEulerAngles.z > 0f);
		Assert.Equal(Line(DB.SHAMUSDATA[0].AppStoreError), ShamusSays());
		EngineHost.RunFrames(30);
		Assert.True(shop.close_button.interactable);
		Assert.All(shop.coins, c => Assert.False(c.disabled_button.activeSelf));
		Assert.Equal(0, Inventory.Coins);
	}

	[Fact]
	public void PaidPurchaseIsConsumedAddsCoinsShowersAndCloses()
	{
		GKSIAP shop = Open();
		List<int> shown = new List<int>();
		TELROZOEvents.Instance.onFakeGoldUpdate += shown.Add;
		// An unknown product id adds no coins.
		TELROZOEvents.OnItemPurchaseSuccess("no_such_pack");
		Assert.Equal(0, Inventory.Coins);

		AN_Billing.SucceedNextPurchaseForTest();
		shop.OnPurchaseClicked(2);
		Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<UICoinShower>() != null));
		// A consumed purchase leaves no entry in Inventory.Purchases.
		Assert.Empty(AN_Billing.Inventory.Purchases);
		Assert.Equal(DB.IAP[2].reward, PlayerPrefs.GetInt("Coins"));
		Assert.True(EngineHost.RunUntil(() => !shop));
		// The shower sends 11 gold updates, and the last one equals the pack's reward.
		Assert.Equal(11, shown.Count);
		Assert.Equal(DB.IAP[2].reward, shown[10]);
		Assert.Null(Object.FindObjectOfType<UICoinShower>());
	}

	[Fact]
	public void AwardCoinsOnStartupAddsThePacksCoins()
	{
		GKSIAP.AwardCoinsOnStartup("coins_small");
		Assert.Equal(DB.IAP[0].reward, Inventory.Coins);
	}

	[Fact]
	public void CloseButtonAndBackKeyCloseTheShop()
	{
		GKSIAP shop = Open();
		Assert.Equal(eBackButtonFocus.Shop, BackButtonScanner.current_focus);
		shop.OnCloseClicked();
		Assert.True(EngineHost.RunUntil(() => !shop));
		Assert.Equal(eBackButtonFocus.Game, BackButtonScanner.current_focus);

		shop = Open();
		EngineHost.PressBack();
		// Within two frames of opening, the back key does not close the shop yet.
		EngineHost.RunFrames(2);
		Assert.True(shop);
		EngineHost.RunFrames(20);
		EngineHost.PressBack();
		Assert.True(EngineHost.RunUntil(() => !shop));
		Assert.Equal(eBackButtonFocus.Game, BackButtonScanner.current_focus);
	}
}
