/*
 * Derives the player's server identity from the Facebook profile. When myFacebookEntry is set, the
 * user name is "FB" plus the Facebook id and the password is the Md5 of that id. When it is not
 * set, the visible name and user name are both "guest".
 */
using UnityEngine;


public class ParseUser
{
	public ParseUser(){}
	
	public string username = string.Empty;
	public string password = string.Empty;
	
	static string _FacebookId = string.Empty;
	static string _ParseFacebookUserName = string.Empty;
	static string _ParseFacebookPassword = string.Empty;

	// currently assumes they are logged on.
	internal static string parseVisualName{
		get{
			if(LoginFacebookMe.myFacebookEntry != null){
				return LoginFacebookMe.myFacebookEntry.name;
			}
			else {
				return "guest";
			}
		}
	}
	// currently assumes they are logged on.
	internal static string parseUserName{
		get{
			if(LoginFacebookMe.myFacebookEntry != null){
				return ParseFacebookUserName;
			}
			else {
				return "guest";
			}
		}
	}
	
	internal static string FacebookId{
		get{
			// The id is read on first use and cached in a static field, so myFacebookEntry must be
			// set by the first call and later changes to it are not seen.
			if(string.IsNullOrEmpty(_FacebookId)){
				return _FacebookId = LoginFacebookMe.myFacebookEntry.id;
			}
			return _FacebookId;
		}
	}
	
	internal static string ParseFacebookUserName{
		get{
			if(string.IsNullOrEmpty(_ParseFacebookUserName)){
				_ParseFacebookUserName = "FB" + FacebookId;
			}
			return _ParseFacebookUserName;
		}
	}
	internal static string ParseFacebookPassword{
		get{
			if(string.IsNullOrEmpty(_ParseFacebookPassword)){
				_ParseFacebookPassword = EncryptedPlayerPrefs.Md5(FacebookId);
			}
			return _ParseFacebookPassword;
		}
	}

	public string objectId = string.Empty;
}
