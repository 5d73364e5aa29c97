// Stands in for UnityEngine.AndroidJavaClass: a Java class reference that answers nothing.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
