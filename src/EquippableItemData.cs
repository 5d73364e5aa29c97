/*
 * Serializable array holding the game data's equippable item entries.
 */
using System;

[Serializable]
public class EquippableItemData
{
	public EquippableItem[] entries;
}
