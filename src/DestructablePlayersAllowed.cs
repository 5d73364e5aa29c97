/// <summary>
/// Which players may destroy an object: everyone, skiers only, or snowboarders only.
/// </summary>
public enum DestructablePlayersAllowed
{
	AllPlayers = 0,
	SkiersOnly = 1,
	SnowboardersOnly = 2,
}
