using UnityEngine;

namespace GAME
{
	public enum GameState { STARTGAME, IDLE, RUN_TO_TARGET, RUN_TO_WAVE, RUN_TO_WAVE_END, SHOW_DIALOGUE, DIALOGUE, WIN_FUNNY }

	public class GKSGAMESTATE : GKSGAMESTATEBASE
	{
		public GPPowerupManager powerup_manager;

		/// <summary>
		/// Slot N shows the inventory's powerup in slot N with its stock.
		/// </summary>
		protected override void Start()
		{
			TELROZOSpecialEffects.powerup_in_play = false;
			TELROZOEvents.Instance.onNukeExploded += OnNukeExploded;
			foreach (GPBottomScroll slot in powerup_manager.bottom_scrolls)
			{
				string id = Inventory.GetPowerup(slot._id);
				slot.SetSpell(DB.POWERUPS[id]);
				slot.SetStock(Inventory.GetPowerupStock(id));
			}
			base.Start();
		}

		/// <summary>
		/// A nuke falls on the targeted enemy, or on the hero when none is targeted, and stays in
		/// play until it explodes.
		/// </summary>
		public void SpawnPowerup(GPBottomScroll slot)
		{
			if (slot.powerup.ID != "NUKE")
				return;
			TELROZOSpecialEffects.powerup_in_play = true;
			NukeBehavior nuke = Instantiate(Resources.Load<NukeBehavior>("Prefabs/Nuke"));
			nuke.target_hero = null == TELROZOLevel.currentlyTargetedEnemy;
		}

		void OnNukeExploded()
		{
			TELROZOSpecialEffects.powerup_in_play = false;
		}
	}
}
