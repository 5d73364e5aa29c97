// Stands in for UnityEngine.GUILayout: labels and buttons go through GUI's record; layout is ignored.
namespace UnityEngine
{
	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.drawn.Add(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Press(text); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
	}
}
