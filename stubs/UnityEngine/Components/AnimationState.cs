// Stands in for UnityEngine.AnimationState: a clip's playback time, speed, weight and layer on an Animation.
using System.Collections.Generic;

namespace UnityEngine
{
	// Serializable so that Instantiate copies an Animation's states rather than dropping them.
	[System.Serializable]
	public class AnimationState : TrackedReference
	{
		float m_Weight;
		internal float fadeTarget, fadeSpeed;
		internal bool fading;
		internal readonly List<Transform> mixingTransforms = new List<Transform>();

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
		// Setting the weight directly ends a running fade.
		public float weight { get { return m_Weight; } set { m_Weight = value; fading = false; } }

		public void AddMixingTransform(Transform mix, bool recursive = true) { mixingTransforms.Add(mix); }
		public void RemoveMixingTransform(Transform mix) { mixingTransforms.Remove(mix); }

		internal void Stop()
		{
			enabled = false;
			time = 0f;
			weight = 0f;
		}

		internal void FadeTo(float target, float length)
		{
			if (length <= 0f)
			{
				weight = target;
				if (target == 0f)
					Stop();
				return;
			}
			fadeTarget = target;
			fadeSpeed = 1f / length;
			fading = true;
		}

		internal void Tick(float dt)
		{
			if (!enabled)
				return;
			if (fading)
			{
				float step = fadeSpeed * dt, w = m_Weight < fadeTarget ? System.Math.Min(m_Weight + step, fadeTarget) : System.Math.Max(m_Weight - step, fadeTarget);
				m_Weight = w;
				if (w == fadeTarget)
				{
					fading = false;
					if (w == 0f)
					{
						Stop();
						return;
					}
				}
			}
			time += dt * speed;
			// Once (and Default, Clamp) clips stop at their end; Loop, PingPong and ClampForever play on.
			bool once = wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever;
			if (once && ((speed > 0 && time >= length) || (speed < 0 && time <= 0)))
				Stop();
		}
	}
}
