// Stands in for UnityEngine.Coroutine: a running IEnumerator stepped by the stand-in's player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal readonly MonoBehaviour owner;
		internal readonly string name;
		internal readonly IEnumerator root;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		int frame;
		float until;
		internal bool done;

		Coroutine(MonoBehaviour owner, IEnumerator root, string name)
		{
			this.owner = owner;
			this.root = root;
			this.name = name;
			stack.Push(root);
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, name);
			running.Add(c);
			c.Step();
			return c;
		}

		bool Ready()
		{
			if (Time.frameCount <= frame)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= until;
			if (wait is Coroutine)
				return ((Coroutine)wait).done;
			if (wait is WWW)
				return ((WWW)wait).isDone;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			// Any other yielded object resumes on the next stepped frame here, whereas Unity times
			// WaitForFixedUpdate and WaitForEndOfFrame against its physics step and the end of the
			// frame.
			return true;
		}

		void Step()
		{
			try
			{
				while (!done)
				{
					IEnumerator top = stack.Peek();
					if (!top.MoveNext())
					{
						stack.Pop();
						if (stack.Count == 0)
							Stop();
						continue;
					}
					wait = top.Current;
					if (wait is IEnumerator)
					{
						stack.Push((IEnumerator)wait);
						continue;
					}
					frame = Time.frameCount;
					if (wait is WaitForSeconds)
						until = Time.time + ((WaitForSeconds)wait).seconds;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Stop();
			}
		}

		internal void Stop()
		{
			done = true;
			running.Remove(this);
		}

		internal static void StepAll()
		{
			foreach (Coroutine c in running.ToArray())
				if (!c.done && c.Ready())
					c.Step();
		}
	}
}
