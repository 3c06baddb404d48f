/*
 * Runs a confirm popup for selling one weapon. SpawnInstance builds it from a prefab, records the
 * weapon and the current equipment page, and slides it in. SellWeapon sells the weapon, falls back
 * to fists if none of the equipped weapon remain, refreshes the equipment list on the saved page
 * and closes. Closing slides out, and the slide-out finish handler destroys the window.
 */
using UnityEngine;
using TMPro;

public class HEquipSell : MonoBehaviour, IBackButton
{
	private static HEquipSell _instance;
	private DBTypes.WEAPONS weapon;
	
	public Transform parent_obj;
	public TextMeshProUGUI Weapon_name_text, cost_text;
	public UnityEngine.UI.Image weapon_icon;
	public UIPanelSlide slider;
	private int page_to_show;

	public static HEquipSell SpawnInstance(DBTypes.WEAPONS w, Sprite icon)
	{
		_instance = Instantiate(Resources.Load<HEquipSell>("Prefabs/HEquipSellPrefab"));
		_instance.weapon = w;
		// Recorded now so the list can return to this page after selling.
		_instance.page_to_show = HEquipment.Instance.pagination.CurrentPage;
		_instance.weapon_icon.sprite = icon;
		_instance.Weapon_name_text.text = w.Name;
		_instance.cost_text.text = w.SellValue().ToString();

		_instance.slider.SlideIn();
		
		return _instance;
	}

	public void CloseWindow()
	{
		slider.SlideOut();
		TELROZOModalBackground.DisableModal();
	}

	public void SellWeapon()
	{
		weapon.Sell();
		
		TELROZOAchievements.SellAWeapon();
		
		// if sold selected weapon then select fists instead
		if (Inventory.Weapons.Int(HEquipment.equipped_weapon.ID) == 0)
		{
			HEquipment.Instance.__equipPowerup(DB.WEAPONS.FISTS);
			HEquipment.Instance.SelectWeapon(DB.WEAPONS[Inventory.SelectedWeapon]);
		}
		
		HEquipment.Instance.SelectCategory();
		HEquipment.Instance.pagination.OnPageSelected(page_to_show);
		
		CloseWindow();
	}

	private void DestroyWindow()
	{
		UnregisterBackButton();
		// Unhooks itself before destroying so the slider keeps no handler on the removed window.
		slider.onFinshSlideOut -= DestroyWindow;
		Destroy(gameObject);
	}

	private void Start ()
	{
		BackButtonScanner.current_focus = Focus;
		RegisterBackButton();
		slider.onFinshSlideOut += DestroyWindow;
	}

	public eBackButtonFocus Focus;
	public void RegisterBackButton()
	{
		TELROZOEvents.Instance.onBackEvent += this.BackButtonResponse;
	}
	
	public void UnregisterBackButton()
	{
		if (null != TELROZOEvents.Instance)
			TELROZOEvents.Instance.onBackEvent -= this.BackButtonResponse;
	}
	
	public void BackButtonResponse()
	{
		if (BackButtonScanner.current_focus == this.Focus)
		{
			// Unregistered first so further back presses during the slide-out do not close the
			// window again.
			UnregisterBackButton();
			CloseWindow();
		}
	}
}
