using System;

/// <summary>
/// An equipment slot; its id is the key of EquipmentManager.equipmentSlots.
/// </summary>
[Serializable]
public class EquippableSlot : ManagedEntry
{
	[RequireType(typeof(EquippableItem))]
	public ManagedEntryRef defaultItem;
}
