/*
 * Builds the powerup UI and the nuke objects in code. Build gives the game state's powerup manager
 * four slots that share one UIPowerupIcons component. BuildNuke and BuildEffects make the objects
 * that Views pairs with the Nuke and Effects resource paths. Each builder sets sprites and clips
 * from Resources and then calls EngineHost.AutoWire, which creates a child object for every public
 * or serialized object field that is still empty, so the lines after AutoWire can use those
 * children.
 */
using UnityEngine;
using UnityEngine.UI;
using GAME;

/// <summary>
/// The four powerup slots and the powerup shop of the game scene, the nuke and its explosion.
/// </summary>
public static class PowerupView
{
	public static void Build(GKSGAMESTATE state)
	{
		EngineHost.AutoWire(state.shop);
		GPPowerupManager manager = state.powerup_manager;
		UIPowerupIcons icons = manager.gameObject.AddComponent<UIPowerupIcons>();
		manager.bottom_scrolls = new GPBottomScroll[4];
		for (int i = 0; i < manager.bottom_scrolls.Length; i++)
		{
			GameObject go = new GameObject("PowerupSlot" + i);
			go.transform.SetParent(manager.transform, false);
			GPBottomScroll slot = go.AddComponent<GPBottomScroll>();
			slot._id = i;
			slot.icons = icons;
			slot.parent_object = state;
			slot.plus_icon = Resources.Load<Sprite>("Sprites/PowerupPlus");
			slot.minus_icon = Resources.Load<Sprite>("Sprites/PowerupMinus");
			EngineHost.AutoWire(slot);
			// Each listener captures its own copy; capturing i would make every slot open the shop
			// with 4, the loop's final value.
			int id = i;
			slot.store_button.onClick.AddListener(() => manager.OpenShop(id));
			manager.bottom_scrolls[i] = slot;
		}
	}

	public static GameObject BuildNuke()
	{
		GameObject go = new GameObject("Nuke");
		NukeBehavior nuke = go.AddComponent<NukeBehavior>();
		nuke.nuke_falling = Resources.Load<AudioClip>("Audio/NukeFalling");
		nuke.nuke_exploding = Resources.Load<AudioClip>("Audio/NukeExploding");
		EngineHost.AutoWire(nuke);
		nuke.nuke_image.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Nuke");
		// White with alpha 0, so the fader starts invisible.
		nuke.nuke_screen_fader.gameObject.AddComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		return go;
	}

	public static GameObject BuildEffects()
	{
		GameObject go = new GameObject("Effects");
		TELROZOSpecialEffects effects = go.AddComponent<TELROZOSpecialEffects>();
		EngineHost.AutoWire(effects);
		effects.nuke_explosion.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/NukeExplosion");
		return go;
	}
}
