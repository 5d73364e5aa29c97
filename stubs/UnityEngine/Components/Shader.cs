// Stands in for UnityEngine.Shader: a named shader and the global LOD limit.
namespace UnityEngine
{
	public class Shader : Object
	{
		public static int globalMaximumLOD { get; set; } = int.MaxValue;
	}
}
