/*
 * Publishes the inspector-assigned bottom scrolls through a static four-slot array that the slots
 * read. It also opens the powerup shop for a slot, recording that slot in HPowerup.opened_by_slot.
 */
using UnityEngine;

public class GPPowerupManager : MonoBehaviour
{
    public GPBottomScroll[] bottom_scrolls;
    public static GPBottomScroll[] scrolls = new GPBottomScroll[4];

    public GPPowerupManager()
    {

    }

    public void OpenShop(int slot_number)
    {
        if (GAME.GKSGAMESTATEBASE.Instance.CurrentState != GAME.GameState.IDLE || Inventory.Powerups.defined.Count < 2 || TELROZOSpecialEffects.powerup_in_play ||
            TELROZOLevel.all_wave_enemies_killed)
        {
            return;
        }

        HPowerup.opened_by_slot = slot_number;
        HPowerup.shop_open = true;
        GAME.GKSGAMESTATEBASE.Instance.shop.gameObject.SetActive(true);
        GAME.GKSGAMESTATEBASE.Instance.shop.Init();
        // The level ID is padded to three digits; for example, 7 gives Powerups_007.
        TELROZOGoogleAnalithics.LogScreen("Powerups_" + TELROZOLevel.CurrentLevelInfo.ID.ToString("000"));
    }

    public void Start()
    {
        // bottom_scrolls needs at least four entries, one per static slot.
        for (int ii = 0; ii < scrolls.Length; ii++)
        {
            scrolls[ii] = bottom_scrolls[ii];
        }
    }
}
