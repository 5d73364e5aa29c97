using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// A named group of AssetManager assets; a bundle one is also downloaded as an asset bundle.
/// </summary>
[Serializable]
public class AssetList
{
	public string name;
	public bool bundle;
	public List<Object> objects = new List<Object>();
}
