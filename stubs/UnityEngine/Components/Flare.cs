// Stands in for UnityEngine.Flare: a lens flare asset with no image.
namespace UnityEngine
{
	public class Flare : Object
	{
	}
}
