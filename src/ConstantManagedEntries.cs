/// <summary>
/// Ids of localized strings for dialogs (plain numbers of this project's data).
/// </summary>
public static class ConstantManagedEntries
{
	public const int yes = 201;
	public const int no = 202;
	public const int cancel = 203;
	public const int retry = 204;
	public const int loadingMessages = 205;
	public const int noInternetDialogMessageText = 206;
	public const int noInternetDialogMessageTitle = 207;
	public const int loginFailedMessageText = 208;
	public const int loginFailedMessageTitle = 209;
	public const int statusUpdatedMessageText = 210;
	public const int statusUpdatedMessageTitle = 211;
	public const int fialedToUpdateStatusMessageText = 212;
	public const int fialedToUpdateStatusMessageTitle = 213;
}
