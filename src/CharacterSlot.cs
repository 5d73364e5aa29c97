/// <summary>
/// Slots an item can occupy; None is -1 so Head starts at 0, and All, placed last, follows every
/// real slot.
/// </summary>
public enum CharacterSlot
{
	None = -1,
	Head,
	Torso,
	Hands,
	Bottoms,
	Back,
	Tops,
	Eyes,
	Board,
	Wheels,
	Trucks,
	Hats,
	Shoes,
	Hair,
	Faces,
	Tank,
	TShirt,
	MidSleeve,
	LongSleeve,
	MidLengthShorts,
	ShortShorts,
	ShortsSocks,
	Capri,
	HatHair,
	HoodieHair,
	HatAndHoodieHair,
    Gear,
    Sunglasses,
    Buffs,
    SubItem,
    Trick,
    BoardSkin,
	All
}
