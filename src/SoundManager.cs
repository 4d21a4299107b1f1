/*
 * Plays the sound effects. Init makes one object, kept across scenes, with the AudioSource that
 * plays Sounds/NAME for each effect but SoundFX.None.
 */
using UnityEngine;

public class SoundManager
{
	static AudioSource source;

	public static void Init()
	{
		if (source != null)
		{
			return;
		}
		GameObject obj = new GameObject("SoundManager");
		Object.DontDestroyOnLoad(obj);
		source = obj.AddComponent<AudioSource>();
	}

	public static void PlaySoundFX(string name)
	{
		if (name == SoundFX.None || source == null)
		{
			return;
		}
		source.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + name));
	}
}
