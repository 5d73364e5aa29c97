/// <summary>
/// Kinds of content bundle: a level, general assets, or music.
/// </summary>
public enum BundleType
{
	Level,
	Assets,
	Music
}
