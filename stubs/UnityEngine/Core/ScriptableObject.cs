// Stands in for UnityEngine.ScriptableObject: data assets made by CreateInstance (Awake and OnEnable on creation).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject o = Make(type);
			o.Wake();
			return o;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		internal static ScriptableObject Make(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }

		internal void Wake()
		{
			MonoBehaviour.Message(this, "Awake");
			MonoBehaviour.Message(this, "OnEnable");
		}
	}
}
