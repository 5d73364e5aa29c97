// Stands in for UnityEngine.Animation (legacy): clips by name whose states advance each step; poses nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_Names = new List<string>();
		List<AnimationState> states;

		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					for (int i = 0; i < m_Clips.Count; i++)
						states.Add(new AnimationState(m_Clips[i], m_Names[i]));
				}
				return states;
			}
		}

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			List<AnimationState> all = States;
			m_Clips.Add(clip);
			m_Names.Add(newName);
			all.Add(new AnimationState(clip, newName));
		}

		public IEnumerator GetEnumerator() { return States.GetEnumerator(); }

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = Begin(animation, mode, 0f);
			if (s == null)
				return false;
			s.weight = 1f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = Begin(animation, mode, fadeLength);
			if (s != null)
				s.FadeTo(1f, fadeLength);
		}

		// Enables the named state and stops (or fades out) the others that the mode names.
		AnimationState Begin(string name, PlayMode mode, float fade)
		{
			AnimationState s = this[name];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return null;
			}
			foreach (AnimationState o in States)
				if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer))
					o.FadeTo(0f, fade);
			s.enabled = true;
			return s;
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.Stop();
		}

		/// <summary>
		/// Only state times, weights and fades move here; unlike Unity, nothing samples the clips
		/// onto any transform.
		/// </summary>
		internal static void Tick(float dt)
		{
			foreach (Object o in FindObjectsOfType(typeof(Animation)))
			{
				Animation a = (Animation)o;
				if (a.enabled && a.states != null)
					foreach (AnimationState s in a.states.ToArray())
						s.Tick(dt);
			}
		}
	}
}
