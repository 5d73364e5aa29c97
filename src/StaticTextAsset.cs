/// <summary>
/// Ids of localized strings for login and loading (plain numbers of this project's data).
/// </summary>
public static class StaticTextAsset
{
	public const int Connecting = 221;
	public const int ConnectionError = 222;
	public const int ConnectionErrorTitle = 223;
	public const int GoAsGuest = 224;
	public const int OkRetry = 225;
	public const int SigningIn = 226;
	public const int UpdatingAssets = 227;
}
