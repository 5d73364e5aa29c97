/// <summary>
/// Damage and effect kinds; None is -1, and NumDamageTypes, placed last, equals the count of kinds
/// from Any on.
/// </summary>
public enum DamageType
{
	None	= -1,
	Any,
	Impact,
	Piercing,
	Radiation,
	Electric,
	Push,
	Pull,
	Pop,
	Healing,
	HealingHP,
	HealingFF,
	Bleed,
	Burn,
	Freeze,
	Corrode,
	Poison,
	HoT,
	HoTHP,
	HoTFF,
	Taunt,
	Slow,
	Immobilize,
	Stun,
	Fear,
	Control,
	NumDamageTypes,
}
