using UnityEngine;

/// <summary>
/// Holds only a health value; Start and Update do nothing.
/// </summary>
public class GPHealthBar : MonoBehaviour
{
    public int health = 0;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
