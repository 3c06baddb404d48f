/*
 * Shares one static flag for the revive screen, false at start.
 */
using UnityEngine;

public class TELROZOLevelGameOver : MonoBehaviour
{
	public static bool revive_screen_open;
}
