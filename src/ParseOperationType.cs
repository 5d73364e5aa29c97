/// <summary>
/// How a request is handled.
/// </summary>
public enum ParseOperationType
{
	Normal, // no special handling
	User,   // special handling for User API - sets username and email and sends them in raw
	Login   // special handling for Login API - sends username and password in raw
}
