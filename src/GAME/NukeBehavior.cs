/*
 * Runs a one-shot nuke strike. Start places the nuke image high above either the hero or the
 * currently targeted enemy and hooks the screen fader. The public methods play the falling and
 * exploding sounds, spawn the blast effect and start a white flash. Once the flash has faded in,
 * the object waits a second, raises the nuke-exploded event and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System;

namespace GAME
{
	public class NukeBehavior : MonoBehaviour
	{
		public AudioClip nuke_falling, nuke_exploding;
		public Transform nuke_image;
		/// <summary>
		/// Not serialized, so it stays true unless code sets it before Start, which reads it to
		/// pick the drop position.
		/// </summary>
		[NonSerialized]
		public bool target_hero = true;
		public mbsScreenFader nuke_screen_fader;

		public void DoWhiteFlash()
		{
			nuke_screen_fader.FadeIn();
		}

		public void PlayFallingAudioClip()
		{
			if( null != nuke_falling)
			{
				// Both clips play on the hits channel at 70% of the stored effects volume, and a
				// missing clip is simply skipped.
				TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Hits,nuke_falling, Inventory.SFXVolume * .7f,-1,false);
			}
		}

		public void PlayExplodingAudioClip()
		{
			if( null != nuke_exploding)
			{
				TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Hits,nuke_exploding, Inventory.SFXVolume * .7f, -1, false);
			}
			
			// instantiate nuke 'atomic explosion' and position
			TELROZOSpecialEffects effects_instance = Instantiate(		Resources.Load<TELROZOSpecialEffects>("Effects/Effects") );
			effects_instance.PositionNukeEffect(this.target_hero, !this.target_hero);
		}

		//------------------------------------
		public static int CalculateNukeDamage(bool hero)
		{
			int damage = 0;
			
			// Hero damage is 70% of total health, truncated by the int cast, so 1000 health gives
			// 700. Enemy damage depends on stages unlocked, and from 150 upward no branch matches
			// and it stays 0.
			if (hero)
				damage = (int)( (TELROZOCharacterHero.TotalHealth) * .7f );
			else
			{
				if (Inventory.StagesUnlocked < 40) damage = 1500;
				else if (Inventory.StagesUnlocked < 80) damage = 10000;
				else if (Inventory.StagesUnlocked < 150) damage = 20000;
			}

			return damage;
		}

		void __afterNukeFadedIn()
		{
			StartCoroutine(PostNuke());
		}

		IEnumerator PostNuke()
		{
			yield return new WaitForSeconds(1f);
			TELROZOEvents.OnNukeExploded();
			Destroy(gameObject);
		}

		// Use this for initialization
		void Start () 
		{
			// Removed again in OnDestroy so the fader keeps no handler on a destroyed object.
			nuke_screen_fader.onFadedIn += __afterNukeFadedIn;

			if (!target_hero)
			{
				nuke_image.position = new Vector3(TELROZOLevel.currentlyTargetedEnemy.transform.position.x , 800f, 0f);
			}
			else
			{
				nuke_image.position = new Vector3(TELROZOCharacterHero.Instance.transform.position.x , 800f, 0f);
			}
		}

		void OnDestroy()
		{
			nuke_screen_fader.onFadedIn -= __afterNukeFadedIn;
		}
	}
}
