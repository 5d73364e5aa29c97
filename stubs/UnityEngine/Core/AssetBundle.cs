// Stands in for UnityEngine.AssetBundle: the stand-in's JSON bundle file ({"mainAsset","assets","scenes"}); loading one makes its scenes loadable.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		Object[] assets;
		string[] scenes;

		public Object mainAsset { get; private set; }

		internal static AssetBundle Parse(string json)
		{
			JObject j = JObject.Parse(json);
			AssetBundle b = new AssetBundle();
			b.assets = Read((JArray)j["assets"] ?? new JArray());
			int main = (int?)j["mainAsset"] ?? -1;
			b.mainAsset = main >= 0 ? b.assets[main] : null;
			b.scenes = j["scenes"] != null ? j["scenes"].ToObject<string[]>() : new string[0];
			foreach (string s in b.scenes)
				PlayerLoop.available.Add(s);
			return b;
		}

		public Object[] LoadAll() { return LoadAll(typeof(Object)); }
		public Object[] LoadAll(Type type) { return Array.FindAll(assets, a => type.IsInstanceOfType(a)); }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type) { return Array.Find(assets, a => a != null && a.name == name && type.IsInstanceOfType(a)); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			foreach (string s in scenes)
				if (!PlayerLoop.inBuild.Contains(s))
					PlayerLoop.available.Remove(s);
			if (unloadAllLoadedObjects)
				foreach (Object a in assets)
					DestroyNow(a, true);
			Forget();
		}

		// Makes the objects of an asset list ({"type","name","fields"}); fields are filled after all exist, so references by name resolve.
		internal static Object[] Read(JArray list)
		{
			Object[] r = new Object[list.Count];
			for (int i = 0; i < r.Length; i++)
			{
				Type t = FindType((string)list[i]["type"]);
				if (t == null)
				{
					Debug.LogError("Unknown asset type " + list[i]["type"]);
					continue;
				}
				r[i] = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.Make(t) : (Object)New(t);
				r[i].name = (string)list[i]["name"] ?? "";
			}
			JsonSerializer s = new JsonSerializer { ContractResolver = new FieldResolver(), ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor };
			s.Converters.Add(new ByName(r));
			for (int i = 0; i < r.Length; i++)
			{
				JObject f = list[i]["fields"] as JObject;
				if (r[i] != null && f != null)
					using (JsonReader reader = f.CreateReader())
						s.Populate(reader, r[i]);
			}
			foreach (Object o in r)
				if (o is ScriptableObject)
					((ScriptableObject)o).Wake();
			return r;
		}

		static Type FindType(string name)
		{
			Type t = null;
			if (name == null || types.TryGetValue(name, out t))
				return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null)
					break;
			}
			return types[name] = t;
		}

		sealed class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType) { return Fields(objectType).ConvertAll(f => (MemberInfo)f); }

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		sealed class ByName : JsonConverter
		{
			readonly Object[] assets;
			public ByName(Object[] assets) { this.assets = assets; }
			public override bool CanWrite { get { return false; } }
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }

			/// <summary>
			/// Object references resolve by name to the first asset in the same list with that name
			/// and a fitting type, and any token that is not a string gives null, unlike Unity
			/// bundles, which store references by object identifier, so two assets sharing one name
			/// cannot be told apart in this stub.
			/// </summary>
			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				JToken t = JToken.Load(reader);
				return t.Type == JTokenType.String ? Array.Find(assets, a => a != null && a.name == (string)t && objectType.IsInstanceOfType(a)) : null;
			}
		}
	}
}
