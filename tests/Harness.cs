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
	/// <summary>The Parse stand-in on a free loopback port; the game's ParseData is pointed at it once loaded.</summary>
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
			parse = new ParseServer(0);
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

	/// <summary>Loads scene 0 (or the named developer scene) and runs until the game data is read, with the Parse settings pointed at the test's server.</summary>
	public static void Start(string scene = null)
	{
		PlayerLoop.LoadFirstScene(scene);
		Assert.True(RunUntil(() => JsonManager.GetJsonData(typeof(ParseData)) != null, 100), "settings loaded");
		((ParseData)JsonManager.GetJsonData(typeof(ParseData))).serverURL = parse.url;
	}

	/// <summary>A fresh start run to the landing screen (GameManager in Menu).</summary>
	public static void BootToMenu()
	{
		Fresh();
		Start();
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(GUILandingScreen)) != null && GUIManager.areScreensInitialized, 3000), "boot to menu");
		PlayerLoop.Run(5);
	}

	/// <summary>A player's tap on a UI element: pressed at its screen point for a frame, then released.</summary>
	public static void Tap(Component element)
	{
		Vector3 p = MUISystem.instance.camera.WorldToScreenPoint(element.transform.position);
		Input.SetMousePosition(new Vector3(p.x, p.y, 0f));
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Input.SetMouseButton(0, false);
		PlayerLoop.Run(2);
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
