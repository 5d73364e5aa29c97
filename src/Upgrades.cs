/*
 * Caches six upgrade values read from inventory items, indexed by UpgradeTypes. GetUpgradeValue
 * fills the cache on first use; UpdateUpgradeValues rereads every slot and must be called again
 * for later changes to show.
 */
using UnityEngine;

public static class Upgrades
{
	/// <summary>
	/// Item ids looked up in the inventory, one for each upgrade type.
	/// </summary>
	public const int id_movementSpeed = 1040702906;
	public const int id_rotationSpeed = 629809367;
	public const int id_cashBonus = 811265883;
	public const int id_multiplierBonus = 303675050;
	public const int id_scoreBonus = 854429258;
	public const int id_medalRequirements = 612247314;

	// upgrade floats
	public static float[] upgradeValues = null;

	public static float GetUpgradeValue(UpgradeTypes t)
	{
		if (upgradeValues == null)
			UpdateUpgradeValues();

		return upgradeValues[(int)t];
	}

	public static void UpdateUpgradeValues()
	{
		if (upgradeValues == null)
			upgradeValues = new float[6];

		for (int i = 0; i < upgradeValues.Length; i++)
		{
			UpgradeTypes t = (UpgradeTypes)i;
			UpgradableItemEntry entry = null;

            int upgradeId = -1;
            switch (t)
            {
                case UpgradeTypes.MovementSpeed:
                    upgradeId = id_movementSpeed;
                    break;
                case UpgradeTypes.RotationSpeed:
                    upgradeId = id_rotationSpeed;
                    break;
                case UpgradeTypes.CashBonus:
                    upgradeId = id_cashBonus;
                    break;
			    case UpgradeTypes.MultiplierBonus:
                    upgradeId = id_multiplierBonus;
                    break;
			    case UpgradeTypes.ScoreBonus:
                    upgradeId = id_scoreBonus;
                    break;
			    case UpgradeTypes.MedalRequirements:
                    upgradeId = id_medalRequirements;
                    break;
            }

            // A slot keeps its previous value, 0 when new, if no id matches or the item is not
            // found.
            if (upgradeId != -1)
            {
                entry = InventoryManager.instance.GetUpgradableItemEntry(upgradeId);
                if (entry != null)
                {
                    upgradeValues[i] = entry.GetUpgradeValue();
                }
            }
		}
	}
}
