using System;

/// <summary>
/// An item that fills an equipment slot.
/// </summary>
[Serializable]
public class EquippableItem : Item
{
	[RequireType(typeof(EquippableSlot))]
	public ManagedEntryRef slot;
}
