/*
 * Six upgrade kinds; NUM_UPGRADES equals six, one past ScoreBonus's successor.
 */
using UnityEngine;

public enum UpgradeTypes { MovementSpeed, RotationSpeed, CashBonus, MultiplierBonus, ScoreBonus, MedalRequirements, NUM_UPGRADES };
