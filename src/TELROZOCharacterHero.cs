using UnityEngine;

public enum eAnimationState { Idle }

public class TELROZOCharacterHero : MonoBehaviour
{
	public static TELROZOCharacterHero Instance;
	public static int damageToDealEnemy;

	public int total_health = 1000;
	public eAnimationState animation_state = eAnimationState.Idle;

	public static bool IsIdle
	{
		get { return null == Instance || Instance.animation_state == eAnimationState.Idle; }
	}

	public static int TotalHealth
	{
		get { return null == Instance ? 0 : Instance.total_health; }
	}

	void Awake()
	{
		Instance = this;
	}

	public void ChangeState(eAnimationState new_state)
	{
		animation_state = new_state;
	}

	/// <summary>
	/// The damage dealt to the enemy is what the chain's tiles of that index are worth.
	/// </summary>
	public static void DetermineTotalEnemyDamage(int index)
	{
		damageToDealEnemy = TELROZOLevel.DamageFromTiles[index];
	}
}
