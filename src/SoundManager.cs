using System.Collections.Generic;
using UnityEngine;

// Plays sound effects: fill in `data`, then PlayOneShot plays it on a pooled object with an AudioSource (a "bunny").
// Volumes are scaled by the SFX setting.
public class SoundManager : MonoBehaviour
{
	public static SoundData data = new SoundData();
	List<AudioSource> bunnies = new List<AudioSource>();

	// Made on first use and kept across scenes.
	public static SoundManager instance
	{
		get {
			SoundManager sm = Singleton<SoundManager>.instance;
			if (sm == null) {
				GameObject go = new GameObject("SoundManager");
				DontDestroyOnLoad(go);
				sm = go.AddComponent<SoundManager>();
				Singleton<SoundManager>.instanceNoFind = sm;
			}
			return sm;
		}
	}

	public static GameObject PlayOneShot(AudioClip clip)
	{
		data.clip = clip;
		return PlayOneShot();
	}

	public static GameObject PlayOneShot()
	{
		SoundData d = data;
		data = new SoundData();
		if (d.clip == null)
			return null;
		AudioSource source = instance.GetBunny();
		source.transform.parent = d.master != null ? d.master : instance.transform;
		source.transform.position = d.pos;
		source.clip = d.clip;
		source.loop = false;
		source.volume = d.volume * SliderSFX.volume;
		source.pitch = d.pitch;
		source.minDistance = d.minDistance;
		source.maxDistance = d.maxDistance;
		source.priority = d.priority;
		source.bypassEffects = d.bypassFx;
		source.Play();
		return source.gameObject;
	}

	// A bunny that is not playing, or a new one.
	AudioSource GetBunny()
	{
		bunnies.RemoveAll(b => b == null);
		AudioSource free = bunnies.Find(b => !b.isPlaying);
		if (free == null) {
			free = new GameObject("SoundBunny").AddComponent<AudioSource>();
			bunnies.Add(free);
		}
		return free;
	}

	// Stops the bunny if it is still playing that clip and gives it back.
	public static void KillBunny(GameObject bunny, AudioClip clip)
	{
		if (bunny == null || bunny.audio == null || bunny.audio.clip != clip)
			return;
		bunny.audio.Stop();
		bunny.transform.parent = instance.transform;
	}

	public static void PlayAudioSource(AudioSource source)
	{
		if (source == null)
			return;
		source.volume *= SliderSFX.volume;
		source.Play();
	}
}
