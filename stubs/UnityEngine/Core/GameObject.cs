// Stands in for UnityEngine.GameObject: components, active flags, tags and layers, finding by name/path/tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true, asset;
		readonly Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			_transform = (Transform)Add(typeof(Transform));
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		/// <summary>
		/// This accepts any int, unlike Unity, which allows only layers 0 to 31 and reports an
		/// error for any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted, unlike Unity, which reports an error when a tag is not defined
		/// in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string tag) { return this.tag == tag; }

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return Active(true); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		internal bool Active(bool inScene)
		{
			for (GameObject g = this; ; g = g._transform.parentRaw.gameObject)
			{
				if (!g.selfActive || g.dead)
					return false;
				if (g._transform.parentRaw == null)
					return !(inScene && g.asset);
			}
		}

		public void SetActive(bool value)
		{
			if (selfActive == value)
				return;
			selfActive = value;
			Refresh();
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Component t in GetComponentsInChildren(typeof(Transform), true))
				t.gameObject.selfActive = state;
			Refresh();
		}

		internal void Refresh()
		{
			foreach (Component c in components.ToArray())
				if (c is Behaviour)
					((Behaviour)c).Refresh();
			foreach (Transform ch in _transform.children.ToArray())
				ch.gameObject.Refresh();
		}

		internal void Kill(bool messages)
		{
			foreach (Transform ch in _transform.children.ToArray())
				ch.gameObject.Kill(messages);
			foreach (Component c in components.ToArray())
				c.Kill(messages);
			Forget();
		}

		internal Component Add(Type type)
		{
			GameObject prev = Component.constructing;
			Component.constructing = this;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				if (c is Behaviour)
					PlayerLoop.Activate((Behaviour)c);
				return c;
			}
			finally
			{
				Component.constructing = prev;
			}
		}

		public Component AddComponent(Type componentType)
		{
			// Only the first type of each RequireComponent is honoured here, unlike Unity, whose
			// attribute can name up to three types (m_Type0 to m_Type2) and adds each one that is
			// missing.
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			return Add(componentType);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.dead && type.IsInstanceOfType(c))
					return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }

		public Component[] GetComponents(Type type) { return Collect(type, true, false).ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(Collect(typeof(T), true, false)); }

		public Component GetComponentInChildren(Type type)
		{
			List<Component> r = Collect(type, false, true);
			return r.Count > 0 ? r[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, includeInactive, true).ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(Collect(typeof(T), includeInactive, true)); }

		List<Component> Collect(Type type, bool inactive, bool deep)
		{
			List<Component> r = new List<Component>();
			if (inactive || Active(false))
				Collect(type, inactive, deep, r);
			return r;
		}

		void Collect(Type type, bool inactive, bool deep, List<Component> r)
		{
			if (!inactive && !selfActive)
				return;
			foreach (Component c in components)
				if (!c.dead && type.IsInstanceOfType(c))
					r.Add(c);
			if (deep)
				foreach (Transform ch in _transform.children)
					ch.gameObject.Collect(type, inactive, true, r);
		}

		internal static T[] Cast<T>(List<Component> l)
		{
			T[] r = new T[l.Count];
			for (int i = 0; i < r.Length; i++)
				r[i] = (T)(object)l[i];
			return r;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!MonoBehaviour.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (Object o in all)
			{
				GameObject g = o as GameObject;
				if (g == null || !g.activeInHierarchy || g.name != path[path.Length - 1])
					continue;
				Transform t = g._transform;
				int i = path.Length - 1;
				while (i > 0 && t.parentRaw != null && t.parentRaw.name == path[i - 1])
				{
					t = t.parentRaw;
					i--;
				}
				if (i == 0 && (!name.StartsWith("/") || t.parentRaw == null))
					return g;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] r = FindGameObjectsWithTag(tag);
			return r.Length > 0 ? r[0] : null;
		}

		/// <summary>
		/// A tag that is not defined simply yields an empty array in this stub, unlike Unity, which
		/// throws a UnityException for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> r = new List<GameObject>();
			foreach (Object o in all)
				if (o is GameObject && ((GameObject)o).tag == tag && ((GameObject)o).activeInHierarchy)
					r.Add((GameObject)o);
			return r.ToArray();
		}
	}
}
