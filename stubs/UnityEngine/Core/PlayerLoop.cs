// The stand-in's engine loop, driven by the host or a test: scenes, resources, frames (Unity's order) and paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Steps the engine only when the host calls Frame or Run. Each frame also runs at most one
	/// queued scene load, before any Start.
	/// </summary>
	public static class PlayerLoop
	{
		public static float frameTime = 1f / 30f;
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<string> sceneNames = new List<string>();
		static readonly List<Action> sceneBuilds = new List<Action>();
		internal static readonly HashSet<string> available = new HashSet<string>(), inBuild = new HashSet<string>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Queue<Action> loads = new Queue<Action>();
		static readonly List<Behaviour> deferred = new List<Behaviour>();
		internal static int defer, loadedLevel = -1;
		internal static string loadedLevelName = "";
		static float fixedTime;
		static string _dataPath, _persistentDataPath;

		public static void RegisterScene(string name, Action build, bool inBuild = true)
		{
			sceneNames.Add(name);
			sceneBuilds.Add(build);
			if (inBuild)
			{
				available.Add(name);
				PlayerLoop.inBuild.Add(name);
			}
		}

		// A GameObject registered here is a prefab: kept out of the scene (no messages, not found, not unloaded).
		public static void RegisterResource(string path, Object asset)
		{
			resources[path] = asset;
			GameObject g = asset as GameObject ?? (asset is Component ? ((Component)asset).gameObject : null);
			if (g != null)
			{
				g = g.transform.root.gameObject;
				g.asset = true;
				g.Refresh();
			}
		}

		public static void Reset()
		{
			foreach (Object o in Object.all)
				o.dead = true;
			Object.all.Clear();
			Object.toDestroy.Clear();
			behaviours.Clear();
			Coroutine.running.Clear();
			deferred.Clear();
			sceneNames.Clear();
			sceneBuilds.Clear();
			available.Clear();
			inBuild.Clear();
			resources.Clear();
			Resources.loaded.Clear();
			loads.Clear();
			defer = 0;
			loadedLevel = -1;
			loadedLevelName = "";
			fixedTime = 0f;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.prefs = null;
		}

		// Scene 0, as the player starts; or, as the editor plays the scene open in it, the named one.
		public static void LoadFirstScene(string name = null) { Load(name == null ? 0 : sceneNames.IndexOf(name), false); }

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Frame();
		}

		// The player closes (after Application.Quit, or when the host stops): every live behaviour gets OnApplicationQuit.
		public static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live)
					MonoBehaviour.Message(b, "OnApplicationQuit");
		}

		public static void Frame()
		{
			Time.Advance(frameTime);
			Input.Advance();
			if (loads.Count > 0)
				loads.Dequeue()();
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.live || b.started)
					continue;
				b.started = true;
				IEnumerator e = MonoBehaviour.Message(b, "Start") as IEnumerator;
				if (e != null)
					b.StartCoroutine(e);
			}
			float dt = Time.deltaTime;
			// Runs every step owed with no cap, unlike Unity, which limits each frame's catch-up
			// by Time.maximumDeltaTime.
			for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = dt;
			Each("Update");
			Coroutine.StepAll();
			Each("LateUpdate");
			ParticleAnimator.Tick(dt);
			GUI.BeginFrame();
			// Sent once a frame here, whereas Unity sends OnGUI for each layout, repaint and input
			// event.
			Each("OnGUI");
			foreach (KeyValuePair<Object, float> p in Object.toDestroy.ToArray())
			{
				if (p.Value > Time.time)
					continue;
				Object.toDestroy.Remove(p);
				Object.DestroyNow(p.Key, true);
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && b.started)
					MonoBehaviour.Message(b, message);
		}

		internal static void Activate(Behaviour b)
		{
			if (defer == 0)
			{
				b.Refresh();
				return;
			}
			b.pending = true;
			deferred.Add(b);
		}

		internal static void EndDefer()
		{
			if (--defer > 0)
				return;
			Behaviour[] list = deferred.ToArray();
			deferred.Clear();
			foreach (Behaviour b in list)
				b.pending = false;
			foreach (Behaviour b in list)
				b.Refresh();
		}

		internal static AsyncOperation QueueLoad(int index, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			if (index < 0 || index >= sceneNames.Count || !available.Contains(sceneNames[index]))
			{
				Debug.LogError("Level (" + index + ") couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				op.done = true;
			}
			else
				loads.Enqueue(() => { Load(index, additive); op.done = true; });
			return op;
		}

		static void Load(int index, bool additive)
		{
			if (!additive)
			{
				foreach (Object o in Object.all.ToArray())
				{
					GameObject g = o as GameObject;
					if (g != null && !g.dead && g.transform.parent == null && !g.keep && !g.asset)
						Object.DestroyNow(g, true);
				}
				loadedLevel = index;
				loadedLevelName = sceneNames[index];
				Time.levelLoad = Time.time;
			}
			defer++;
			try
			{
				sceneBuilds[index]();
			}
			finally
			{
				EndDefer();
			}
		}

		public static string dataPath
		{
			// Walks up to an Assets folder, like the editor's value, whereas a Unity player gives
			// its own data folder.
			get { return _dataPath ?? (_dataPath = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets")); }
			set { _dataPath = value; }
		}

		static string FindAssets(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				if (d.Name == "Assets")
					return d.FullName;
				if (Directory.Exists(Path.Combine(d.FullName, "Assets")))
					return Path.Combine(d.FullName, "Assets");
			}
			return null;
		}

		public static string persistentDataPath
		{
			get
			{
				// Unity builds this path from the company and product names; here it comes from
				// the setter, an environment variable or the temp folder.
				string p = _persistentDataPath ?? Environment.GetEnvironmentVariable("SNOW_PERSISTENT_PATH") ?? Path.Combine(Path.GetTempPath(), "snow-persistent");
				Directory.CreateDirectory(p);
				return p;
			}
			set { _persistentDataPath = value; }
		}
	}
}
