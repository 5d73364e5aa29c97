/// <summary>
/// Medal tiers valued 0 to 3; ProgressionManager treats any value other than None as unlocking the
/// next level.
/// </summary>
public enum Medal
{
	None	= 0,
	Bronze	= 1,
	Silver	= 2,
	Gold	= 3
}
