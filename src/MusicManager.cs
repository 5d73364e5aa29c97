/*
 * One lazily created component survives scene loads and drives its own AudioSource. Play and Stop
 * only choose a fade state. Update then moves the level one step a frame and sets the volume from
 * it. Fade calls Update at once, so the first step lands in the same frame as the call. In
 * playlist mode, Update fetches the next clip whenever the source stops while Playing.
 */
using UnityEngine;

// Plays music with fades at the music volume setting. Play(name) plays the AudioClip asset of that name looped,
// or else the default playlist of MusicPlaylistData, clip after clip.
public class MusicManager : MonoBehaviour
{
	static MusicManager sInstance;
	MusicManagerState state = MusicManagerState.Idling;
	AudioSource source;
	string current;
	MusicPlaylistEntry playlist;
	/// <summary>
	/// level is the fade position from 0 to 1; fadeTime is the seconds a full sweep between 0 and 1
	/// takes.
	/// </summary>
	float level, fadeTime;

	static MusicManager instance
	{
		get {
			if (sInstance == null) {
				GameObject go = new GameObject("MusicManager");
				DontDestroyOnLoad(go);
				sInstance = go.AddComponent<MusicManager>();
				sInstance.source = go.AddComponent<AudioSource>();
			}
			return sInstance;
		}
	}

	public static void Play(string name, float fade)
	{
		MusicManager m = instance;
		// Asking again for the track that is playing or fading in does nothing; one that is fading
		// out restarts and fades back in from its current level.
		if (name == m.current && (m.state == MusicManagerState.FadingIn || m.state == MusicManagerState.Playing))
			return;
		AudioClip clip = AssetManager.instance.GetAsset<AudioClip>(name, false);
		// A name with no AudioClip asset falls back to the default playlist, whose per-clip loop
		// flag then overrides the loop set on the next line.
		m.playlist = clip == null ? DefaultPlaylist() : null;
		m.source.loop = clip != null;
		if (clip == null)
			clip = m.NextClip();
		if (clip == null) {
			GeneratedPlugin.DebugLogWarning("no music " + name);
			return;
		}
		m.current = name;
		m.source.clip = clip;
		m.source.Play();
		m.Fade(MusicManagerState.FadingIn, fade);
	}

	public static void Stop(float fade)
	{
		// Stop before any Play does nothing and creates no instance.
		if (sInstance != null && sInstance.state != MusicManagerState.Idling)
			sInstance.Fade(MusicManagerState.FadingOut, fade);
	}

	void Fade(MusicManagerState to, float time)
	{
		state = to;
		fadeTime = time;
		Update();
	}

	static MusicPlaylistEntry DefaultPlaylist()
	{
		MusicPlaylistData data = JsonManager.GetJsonData(typeof(MusicPlaylistData)) as MusicPlaylistData;
		if (data == null || data.entries == null)
			return null;
		foreach (MusicPlaylistEntry e in data.entries)
			if (e.isDefault)
				return e;
		return data.entries.Length > 0 ? data.entries[0] : null;
	}

	// The playlist's next clip; each clip plays once (in order, or shuffled) before any repeats.
	AudioClip NextClip()
	{
		if (playlist == null || playlist.audioClips == null || playlist.audioClips.Length == 0)
			return null;
		if (playlist.unplayedClips.Count == 0)
			playlist.unplayedClips.AddRange(playlist.audioClips);
		// Random.Range with ints excludes its upper bound, so i is always a valid index.
		int i = playlist.shuffle ? Random.Range(0, playlist.unplayedClips.Count) : 0;
		MusicPlaylistClip c = playlist.unplayedClips[i];
		playlist.unplayedClips.RemoveAt(i);
		source.loop = c.loop;
		return AssetManager.instance.GetAsset<AudioClip>(c.audioClip);
	}

	void Update()
	{
		// Step is the fraction of a sweep per frame: a 2 s fade at 0.02 s frames gives 0.01, so
		// 100 frames; a zero fade completes in one step.
		float step = fadeTime > 0f ? Time.deltaTime / fadeTime : 1f;
		if (state == MusicManagerState.FadingIn) {
			level = Mathf.Min(level + step, 1f);
			if (level >= 1f)
				state = MusicManagerState.Playing;
		}
		else if (state == MusicManagerState.FadingOut) {
			level = Mathf.Max(level - step, 0f);
			if (level <= 0f) {
				source.Stop();
				current = null;
				state = MusicManagerState.Idling;
			}
		}
		else if (state == MusicManagerState.Playing && !source.isPlaying && playlist != null) {
			AudioClip next = NextClip();
			// A missing or empty clip is skipped, and the source stays stopped, so the next frame
			// draws again.
			if (next != null && next.length > 0f) {
				source.clip = next;
				source.Play();
			}
		}
		// Applied every frame, so moving the music slider takes effect even while idle or fully
		// faded in.
		source.volume = level * SliderMusic.volume;
	}
}
