/*
 * Stores a list of Unity objects as a ScriptableObject asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class BundleContents : ScriptableObject
{
	public List<Object> assets = new List<Object>();
}
