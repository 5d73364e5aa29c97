/// <summary>
/// Holds the build platform as a mutable static, defaulting to Android.
/// </summary>
public class BuildCurrent
{
    public static BuildPlatform platform = BuildPlatform.Android;
}
