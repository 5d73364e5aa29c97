/// <summary>
/// Limits which tricks count toward a goal: any, jumps only, or rails only.
/// </summary>
public enum GoalTrickLimitation
{
	NoLimitation,
	JumpsOnly,
	RailsOnly
}
