using UnityEngine;

// WARNING - this makes no attempt to create an object of the desired type if it 
// doesn't exist

public class DisabledSingleton<T> where T : Component
{
	/// <summary>
	/// Set only when exactly one match is found, so a failed lookup searches and logs again on the
	/// next access.
	/// </summary>
	private static T sInstance = null;
	
	public static T instance 
	{
		get {
			if (sInstance == null) {
				// since the component is disabled Find will not work, so search the children including inactive ones
				if (ParentOfDisabled.instance != null) {
					// Passing true includes inactive children, which is how disabled components
					// are found.
					var components = ParentOfDisabled.instance.GetComponentsInChildren(typeof(T), true);
					if (components.Length != 1) {
						GeneratedPlugin.DebugLogError("expecting there to be 1 " + typeof(T) + " singleton, found " + components.Length + " instead");
					}
					else {
						sInstance = components[0] as T;
					}
				}
				else {
					GeneratedPlugin.DebugLogWarning("ParentOfDisabled.instance was null?");
				}
			}
			
			return sInstance;
		}
	}
}
