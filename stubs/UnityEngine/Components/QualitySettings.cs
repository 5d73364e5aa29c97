// Stands in for UnityEngine.QualitySettings: the project's quality level names and the current level.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static int level = 1;

		// The levels the game selects by name ("low", "high"); the host may set others.
		public static string[] names { get; internal set; } = { "low", "high" };
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = System.Math.Clamp(index, 0, names.Length - 1); }
	}
}
