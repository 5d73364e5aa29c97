/*
 * Serializable array of skin entries: materials and meshes for gear.
 */
using System;

[Serializable]
public class EquippableSkinData
{
	public EquippableSkin[] entries;
}
