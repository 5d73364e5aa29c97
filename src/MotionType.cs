/// <summary>
/// Serializable choice between a walk-cycle motion and a grounded motion.
/// </summary>
[System.Serializable]
public enum MotionType
{
	WalkCycle,
	Grounded
}
