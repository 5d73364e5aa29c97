/// <summary>
/// Categories of in-game message: system notices, and friend help requests and rewards.
/// </summary>
public enum MessageType
{
	SystemMessage,
    HelpFriendRequest,
	HelpFriendReward
}
