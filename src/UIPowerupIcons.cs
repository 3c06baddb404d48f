/*
 * Loads a powerup's sprite by its ID from Resources; a null powerup gives null.
 */
using UnityEngine;

public class UIPowerupIcons : MonoBehaviour
{
	public Sprite FetchSprite(DBTypes.POWERUPS powerup)
	{
		return null == powerup ? null : Resources.Load<Sprite>("Powerups/" + powerup.ID);
	}
}
