/*
 * Drives one bottom-bar powerup slot. It shows the slot's icon, name and stock, spends a charge
 * when the slot is used, and refills itself from the inventory after the store closes. Every stock
 * change goes through SetStock, which updates both the counter text and the animator's Stock
 * integer. After the store closes, the slots refresh one after another. Each one takes the first
 * inventory powerup that no slot in GPPowerupManager.scrolls already holds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GPBottomScroll : MonoBehaviour
{
    public GameObject open_tile;
    public UIPowerupIcons icons;
    public GAME.GKSGAMESTATE parent_object;
    public Image empty_icon;
    public Image icon;
    public Sprite plus_icon;
    public Sprite minus_icon;
    public string casting_sound = "POWERUPUSE";
    public Button store_button;
    public TextMeshProUGUI powerup_name;
    public TextMeshProUGUI counter_text_;
    public Animator tile_animator;

    [System.NonSerialized]
    public int stock = 0;
    [System.NonSerialized]
    public int counter = 0;
    [System.NonSerialized]
    public DBTypes.POWERUPS powerup = null;
    public int _id = 0;

    // Use this for initialization
    void Start()
    {
        TELROZOEvents.Instance.onStoreClosed += OnStoreClosed;

        powerup_name.characterSpacing = DTranslation.characterSpacing;

        // The plus icon and a usable store button go only to slots below the last index, and only
        // when more than one entry is defined; with 4 entries, slots 0 to 2 qualify and slot 3
        // does not.
        empty_icon.sprite = _id < Inventory.Powerups.defined.Count - 1 && Inventory.Powerups.defined.Count > 1 ? plus_icon : minus_icon;
        store_button.interactable = _id < Inventory.Powerups.defined.Count - 1 && Inventory.Powerups.defined.Count > 1;
    }

    private void OnDestroy()
    {
        TELROZOEvents.Instance.onStoreClosed -= OnStoreClosed;
    }

    /// <summary>
    /// A non-null spell resets stock and counter to 0, so callers set the stock afterwards; the
    /// icon is hidden whenever FetchSprite returns no sprite.
    /// </summary>
    public void SetSpell(DBTypes.POWERUPS spell = null)
    {
        powerup = spell;
        icon.sprite = icons.FetchSprite(powerup);
        icon.gameObject.SetActive(null != icon.sprite);
        if (spell != null)
        {
            powerup_name.text = powerup.Name.ToString();
            powerup_name.lineSpacing = -30;
            powerup_name.characterSpacing = DTranslation.characterSpacing;
            counter = stock = 0;
        }
    }

    void OnStoreClosed()
    {
        if (HPowerup.opened_by_slot != null)
        {
            if (_id == HPowerup.opened_by_slot)
            {
                UpdatePowerupsPostStoreClosed();
                HPowerup.opened_by_slot = null;
            }
            else
            {
                // Other slots wait (_id + 1) * 0.05 s, so slot 0 refreshes at 0.05 s and slot 3 at
                // 0.2 s, and each later slot sees what the earlier ones took.
                Invoke("UpdatePowerupsPostStoreClosed", (_id + 1) * 0.05f);
            }
        }
        else
        {
            Invoke("UpdatePowerupsPostStoreClosed", (_id + 1) * 0.05f);
        }
    }

    void UpdatePowerupsPostStoreClosed()
    {
        bool has = false;
        if (powerup != null)
        {
            // If stock remains, the count is refreshed and the method stops; otherwise the slot is
            // emptied and then refilled by the scan below.
            int count = Inventory.GetPowerupStock(powerup.ID);
            Debug.LogWarning("Looking for " + powerup.ID + " stock and found " + count);
            if (count > 0)
            {
                has = true;
                SetStock(count);
                Debug.LogWarning(string.Concat("Testing ", _id, " for ", powerup.Name, " and found ", count));
            }

            if (!has)
            {
                SetSpell(null);
                SetStock(0);
                Debug.LogWarning("Testing " + _id + " and found " + has);
            }
        }

    if (has) return;
        string drink = string.Empty;
        // The scan stops at the first inventory slot that returns an empty string; by this point
        // this slot holds no powerup, so it never blocks itself.
        for (int i = 0; i < 4; i++)
        {
            drink = Inventory.GetPowerup(i);
            if (drink == string.Empty) return;
            bool is_free = true;
            foreach (GPBottomScroll s in GPPowerupManager.scrolls)
            {
                if (s.powerup != null && s.powerup.ID == drink)
                {
                    is_free = false;
                    break;
                }
            }
            if (is_free)
            {
                SetSpell(DB.POWERUPS[drink]);
                SetStock(Inventory.GetPowerupStock(drink));
                return;
            }
        }
    }

    public void UpdateStock(int qty)
    {
        SetStock(stock + qty);
    }

    public void SetStock(int amount)
    {
        stock = amount;
        tile_animator.SetInteger("Stock", stock);
        counter_text_.text = stock.ToString();
    }

    public void UsePowerup()
    {
        // Nothing is spent unless stock remains, the hero is idle, no powerup is in play,
        // all_wave_enemies_killed is false, no chain is being built and the game state is IDLE.
        if (stock < 1 || !TELROZOCharacterHero.IsIdle || TELROZOSpecialEffects.powerup_in_play || TELROZOLevel.all_wave_enemies_killed || BOARD.GKSBOARDSTATE.CurrentChainLength > 0 ||
            TELROZOSpecialEffects.powerup_in_play)
            return;
        if (GAME.GKSGAMESTATEBASE.Instance.CurrentState != GAME.GameState.IDLE) return;

        // The id is kept for analytics because powerup is nulled below once the last charge is
        // spent, which happens after SpawnPowerup has read this slot.
        string powerup_id = powerup.ID;
        UpdateStock(-1);
        if (stock > 0)
        {
            Inventory.Stock.Seti(powerup.ID, stock);
        }
        else
        {
            Inventory.Stock.Remove(powerup.ID);
            Inventory.ClearPowerupSlot(_id);
        }
        parent_object.SpawnPowerup(this);
        TELROZOAudioLoader.Instance.Play(casting_sound, 0);

        if (stock <= 0) powerup = null;
        Inventory.SaveInventory();
        TELROZOGoogleAnalithics.CreateGameEvent(eGALabels.Used_Powerup, 1, powerup_id, false);
    }
}
