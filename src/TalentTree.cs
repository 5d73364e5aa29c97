/// <summary>
/// Names nine talent trees; NumTrees equals nine, their count.
/// </summary>
public enum TalentTree
{
	LightWeapons,
	MediumWeapons,
	HeavyWeapons,
	EnergyWeapons,
	RangedCombat,
	MeleeWeapons,
	Guardian,
	TacticalSupport,
	Toughness,
	NumTrees,
}
