using UnityEngine;

public class HPowerup : MonoBehaviour
{
	public static bool shop_open;
	public static int? opened_by_slot;
}
