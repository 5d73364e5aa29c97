// Stands in for UnityEngine.MonoBehaviour: coroutines, and the messages (Awake, Update, OnTriggerEnter ...) found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal bool started;

		public MonoBehaviour() { PlayerLoop.behaviours.Add(this); }

		public bool useGUILayout { get; set; } = true;
		public static void print(object message) { Debug.Log(message); }

		internal static MethodInfo Method(Type type, string name, int argc)
		{
			MethodInfo r;
			if (methods.TryGetValue((type, name, argc), out r))
				return r;
			for (Type t = type; r == null && t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc)
						r = m;
			return methods[(type, name, argc)] = r;
		}

		static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static object Message(object target, string name)
		{
			MethodInfo m = Method(target.GetType(), name, 0);
			return m == null ? null : Call(target, m, null);
		}

		internal static bool SendMessageTo(GameObject go, string method, object arg)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.dead || !mb._enabled)
					continue;
				MethodInfo m = Method(c.GetType(), method, 1);
				if (m != null)
					Call(c, m, new object[] { arg });
				else if ((m = Method(c.GetType(), method, 0)) != null)
					Call(c, m, null);
				any |= m != null;
			}
			return any;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Method(GetType(), methodName, value == null ? 0 : 1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Coroutine.Start(this, (IEnumerator)m.Invoke(this, value == null ? null : new object[] { value }), methodName);
		}

		public void StopCoroutine(string methodName) { Stop(c => c.name == methodName); }
		public void StopCoroutine(IEnumerator routine) { Stop(c => c.root == routine); }
		public void StopAllCoroutines() { Stop(c => true); }

		void Stop(Predicate<Coroutine> which)
		{
			foreach (Coroutine c in Coroutine.running.ToArray())
				if (c.owner == (object)this && which(c))
					c.Stop();
		}
	}
}
