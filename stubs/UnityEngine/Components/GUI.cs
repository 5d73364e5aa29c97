// Stands in for UnityEngine.GUI (immediate mode): records the labels drawn each frame and answers queued clicks.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public delegate void WindowFunction(int id);

		static readonly List<string> clicks = new List<string>();
		internal static readonly List<string> drawn = new List<string>();

		public static Color color { get; set; } = Color.white;

		// A following GUI.Button or GUILayout.Button with this label returns true once.
		public static void QueueClick(string label) { clicks.Add(label); }

		internal static void BeginFrame() { drawn.Clear(); }

		internal static bool Press(string label)
		{
			drawn.Add(label);
			return clicks.Remove(label);
		}

		public static void Label(Rect position, string text) { drawn.Add(text); }
		public static bool Button(Rect position, string text) { return Press(text); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			drawn.Add(text);
			func(id);
			return clientRect;
		}

		public static void DragWindow() { }
	}
}
