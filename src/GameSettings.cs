/// <summary>
/// Holds per-platform remote sync base addresses as static fields, set to the same value for iOS
/// and Android.
/// </summary>
public class GameSettings
{
    public static string remoteSyncURL_iOS = "http://remotesync.example/SummitX/remotesync/";
    public static string remoteSyncURL_Android = "http://remotesync.example/SummitX/remotesync/";
}
