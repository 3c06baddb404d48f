using UnityEngine;

public class TELROZODialogueBubble : MonoBehaviour
{
	public static int StartAtTurn;
}
