using UnityEngine;

public class ReviewManager : Saveable {
	
	/// <summary>
	/// Stays false on amazonIAP builds, so both prompt methods do nothing there.
	/// </summary>
	static bool initialized = false;
	
	public static ReviewManager instance {
		get {
			return Singleton<ReviewManager>.instance;
		}
	}
	
	public override void Init ()
	{
		if (MasterObject.build.amazonIAP) {
			// don't have amazon reviews (well, we could...it would be a link to our app store listing!)
			// just don't do them for that build if amazonIAP.
			return;
		}
		
		data = (ReviewSettingsData) JsonManager.GetJsonData(typeof(ReviewSettingsData));
		if (data == null) {
			GeneratedPlugin.DebugLogError("unable to get assets/template/resources/review_settings.json.txt");
		}
		
		initialized = true;
	}

	
	/// <summary>
	/// Static and shared by both prompt methods; filled only by Init.
	/// </summary>
	static ReviewSettingsData data;
	
	
	/// <summary>
	/// Prompts only once the launch-count and hours-between-prompts settings from data allow it.
	/// </summary>
	public static void AskForReview() {
		if (!initialized) {
			return;
		}
		
		// if the below line redlines, goto ProjectSettings->GeneratedPlugin.Player... and
		// Edit->EtceteraAndroidPlugin->SetupAndroid and make sure that they are up to date with the settings
		// in the actual library
		EtceteraAndroid.askForReview(data.launchCount, 0, data.hoursBetweenPrompts, Util.GetLocalizedString(data.title), Util.GetLocalizedString(data.message), MasterObject.build.amazonIAP);
	}
	
	/// <summary>
	/// Shows the prompt immediately, ignoring the launch and timing settings.
	/// </summary>
	public static void AskForReviewNow() {
		if (!initialized) {
			return;
		}
		
		// if the below line redlines, goto ProjectSettings->GeneratedPlugin.Player... and
		// Edit->EtceteraAndroidPlugin->SetupAndroid and make sure that they are up to date with the settings
		// in the actual library
		EtceteraAndroid.askForReviewNow(Util.GetLocalizedString(data.immediateTitle), Util.GetLocalizedString(data.immediateMessage), MasterObject.build.amazonIAP);
	}
}
