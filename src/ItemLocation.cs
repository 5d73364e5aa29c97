/// <summary>
/// Where an item is held. The numbers are fixed and may be stored, so existing values must not
/// change.
/// </summary>
public enum ItemLocation
{
	Player			= 0,	// general term for not in the inventory, e.g. skater
	Armory			= 1,	// armory (displays both items in cargo and on skaters)
	Cargo			= 2,	// cargo bin item
	Ship			= 3,	// ship  
	Shop			= 4,	// shop item
	Buff			= 5,	// buff
	Duffle			= 6,	// duffle - not implemented
	Buyback 		= 7,	// buyback
	Mailbox 		= 8,	// mailbox
	Visual			= 9,	// visual slots (skater display window)
	Talent			= 10,	// talents
	CashShop		= 11,	// cash shop item
	CashBank        = 12,	// real world cash bank items
    PlayerGrabHandle = 13,	// player item in grab handle window
	FriendsList		= 14,   // for friends lists
    LongtermBuffs   = 15,   // place to store longterm buffs
    CraftResults    = 16,   // items created by crafting.  When created they go into the ArmoryScreen, but once applied should be displayed in the craft results screen
	SpecialTradeIns = 17,   // items generated for special trade ins.  once generated they go into the armory too, so they are cloned before going in here
	VariablePart	= 18 // for variable (customizable) parts
}
