/*
 * Singleton accessor for the parent object that DisabledSingleton searches for inactive
 * components.
 */
using UnityEngine;

public class ParentOfDisabled : MonoBehaviour {
	
	public static ParentOfDisabled instance {
		get { return Singleton<ParentOfDisabled>.instance; }
	}

}
