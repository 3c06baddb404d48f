/*
 * Shares one static show-text flag, true until code changes it.
 */
using UnityEngine;

public class TELROZOLevelLoader : MonoBehaviour
{
	public static bool show_text = true;
}
