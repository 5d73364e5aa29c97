/// <summary>
/// Separates ordinary challenges from achievements; values are 0 and 1 respectively.
/// </summary>
public enum ChallengeType
{
	Challenge,
	Achievement
}
