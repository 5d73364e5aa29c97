/// <summary>
/// Object categories a trick goal can target, numbered from zero starting with Jumps.
/// </summary>
public enum GoalTrickObjectType
{
	Jumps = 0,
	Rails,
	Destructables,
	SkierSecret,
	SnowboarderSecret
}
