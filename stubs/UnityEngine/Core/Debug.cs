// Stands in for UnityEngine.Debug: log lines to Console.Out and the registered log callback; drawing and Break do nothing.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { Write("", message, LogType.Log); }
		public static void LogWarning(object message) { Write("WARNING: ", message, LogType.Warning); }
		public static void LogError(object message) { Write("ERROR: ", message, LogType.Error); }
		public static void LogException(Exception exception) { Write("ERROR: ", exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? ""); }

		static void Write(string prefix, object message, LogType type, string stack = null)
		{
			string text = message == null ? "Null" : message.ToString();
			// Unity's own log has no "WARNING: " or "ERROR: " prefix; here the prefix goes only to
			// Console.Out, and the callback gets the bare text.
			Console.Out.WriteLine(prefix + text + (type == LogType.Exception ? "\n" + stack : ""));
			if (Application.logCallback != null)
				Application.logCallback(text, stack ?? Environment.StackTrace, type);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}
}
