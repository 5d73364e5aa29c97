/// <summary>
/// Lists character attributes, numbered from HP at zero through XPGain at thirteen.
/// </summary>
public enum Stats
{
	HP,
	FFHP,
	Armor,
	FFrecharge,
	FFdelay,
	
	CritAvoid,
	PoisonResist,
	
	LightCrit,
	LightDamage,
	HeavyCrit,
	HeavyDamage,
	
	Refire,
	MoveSpeed,
	XPGain
}
