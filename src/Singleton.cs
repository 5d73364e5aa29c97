using UnityEngine;

// The scene's one component of type T, cached; found again when the cached one is gone.
public class Singleton<T> where T : Component
{
	private static T sInstance = null;

	public static T instance
	{
		get {
			if (sInstance == null) {
				sInstance = Object.FindObjectOfType(typeof(T)) as T;
			}
			return sInstance;
		}
	}

	// The cached component only, without a search.
	public static T instanceNoFind
	{
		get { return sInstance; }
		set { sInstance = value; }
	}
}
