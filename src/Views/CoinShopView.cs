using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The coin shop: a sliding panel with the title, the close button, one buy button per DB.IAP pack,
/// the store spinner and the coin counter that the coin shower flies to.
/// </summary>
public static class CoinShopView
{
	public static GameObject Build()
	{
		GKSIAP shop = Views.Child<GKSIAP>(null, "CoinShop");
		shop.Focus = eBackButtonFocus.Shop;
		shop.slider = Views.Child<UIPanelSlide>(shop.transform, "Panel");
		Transform panel = shop.slider.transform;
		shop.header = Views.Child<TextMeshProUGUI>(panel, "Header");
		shop.close_button = Views.Child<Button>(panel, "CloseButton");
		shop.close_button.gameObject.AddComponent<TELROZOSheetAudio>();

		shop.coins = new GKSIAPDATA[DB.IAP.Length];
		for (int i = 0; i < shop.coins.Length; i++)
		{
			Transform pack = Views.Child<Button>(panel, "Pack" + i).transform;
			GKSIAPDATA data = shop.coins[i] = new GKSIAPDATA();
			data.label_text = Views.Child<TextMeshProUGUI>(pack, "Label");
			data.reward_text = Views.Child<TextMeshProUGUI>(pack, "Reward");
			data.price = Views.Child<TextMeshProUGUI>(pack, "Price");
			data.price_locked = Views.Child<TextMeshProUGUI>(pack, "PriceLocked");
			data.disabled_button = Views.Child<Image>(pack, "Disabled").gameObject;
			data.ribbon = Views.Child<Image>(pack, "Ribbon").gameObject;
			data.disabled_button.SetActive(false);
			data.ribbon.SetActive(false);
		}

		shop.spinner = Views.Child<Image>(panel, "Spinner").gameObject;
		shop.spinner.SetActive(false);
		shop.coinObject = Views.Child<Image>(shop.transform, "Coins").gameObject;
		shop.shower_target = Views.Child<RectTransform>(shop.coinObject.transform, "ShowerTarget");
		shop.coinObject.transform.position = new Vector3(-312f, 524f, 0f);
		return shop.gameObject;
	}
}
