/*
 * Shares one static count of available points, zero at start.
 */
using UnityEngine;

public class PopupLevelup : MonoBehaviour
{
	public static int points_available;
}
