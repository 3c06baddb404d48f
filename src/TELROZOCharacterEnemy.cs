/*
 * Each enemy resets the shared idle flag on Start. The first enemy to start becomes the target
 * when none is set.
 */
using UnityEngine;

public class TELROZOCharacterEnemy : MonoBehaviour
{
	public static bool standing_idle = true;

	public DBTypes.ENEMIES enemyType;

	void Start()
	{
		standing_idle = true;
		if (null == TELROZOLevel.currentlyTargetedEnemy)
			TELROZOLevel.currentlyTargetedEnemy = this;
	}
}
