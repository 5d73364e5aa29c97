using System;
using UnityEngine;

/// <summary>
/// Gear that changes the rider's model: a material, and for a board its regular and fakey meshes.
/// </summary>
[Serializable]
public class EquippableSkin : EquippableItem
{
	[RequireType(typeof(Material))]
	public AssetManagerRef material;

	[RequireType(typeof(Mesh))]
	public AssetManagerRef mesh;

	[RequireType(typeof(Mesh))]
	public AssetManagerRef mesh_alt;
}
