// Stands in for UnityEngine.Object: identity, null-after-destroy, Destroy, Find, DontDestroyOnLoad and Instantiate (clone by Unity's serialization rules).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal static readonly List<Object> all = new List<Object>();
		internal static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly object Skip = new object();
		readonly int id = ++nextId;
		string _name = "";
		internal bool dead, keep;

		public Object() { all.Add(this); }

		public HideFlags hideFlags { get; set; }
		public string name { get { return Owner()._name; } set { Owner()._name = value; } }
		Object Owner() { Component c = this as Component; return c != null && (object)c.gameObject != null ? c.gameObject : this; }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Alive(Object o) { return (object)o != null && !o.dead; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { bool x = Alive(a), y = Alive(b); return x && y ? ReferenceEquals(a, b) : x == y; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj, float t = 0f) { if (Alive(obj)) toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { DestroyNow(obj, true); }

		internal static void DestroyNow(Object o, bool messages)
		{
			if (!Alive(o))
				return;
			// A Transform passed on its own falls through every branch below and stays alive with
			// no message, unlike Unity, which also refuses to destroy a Transform but logs an
			// error saying so.
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				g.transform.Attach(null, false, false);
				g.Kill(messages);
			}
			else if (c != null && !(c is Transform))
				c.Kill(messages);
			else if (!(c is Transform))
			{
				if (messages && o is ScriptableObject)
				{
					MonoBehaviour.Message(o, "OnDisable");
					MonoBehaviour.Message(o, "OnDestroy");
				}
				o.Forget();
			}
		}

		internal void Forget() { dead = true; all.Remove(this); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (g != null)
				g.transform.root.gameObject.keep = true;
			else if (Alive(target))
				target.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] r = FindObjectsOfType(type);
			return r.Length > 0 ? r[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type) { return Find(type, false); }

		internal static Object[] Find(Type type, bool all_)
		{
			List<Object> r = new List<Object>();
			foreach (Object o in all)
			{
				if (o.dead || !type.IsInstanceOfType(o))
					continue;
				GameObject g = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
				if (all_ || g == null || g.activeInHierarchy)
					r.Add(o);
			}
			Array a = Array.CreateInstance(type, r.Count);
			for (int i = 0; i < r.Count; i++)
				a.SetValue(r[i], i);
			return a as Object[] ?? r.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot)
		{
			if (!Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null)
			{
				Object o = original is ScriptableObject ? ScriptableObject.Make(original.GetType()) : (Object)New(original.GetType());
				CopyFields(original, o, map, 0);
				o.name = original.name + "(Clone)";
				if (o is ScriptableObject)
					((ScriptableObject)o).Wake();
				return o;
			}
			PlayerLoop.defer++;
			try
			{
				GameObject root = CloneTree(src, null, map);
				foreach (KeyValuePair<Object, Object> p in map)
				{
					if (p.Key is Transform || !(p.Key is Component))
						continue;
					CopyFields(p.Key, p.Value, map, 0);
					if (p.Key is Behaviour)
						((Behaviour)p.Value)._enabled = ((Behaviour)p.Key)._enabled;
				}
				root.name = src.name + "(Clone)";
				root.transform.position = place ? pos : src.transform.position;
				root.transform.rotation = place ? rot : src.transform.rotation;
			}
			finally
			{
				PlayerLoop.EndDefer();
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.name);
			g.tag = s.tag;
			g.layer = s.layer;
			g.selfActive = s.selfActive;
			Transform t = g.transform, st = s.transform;
			map[s] = g;
			map[st] = t;
			if (parent != null)
				t.Attach(parent, false, false);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in s.components.ToArray())
				if (!(c is Transform))
					map[c] = g.Add(c.GetType());
			foreach (Transform ch in st.children.ToArray())
				CloneTree(ch.gameObject, t, map);
			return g;
		}

		static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object), typeof(ValueType) };

		// Fields Unity serializes: public non-static without [NonSerialized] and [SerializeField] ones, inherited included.
		internal static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> r = new List<FieldInfo>();
			// Public readonly fields pass this filter, so Instantiate copies them here, unlike
			// Unity, which never serializes readonly fields and leaves them as the clone's
			// constructor set them.
			for (Type t = type; t != null && Array.IndexOf(bases, t) < 0; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), true))
						r.Add(f);
			return r;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				object v = Copy(f.GetValue(src), map, depth);
				if (v != Skip)
					f.SetValue(dst, v);
			}
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			Object o = v as Object;
			if ((object)o != null)
				return map.TryGetValue(o, out o) ? o : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
				return v;
			if (depth > 10)
				return Skip;
			Array a = v as Array;
			if (a != null)
			{
				if (a.Rank != 1)
					return Skip;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object x = Copy(a.GetValue(i), map, depth + 1);
					if (x == Skip)
						return Skip;
					r.SetValue(x, i);
				}
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object x = Copy(e, map, depth + 1);
					if (x == Skip)
						return Skip;
					r.Add(x);
				}
				return r;
			}
			bool sys = t.Namespace != null && t.Namespace.StartsWith("System");
			if (t.IsValueType && (sys || t.Assembly == typeof(Object).Assembly))
				return v;
			if (t.IsValueType || (!sys && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)))
			{
				object r = New(t);
				CopyFields(v, r, map, depth + 1);
				return r;
			}
			return Skip;
		}

		internal static object New(Type t)
		{
			return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
