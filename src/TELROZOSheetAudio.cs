using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a sound when its button is clicked, unless can_play is off.
/// </summary>
public class TELROZOSheetAudio : MonoBehaviour
{
	public bool can_play = true;
	public string sound = "QUIT";

	void Start()
	{
		GetComponent<Button>().onClick.AddListener(Play);
	}

	public void Play()
	{
		if (can_play && TELROZOAudioLoader.Instance)
			TELROZOAudioLoader.Instance.Play(sound, (int)eTELROZOAudioChannels.Sounds);
	}
}
