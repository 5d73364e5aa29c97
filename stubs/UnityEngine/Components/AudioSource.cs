// Stands in for UnityEngine.AudioSource: plays nothing, but keeps time so isPlaying ends with the clip.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_Mute;
		[SerializeField] float m_MinDistance = 1f;
		[SerializeField] float m_MaxDistance = 500f;
		[SerializeField] int m_Priority = 128;
		[SerializeField] bool m_BypassEffects;
		bool playing, paused;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
		public int priority { get { return m_Priority; } set { m_Priority = value; } }
		public bool bypassEffects { get { return m_BypassEffects; } set { m_BypassEffects = value; } }
		public float time { get; set; }
		public bool isPlaying { get { return playing; } }
		// The last clip given to PlayOneShot.
		internal AudioClip oneShot;

		// Resumes after Pause, else starts the clip from the beginning.
		public void Play(ulong delay = 0)
		{
			// The delay argument is ignored, so playback starts at once, whereas Unity waits that
			// many samples first.
			if (!paused)
				time = 0f;
			paused = false;
			playing = m_Clip != null;
		}

		/// <summary>
		/// This only records the clip; volumeScale is ignored.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { oneShot = clip; }

		public void Stop()
		{
			playing = paused = false;
			time = 0f;
		}

		public void Pause()
		{
			paused = playing;
			playing = false;
		}

		internal static void Tick(float dt)
		{
			foreach (Object o in FindObjectsOfType(typeof(AudioSource)))
			{
				AudioSource a = (AudioSource)o;
				if (!a.playing || !a.enabled)
					continue;
				a.time += dt * System.Math.Abs(a.m_Pitch);
				float length = a.m_Clip != null ? a.m_Clip.length : 0f;
				if (a.time >= length)
				{
					if (a.m_Loop && length > 0f)
						a.time %= length;
					else
						a.Stop();
				}
			}
		}
	}
}
