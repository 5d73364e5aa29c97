using System;

/// <summary>
/// Names an asset for AssetManager.GetAsset; converts to and from the name.
/// </summary>
[Serializable]
public class AssetManagerRef
{
	public string name;

	public static explicit operator AssetManagerRef(string name)
	{
		AssetManagerRef r = new AssetManagerRef();
		r.name = name;
		return r;
	}

	public static implicit operator string(AssetManagerRef r)
	{
		return ((object)r == null) ? null : r.name;
	}
}
