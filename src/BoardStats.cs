using UnityEngine;

/// <summary>
/// Per-board tunables, each scaled from its level-1 to its level-100 value by the rider's stat
/// (sqrt(stat)/10, as Riding does).
/// </summary>
public class BoardStats : MonoBehaviour
{
	public float kickLevel1 = 10f;
	public float kickLevel100 = 15f;
	public float airControlLevel1 = 0.2f;
	public float airControlLevel100 = 0.4f;
	public float recoverSpeedLevel1 = 0.5f;
	public float recoverSpeedLevel100 = 1f;

	static float Level(float level1, float level100, int stat)
	{
		return level1 + (level100 - level1) * Mathf.Sqrt(stat) / 10f;
	}

	/// <summary>
	/// Speed the rider kicks up to from slow; Riding uses it as kick boost and glide speed.
	/// </summary>
	public float SlowToFastAccelerationKick()
	{
		return Level(kickLevel1, kickLevel100, SkaterRPG.speedStat);
	}

	/// <summary>
	/// Share of the horizontal speed that a sideways tilt in the air adds across the travel.
	/// </summary>
	public float GetAirControlVelBoost()
	{
		return Level(airControlLevel1, airControlLevel100, SkaterRPG.airStat);
	}

	/// <summary>
	/// Share of a spawn point's speed kept on a respawn.
	/// </summary>
	public float RecoverSpeedPercent()
	{
		return Level(recoverSpeedLevel1, recoverSpeedLevel100, SkaterRPG.toughnessStat);
	}
}
