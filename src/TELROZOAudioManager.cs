using UnityEngine;

public enum eTELROZOAudioChannels { Ambient, Sounds, Loops, Explosions, Hits }

/// <summary>
/// One AudioSource per channel. The channel's volume is the player's setting for it.
/// </summary>
public class TELROZOAudioManager : MonoBehaviour
{
	public static TELROZOAudioManager Instance;

	public AudioSource[] channels;

	void Awake()
	{
		Instance = this;
		channels = new AudioSource[System.Enum.GetValues(typeof(eTELROZOAudioChannels)).Length];
		for (int i = 0; i < channels.Length; i++)
			channels[i] = gameObject.AddComponent<AudioSource>();
		channels[(int)eTELROZOAudioChannels.Ambient].volume = Inventory.BGVolume;
		channels[(int)eTELROZOAudioChannels.Explosions].volume = Inventory.SFXVolume;
		channels[(int)eTELROZOAudioChannels.Hits].volume = Inventory.SFXVolume;
	}

	/// <summary>
	/// A looped clip replaces what the channel plays; others play over it as one-shots.
	/// </summary>
	public static void PlayAudio(eTELROZOAudioChannels channel, AudioClip clip, float volume, int priority = -1, bool loop = false)
	{
		if (null == Instance || null == clip)
			return;
		AudioSource source = Instance.channels[(int)channel];
		if (loop)
		{
			source.clip = clip;
			source.loop = true;
			source.Play();
		}
		else
		{
			source.PlayOneShot(clip, volume);
		}
	}

	public static void SetVolume(eTELROZOAudioChannels channel, float volume)
	{
		if (null != Instance)
			Instance.channels[(int)channel].volume = volume;
	}

	public static float GetVolume(eTELROZOAudioChannels channel)
	{
		return null == Instance ? 0f : Instance.channels[(int)channel].volume;
	}
}
