using System.Collections.Generic;

/// <summary>
/// Keeps the item equipped in each slot of EquipmentData (each slot starts with its default item)
/// and saves it.
/// </summary>
public class EquipmentManager : Saveable
{
	public enum SlotType
	{
		Character = GameManager.slot_Character,
		Skis = GameManager.slot_Skis,
		Snowboard = GameManager.slot_Snowboard,
	}

	public static EquipmentManager instance
	{
		get
		{
			return Singleton<EquipmentManager>.instance;
		}
	}

	/// <summary>
	/// Item id by slot id.
	/// </summary>
	public Dictionary<int, int> equipmentSlots = new Dictionary<int, int>();

	static EquippableSlot[] Slots()
	{
		EquipmentData data = (EquipmentData)JsonManager.GetJsonData(typeof(EquipmentData));
		return (data == null) ? new EquippableSlot[0] : data.entries;
	}

	/// <summary>
	/// One of each slot's default item.
	/// </summary>
	public Dictionary<int, int> GetDefaultInventory()
	{
		Dictionary<int, int> items = new Dictionary<int, int>();
		foreach (EquippableSlot slot in Slots())
		{
			items[slot.defaultItem] = 1;
		}
		return items;
	}

	public void SetSlot(SlotType slot, ManagedEntryRef item)
	{
		SetSlot((int)slot, item);
	}

	public void SetSlot(int slot, int item)
	{
		equipmentSlots[slot] = item;
	}

	public override void AddDefaults()
	{
		foreach (EquippableSlot slot in Slots())
		{
			AddDictionaryValue(slot.id.ToString(), (int)slot.defaultItem);
		}
	}

	public override void Load()
	{
		foreach (EquippableSlot slot in Slots())
		{
			equipmentSlots[slot.id] = (int)GetDictionaryValue(slot.id.ToString());
		}
	}

	public override void Save()
	{
		foreach (KeyValuePair<int, int> slot in equipmentSlots)
		{
			SetDictionaryValue(slot.Key.ToString(), slot.Value);
		}
	}
}
