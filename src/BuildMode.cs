/// <summary>
/// Build configurations; ProgressionManager.IsUnlocked honors its debug unlock-all flag only in
/// builds that are not final.
/// </summary>
public enum BuildMode
{
	final,
	release,
	debug
}
