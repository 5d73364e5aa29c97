/// <summary>
/// Social actions that can be triggered.
/// </summary>
public enum SocialEventType
{
	Facebook,
	Twitter,
	AskForReview
}
