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
		GKSIAP shop = Child<GKSIAP>(null, "CoinShop");
		shop.Focus = eBackButtonFocus.Shop;
		shop.slider = Child<UIPanelSlide>(shop.transform, "Panel");
		Transform panel = shop.slider.transform;
		shop.header = Child<TextMeshProUGUI>(panel, "Header");
		shop.close_button = Child<Button>(panel, "CloseButton");
		shop.close_button.gameObject.AddComponent<TELROZOSheetAudio>();

		shop.coins = new GKSIAPDATA[DB.IAP.Length];
		for (int i = 0; i < shop.coins.Length; i++)
		{
			Transform pack = Child<Button>(panel, "Pack" + i).transform;
			GKSIAPDATA data = shop.coins[i] = new GKSIAPDATA();
			data.label_text = Child<TextMeshProUGUI>(pack, "Label");
			data.reward_text = Child<TextMeshProUGUI>(pack, "Reward");
			data.price = Child<TextMeshProUGUI>(pack, "Price");
			data.price_locked = Child<TextMeshProUGUI>(pack, "PriceLocked");
			data.disabled_button = Child<Image>(pack, "Disabled").gameObject;
			data.ribbon = Child<Image>(pack, "Ribbon").gameObject;
			data.disabled_button.SetActive(false);
			data.ribbon.SetActive(false);
		}

		shop.spinner = Child<Image>(panel, "Spinner").gameObject;
		shop.spinner.SetActive(false);
		shop.coinObject = Child<Image>(shop.transform, "Coins").gameObject;
		shop.shower_target = Child<RectTransform>(shop.coinObject.transform, "ShowerTarget");
		shop.coinObject.transform.position = new Vector3(-312f, 524f, 0f);
		return shop.gameObject;
	}

	static T Child<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}
}
