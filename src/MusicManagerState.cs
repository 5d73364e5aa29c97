/// <summary>
/// Music playback phases, numbered 0 to 3 in the order idle, fade in, play, fade out.
/// </summary>
public enum MusicManagerState
{
	Idling  = 0,
	FadingIn = 1,
	Playing = 2,
	FadingOut = 3,
}
