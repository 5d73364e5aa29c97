// Stands in for UnityEngine.Resources: registered resources first, then Assets/Resources/<path>.json asset files.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static readonly System.Collections.Generic.Dictionary<string, Object> loaded = new System.Collections.Generic.Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (!PlayerLoop.resources.TryGetValue(path, out o) && !(loaded.TryGetValue(path, out o) && o))
			{
				string file = Path.Combine(PlayerLoop.dataPath, "Resources", path + ".json");
				JObject j = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : null;
				// A file in the bundle format gives its main asset, the other assets it names resolved.
				o = loaded[path] = j == null ? null : j["assets"] != null ? AssetBundle.Parse(j.ToString()).mainAsset : AssetBundle.Read(new JArray(j))[0];
			}
			if (o is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return ((GameObject)o).GetComponent(systemTypeInstance);
			return o && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.Find(type, true); }

		/// <summary>
		/// Unloads nothing and is done at once, unlike Unity, which frees assets no longer
		/// referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}
}
