// Part of the outside-SDK stand-ins: runs their callbacks on a later frame, as the native plugins answer asynchronously.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
	static NextFrame runner;
	readonly List<KeyValuePair<int, Action>> queued = new List<KeyValuePair<int, Action>>();

	internal static void Call(Action action)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<NextFrame>();
		}
		runner.queued.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
	}

	void Update()
	{
		List<KeyValuePair<int, Action>> due = queued.FindAll(q => q.Key < Time.frameCount);
		queued.RemoveAll(q => q.Key < Time.frameCount);
		foreach (KeyValuePair<int, Action> q in due)
			q.Value();
	}
}
