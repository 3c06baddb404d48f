/*
 * Tells whether no active projectile exists, searching the whole scene on each call.
 */
using UnityEngine;

public class TELROZOEnemyProjectile : MonoBehaviour
{
	public static bool NoProjectilesFlying
	{
		get { return null == FindObjectOfType<TELROZOEnemyProjectile>(); }
	}
}
