/*
 * Runs the coin purchase popup. Start saves and takes over back-button focus, subscribes to the
 * purchase success and failure events, fills each offer slot from the DB.IAP row with the same
 * index and the matching store price, then slides the panel in and spawns the dialogue character.
 * A purchase click starts WaitForStoreResponse, which blocks the buttons, spins a spinner, calls
 * BuyItem and waits for a result or a timeout. On success the reward is added and saved, and a
 * coin shower counts the displayed gold up before the menu closes itself. Closing slides out,
 * removes the character, restores the saved focus and destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

using SA.Android.Vending.Billing;
using SA.Android.Utilities;


/// <summary>
/// One entry per offer slot. Slot i is filled from DB.IAP[i], and the same index is passed to
/// OnPurchaseClicked.
/// </summary>
[System.Serializable]
public class GKSIAPDATA
{
	public TextMeshProUGUI label_text, reward_text, price, price_locked;
	public GameObject disabled_button, ribbon;
}

public class GKSIAP : MonoBehaviour, IBackButton
{	
	/////////////////////////////////////////////////////////////////
	// Inspector Variables
	/////////////////////////////////////////////////////////////////
	[SerializeField] public GKSIAPDATA[] coins;
	public UIPanelSlide slider;
	public TextMeshProUGUI header;
	public GameObject spinner;
	public Transform shower_target;
	public Button close_button;
	public GameObject coinObject;
	public Vector3 coin_randomize = new Vector3(55f, 25f, 0f);
	public float spinner_speed = 5f;
	
	public string IAPOPEN = "IAPSCREENOPEN";
	
	/////////////////////////////////////////////////////////////////
	// Private Variables
	/////////////////////////////////////////////////////////////////
	public static bool startup_function_still_loaded = false;
	private Button[] _buttons;
	private TELROZOShamusDialogue shamus;
	private bool store_response_received;
	/// <summary>
	/// Number of coins in the shower, and the divisor that splits the reward into per-coin
	/// increments.
	/// </summary>
	private const int coin_count = 10;
	private float min_display_time;
	private int coin_value, total_coin_value, coins_countup;
	private eBackButtonFocus PreviousFocus;
	public eBackButtonFocus Focus;
	
	/////////////////////////////////////////////////////////////////
	// Properties
	/////////////////////////////////////////////////////////////////
	private Vector3 ShowerTarget
	{
		get
		{
			// Without an assigned target, the shower aims at a fixed position.
			return ( null == shower_target ) ? new Vector3(  -312f,  524f, 0f ) : shower_target.position;
		}
	}

	/////////////////////////////////////////////////////////////////
	// Menu Functions
	/////////////////////////////////////////////////////////////////
	private void Start()
	{
	Debug.Log("Started the IAP Menu up");
		startup_function_still_loaded = false;
		
		// BackButtonResponse ignores presses until 0.4 seconds after start, so the same press that
		// opened the menu cannot close it.
		min_display_time = Time.time + 0.4f;
		
		// Saved here and put back in DestroyThis once the menu has gone.
		PreviousFocus = BackButtonScanner.current_focus;
		BackButtonScanner.current_focus = Focus;
		TELROZOEvents.Instance.onItemPurchaseSuccess += OnItemPurchaseSuccess;
    	TELROZOEvents.Instance.onItemPurchaseFailed += OnItemPurchaseFailed;
			
		TELROZOAudioLoader.Instance.Play(IAPOPEN, 0);
		
		//*IPHONE X SAFE AREA*
		GameObject PreGamePopups = GameObject.Find("PreGamePopups");
		if(PreGamePopups != null)
		{
			transform.SetParent(PreGamePopups.transform);
		}
		
		
		_buttons = GetComponentsInChildren<Button>(true);
		
		// Set to 1 while the revive screen is open, otherwise 0. OnCloseClicked reads it to send
		// the modal background back to the first sibling.
		TELROZOModalBackground.popups_active = TELROZOLevelGameOver.revive_screen_open ? 1 : 0;
		//Fix Modal back
		if(TELROZOModalBackground.Instance){
			TELROZOModalBackground.Instance.transform.SetAsLastSibling();
			TELROZOModalBackground.EnableModal();
		}
		
		header.text = DB.COPY.iap_coins_title.copy;
		for (int i = 0; i < coins.Length; i++)
		{		
			// Scans every store product for each slot and copies the matching price into both
			// labels. This assumes coins has no more entries than DB.IAP.
			foreach (AN_Product product in AN_Billing.Inventory.Products)
			{
				AN_Logger.Log("product.ProductId: " + product.ProductId);

				Debug.Log("ANDROID gpt.SKU " + product.ProductId + " DB.IAP[i].googleid : " + DB.IAP[i].googleid + " gpt.LocalizedPrice: " + product.Price);
				if (product.ProductId == DB.IAP[i].googleid)
				{
					TextMeshProUGUI priceString = coins[i].price_locked;
					priceString.text = product.Price;
					coins[i].price.text = priceString.text;
				}
			}
			
			coins[i].ribbon.SetActive(true);
			coins[i].label_text.text = DB.IAP[i].Name;
			coins[i].reward_text.text = string.Format("{0:N0}", DB.IAP[i].reward);
			
		}
		//*IPHONE X SAFE AREA*
		if (UIUtilities.CheckIphoneX())
		{
			if (SceneManager.GetActiveScene().name != "_3_GameScene")
			{
				coinObject.transform.position += Vector3.up * 100;
			}
		}

		slider.SlideIn();
		RegisterBackButton();
		LoadShamus();
		TELROZOGoogleAnalithics.LogScreen("IAP");
	}

	private void OnDestroy()
	{
		TELROZOEvents.Instance.onItemPurchaseFailed -= OnItemPurchaseFailed;
		TELROZOEvents.Instance.onItemPurchaseSuccess -= OnItemPurchaseSuccess ;
	}

	public void OnCloseClicked()
	{
		DisableButtons();
		slider.SlideOut();
		if(TELROZOModalBackground.Instance){
			TELROZOModalBackground.DisableModal();
		}
		if (TELROZOModalBackground.popups_active > 0)
			TELROZOModalBackground.Instance.transform.SetAsFirstSibling();
		
		StartCoroutine(DestroyThis());
	}
	
	IEnumerator DestroyThis()
	{
		// The character says its closing line and scales out before it is destroyed. The null
		// checks let the close go on if it was never spawned.
		if (shamus != null)
		{
			shamus.Speak(-1);
			yield return StartCoroutine( TELROZOCharacterPool.ReturnAfterScale(shamus.shamus.transform) );
		}
		
		if ( shamus != null )
			Destroy(shamus.gameObject);
		
		// Waits for the slide-out before restoring focus and dropping the back-button handler.
		yield return new WaitForSeconds(.4f);
		BackButtonScanner.current_focus = PreviousFocus;
		UnregisterBackButton();
		if ( gameObject != null ) 
			Destroy(gameObject);
	}
	/////////////////////////////////////////////////////////////////
	// STATIC FUNCTIONS
	/////////////////////////////////////////////////////////////////
	
	/// <summary>
	/// To be used when popup whilst app is closed.
	/// </summary>
	/// <param name="identifier">Identifier.</param>
	public static void AwardCoinsOnStartup(string identifier)
	{
		// Credits a purchase that finished while the menu was not open. Unknown identifiers return
		// early and still leave the flag set.
		startup_function_still_loaded = true;
		var index = GetIAPIndex(identifier);
		if (index < 0) return;
		
		Inventory.Coins += DB.IAP[index].reward;
		Inventory.SaveInventory();
		PlayerPrefs.Save();
		TELROZONative.LogCatWarning("Product " + identifier + " successfully consumed on startup");
		// GA - success purchase
		TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.IAP_ID, DB.IAP[index].reward, "Success", identifier);
	}
	
	private void OnItemPurchaseSuccess(string identifier)
	{
		var index = GetIAPIndex(identifier);
		if (index < 0) return;
		
		// Example: a reward of 1234 gives coin_value 123. Counting up starts from the balance
		// before the purchase.
		total_coin_value = DB.IAP[index].reward;
		
		coin_value = total_coin_value / coin_count;
		coins_countup = Inventory.Coins;
		
		// The balance is credited and saved at once. The shower below only animates the displayed
		// value.
		Inventory.Coins += total_coin_value;
		Inventory.SaveInventory();
		PlayerPrefs.Save();
		TELROZOEvents.OnGoldUpdated(Inventory.Coins);
		store_response_received = true;
		DisableButtons();

		// GetSomeCoins runs as coins arrive and FinishShower runs at the end. The shower starts at
		// the child button index+1 from the list collected in Start.
		UICoinShower.SpawnInstance(
			_buttons[index+1].transform.position - new Vector3(400, 0, 0),
			ShowerTarget,
			coin_randomize,
			GetSomeCoins,
			FinishShower,
			coin_count
		);
	}
	
	private void OnItemPurchaseFailed(string identifier, int error)
	{
		EnableButtons();
		store_response_received = true;
		shamus.Speak(DB.SHAMUSDATA[0].AppStoreError);
		Invoke("EnableButtons", 0.5f);
		TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.IAP_ID, error, "Error", identifier);
	}
	
	IEnumerator WaitForStoreResponse(int index)
	{
		shamus.Speak(DB.SHAMUSDATA[0].ContactingAppStore);
		spinner.SetActive(true);
		store_response_received = false;
		// The store wait is measured from here, so it includes the fixed 1-second and 1.5-second
		// delays before BuyItem.
		float timeout = Time.time + DB.GAMEDATA[0].iTunesTimeout;
		DisableButtons();
		yield return new WaitForSeconds(1);
		TELROZOSheetAudio sa = close_button.GetComponent<TELROZOSheetAudio>();
		// The close button's sound is muted while waiting and turned back on after the loop.
		sa.can_play = false;
		float continue_time = Time.time + 1.5f;
		
		do
		{
			yield return new WaitForFixedUpdate();
			// Turns by fixedDeltaTime times spinner_speed degrees per fixed step. With speed 5 and
			// a 0.02-second step, that is 0.1 degrees.
			spinner.transform.Rotate(0, 0, Time.fixedDeltaTime * spinner_speed);
		}
		while ( Time.time < continue_time );
		
		TELROZONative.BuyItem(index);
		do
		{
			yield return new WaitForFixedUpdate();
			spinner.transform.Rotate(0, 0, Time.fixedDeltaTime * spinner_speed);
		}
		while ( !store_response_received && Time.time < timeout );
		
		sa.can_play = true;
		spinner.SetActive(false);
		store_response_received = false;
		// Only a timeout re-enables the buttons here, because after a real response the success or
		// failure handler decides.
		if ( Time.time >= timeout )
			EnableButtons();
		
	}
	
	private void GetSomeCoins()
	{
		// In the example, ten calls add 1230 to the displayed value.
		coins_countup += coin_value;
		TELROZOEvents.OnFakeGoldUpdate(coins_countup);
	}
	
	private void FinishShower()
	{
		// Snaps the display to the real balance, restoring any remainder left by integer division
		// (4 in the example), then closes after 1.5 seconds.
		TELROZOEvents.OnFakeGoldUpdate(Inventory.Coins);
		Invoke("OnCloseClicked", 1.5f);
	}
	/////////////////////////////////////////////////////////////////
	// PRIVATE FUNCTIONS
	/////////////////////////////////////////////////////////////////
	private void LoadShamus()
	{
		shamus = TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].BuyGold, 0.0f, true);
		shamus.HideTopBlocker(false);
		//*IPHONE X SAFE AREA*
		if (UIUtilities.CheckIphoneX())
		{
			shamus.transform.position += Vector3.left * 35f;
			shamus.transform.localScale = shamus.transform.localScale * 0.8f;
		}
	}
	
	private static int GetIAPIndex(string identifier)
	{
		var index = -1;
		for (int i = 0; i < DB.IAP.Length; i++)
		{
			// The first row whose ID or store id matches wins. If none matches, -1 is logged as an
			// error.
			if (DB.IAP[i].ID == identifier || DB.IAP[i].googleid == identifier)
			{
				index = i;
				break;
			}
		}
		
		if (index < 0)
			TELROZONative.LogCatError("Invalid product ID: " + identifier);
		
		return index;
	}
	
	public void OnPurchaseClicked(int index)
	{
		var IAP = DB.IAP[index];
		StartCoroutine(WaitForStoreResponse(index));
		// GA - click purchase
		TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.IAP_ID, IAP.reward, "Clicked", IAP.ID);
	}
	
	private void EnableButtons()
	{
		__EnableButtons(true);
	}
	
	private void DisableButtons()
	{
		__EnableButtons(false);
	}
	
	/// <summary>
	/// Drives the close button directly, while each slot shows its disabled overlay when buttons
	/// are blocked.
	/// </summary>
	private void __EnableButtons(bool interactable)
	{
		close_button.interactable = interactable;
		foreach (var gold in coins)
			gold.disabled_button.SetActive(!interactable);
	}
	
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
		// Acts only while this menu holds back-button focus and after the short start delay.
		if (BackButtonScanner.current_focus == this.Focus && Time.time > min_display_time)
		{
			OnCloseClicked();
		}
	}
}
