// Stands in for UnityEngine.LineRenderer: records its points, widths and colours, draws nothing.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		/// <summary>
		/// Both points start at zero, unlike Unity's default line from (0,0,0) to (0,0,1).
		/// </summary>
		internal Vector3[] positions = new Vector3[2];
		internal Color startColor = Color.white, endColor = Color.white;
		internal float startWidth = 1f, endWidth = 1f;

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}
	}
}
