/*
 * Holds one bit set of Flags, built from the enum or from a raw int and changed by AddFlag and
 * RemoveFlag. Each property reports whether one flag is set.
 */
using System;

/// <summary>
/// The physical traits of one Skater.Loco state, as a set of flags; Skater keeps one per state.
/// </summary>
public class SkState
{
	[Flags]
	public enum Flags
	{
		/// <summary>
		/// Each flag is its own bit, so flags combine: GROUND_SNAPPING | LANDING is 1 + 65536 =
		/// 65537.
		/// </summary>
		GROUND_SNAPPING = 1 << 0,
		ON_BACK_WHEELS = 1 << 1,
		ON_FRONT_WHEELS = 1 << 2,
		IGNORE_GROUND_SNAP_COLLISION = 1 << 3,
		NO_BOARD_ROT_FROM_COLL = 1 << 4,
		HIO = 1 << 5,
		LAUNCHING = 1 << 6,
		VERTICAL = 1 << 7,
		BOARD_HEAD_TRACKING = 1 << 8,
		S_NO_GOOD = 1 << 9,
		NO_GRAV = 1 << 10,
		NO_TURN = 1 << 11,
		STOP_IK = 1 << 12,
		OFF_BOARD = 1 << 13,
		GRINDING = 1 << 14,
		FOOT_TRACKING = 1 << 15,
		LANDING = 1 << 16
	}

	Flags flags;

	public SkState(Flags f)
	{
		flags = f;
	}

	public SkState(int f)
	{
		// The cast keeps every bit given, including bits that no named flag covers.
		flags = (Flags)f;
	}

	public void AddFlag(Flags f)
	{
		flags |= f;
	}

	public void RemoveFlag(Flags f)
	{
		// Only the given bits are cleared; all other flags stay as they were.
		flags &= ~f;
	}

	bool Has(Flags f)
	{
		// True when any of the given bits is set, so a combined mask passes if just one of its
		// flags is present.
		return (flags & f) != 0;
	}

	public bool groundSnapping { get { return Has(Flags.GROUND_SNAPPING); } }
	public bool onBackWheels { get { return Has(Flags.ON_BACK_WHEELS); } }
	public bool onFrontWheels { get { return Has(Flags.ON_FRONT_WHEELS); } }
	public bool ignoreGroundSnapCollision { get { return Has(Flags.IGNORE_GROUND_SNAP_COLLISION); } }
	public bool noBoardRotFromColl { get { return Has(Flags.NO_BOARD_ROT_FROM_COLL); } }
	// HIO: the animation holds the board in the air, so animation may not turn it.
	public bool noBoardRotFromAnim { get { return Has(Flags.HIO); } }
	public bool launching { get { return Has(Flags.LAUNCHING); } }
	public bool vertical { get { return Has(Flags.VERTICAL); } }
	/// <summary>
	/// Reads the BOARD_HEAD_TRACKING bit.
	/// </summary>
	public bool torsoTracking { get { return Has(Flags.BOARD_HEAD_TRACKING); } }
	public bool sNoGood { get { return Has(Flags.S_NO_GOOD); } }
	public bool noGravity { get { return Has(Flags.NO_GRAV); } }
	public bool noTurnInput { get { return Has(Flags.NO_TURN); } }
	public bool turnOffIK { get { return Has(Flags.STOP_IK); } }
	public bool amOffBoard { get { return Has(Flags.OFF_BOARD); } }
	public bool grinding { get { return Has(Flags.GRINDING); } }
	public bool landing { get { return Has(Flags.LANDING); } }
}
