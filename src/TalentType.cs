/*
 * Classifies talents; None is -1, so Ability starts at zero.
 */
using UnityEngine;

public enum TalentType
{
	None = -1,
	Ability,
	Passive,
	Proficiency,
	
	HeavyWeapons,
	MediumWeapons,
	LightWeapons,
	EnergyWeapons,
	
	MeleeWeapons,
}
