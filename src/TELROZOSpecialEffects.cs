using UnityEngine;

/// <summary>
/// The nuke's explosion, placed on the hero or on the targeted enemy.
/// </summary>
public class TELROZOSpecialEffects : MonoBehaviour
{
	public static bool powerup_in_play;

	public Transform nuke_explosion;

	public void PositionNukeEffect(bool hero, bool enemy)
	{
		if (hero)
			nuke_explosion.position = TELROZOCharacterHero.Instance.transform.position;
		else if (enemy)
			nuke_explosion.position = TELROZOLevel.currentlyTargetedEnemy.transform.position;
		Destroy(gameObject, 1f);
	}
}
