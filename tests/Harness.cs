// Test harness: a fresh engine and game state for each test, with the host's scenes, as a new start of the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	/// <summary>The Parse stand-in at the address the game's data names, as the host starts it.</summary>
	public static ParseServer parse;

	/// <summary>Drops every object, the game's static state and the save data, and registers the host's scenes.</summary>
	public static void Fresh()
	{
		PlayerLoop.Reset();
		if (initial == null)
			initial = new Dictionary<FieldInfo, object>();
		foreach (Assembly asm in new[] { typeof(GameManager).Assembly, typeof(IABAndroid).Assembly })
			foreach (Type t in asm.GetTypes())
				ResetStatics(t);
		if (parse == null)
			parse = new ParseServer(8101);
		lock (parse.classes)
		{
			parse.classes.Clear();
			parse.pushes.Clear();
		}
		PlayerLoop.persistentDataPath = Path.Combine(Path.GetTempPath(), "snow-test-" + Guid.NewGuid().ToString("N"));
		Scenes.Register();
	}

	// The game's static fields as they were before any test ran; each test starts from copies of them.
	static Dictionary<FieldInfo, object> initial;

	static void ResetStatics(Type t)
	{
		if (t.ContainsGenericParameters)
			return;
		foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			if (f.IsLiteral || f.IsInitOnly)
				continue;
			object v;
			if (!initial.TryGetValue(f, out v))
				initial[f] = v = Copy(f.GetValue(null));
			f.SetValue(null, Copy(v));
		}
	}

	/// <summary>A fresh copy: collections and arrays with the same items, other objects field by field.</summary>
	static object Copy(object v)
	{
		if (v == null || v is string || v is Type || v is Delegate || v.GetType().IsValueType || v is UnityEngine.Object)
			return v;
		if (v is Array a)
			return a.Clone();
		if (v is IDictionary d)
		{
			IDictionary c = (IDictionary)Activator.CreateInstance(v.GetType());
			foreach (DictionaryEntry e in d)
				c[e.Key] = e.Value;
			return c;
		}
		if (v is IList l)
		{
			IList c = (IList)Activator.CreateInstance(v.GetType());
			foreach (object o in l)
				c.Add(o);
			return c;
		}
		object copy = RuntimeHelpers.GetUninitializedObject(v.GetType());
		for (Type t = v.GetType(); t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				f.SetValue(copy, Copy(f.GetValue(v)));
		return copy;
	}

	/// <summary>Runs frames until the condition holds; false if it never did within maxFrames.</summary>
	public static bool RunUntil(Func<bool> condition, int maxFrames = 2000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition())
				return true;
			PlayerLoop.Frame();
		}
		return condition();
	}
}
