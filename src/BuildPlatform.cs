/// <summary>
/// Build targets a project can be built for, as plain enum values.
/// </summary>
public enum BuildPlatform
{
	StandaloneWindows,
	StandaloneOSXIntel,
	WebPlayer,
	iPhone,
	Android
}
