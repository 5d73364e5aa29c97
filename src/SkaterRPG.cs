using UnityEngine;

/// <summary>
/// Every field is static, so one set of stats is shared by all instances and kept across scene
/// loads. The stored copies start equal to the live ones, all at 10.
/// </summary>
public class SkaterRPG : MonoBehaviour {
	
	//--------------------HELD STAT VALUES (SWITCH DEBUG STATS)----------------------
	//this.heldStats is to be used if the user enters debug stats, this way we can store the original stat values and revert them when debug is closed. FP-1043
	//Also, see S3Controller.SetRPGStats where a similar process happens
	internal static int storedSpeedStat = 10;	// slow, fast
	internal static int storedSpinStat = 10; 		// 180s, 360s+
	internal static int storedGrindStat = 10;	// grind, flip
	internal static int storedGroundTrickStat = 10;		// ollie, flip
	internal static int storedAirStat = 10;	// flips, grabs
	internal static int storedToughnessStat = 10; 	// bails, seatbelt
	
	//-----Intrinsic Stat Values--------------------
	//Character intrinsic stats (could be combined with the inventory item intrinsics that are stored in a stat dictionary)
	public static int speedStat = 10;	// slow, fast
	public static int spinStat = 10; 		// 180s, 360s+
	public static int grindStat = 10;	// grind, flip
	public static int groundTrickStat = 10;		// ollie, flip
	public static int airStat = 10;	// flips, grabs
	public static int toughnessStat = 10; 	// bails, seatbelt
}
