using UnityEngine;

/// <summary>
/// Plays the sounds named in DB.AUDIO from Resources/Audio. The Loops channel loops its clip.
/// </summary>
public class TELROZOAudioLoader : MonoBehaviour
{
	public static TELROZOAudioLoader Instance;

	void Awake()
	{
		Instance = this;
	}

	public AudioClip GetSelectedTrack(string id)
	{
		return Resources.Load<AudioClip>("Audio/" + id);
	}

	public void Play(string id, int channel)
	{
		TELROZOAudioManager.PlayAudio((eTELROZOAudioChannels)channel, GetSelectedTrack(id), DB.AUDIO[id].volume, -1, channel == (int)eTELROZOAudioChannels.Loops);
	}

	public void StopPlaying(int channel)
	{
		TELROZOAudioManager.Instance.channels[channel].Stop();
	}
}
