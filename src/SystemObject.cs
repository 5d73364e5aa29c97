/*
 * Exposes two parameterless static methods callable without an instance.
 */
using UnityEngine;

public class SystemObject : MonoBehaviour
{
	public static void RefreshAssets()
	{
	}
	
	public static void SwitchToIphone()
	{
	}
}
