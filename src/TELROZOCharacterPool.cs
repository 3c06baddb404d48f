using System.Collections;
using UnityEngine;

public enum ePooledCharacters { Shamus }

public static class TELROZOCharacterPool
{
	static readonly string[] prefabs = { "Prefabs/Shamus" };

	public static GameObject Requisition(ePooledCharacters character)
	{
		return Object.Instantiate(Resources.Load<GameObject>(prefabs[(int)character]));
	}

	/// <summary>
	/// Shrinks the character away over a few frames, then puts it out of sight at its own size.
	/// </summary>
	public static IEnumerator ReturnAfterScale(Transform character)
	{
		Vector3 scale = character.localScale;
		for (float step = 0.75f; step > 0f; step -= 0.25f)
		{
			character.localScale = scale * step;
			yield return null;
			if (null == character)
				yield break;
		}
		character.gameObject.SetActive(false);
		character.localScale = scale;
	}
}
