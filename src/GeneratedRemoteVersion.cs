/// <summary>
/// Build-time constants holding a remote version number and the engine version string, read
/// statically.
/// </summary>
public class GeneratedRemoteVersion
{
	public static int version = 174;
	public static string unityVersion = "3.5.6f4";
}
