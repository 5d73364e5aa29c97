/*
 * Reports device facts for quality and layout choices through a singleton. Virtual hooks here
 * return defaults: not low end, not low memory, full shader LOD. ToggleQualityLevel reads the
 * stored graphics override once, then stores a new value derived from IsLowEndGraphicsDevice and
 * reapplies shader LOD. Resolution checks compare pixel sizes, and the phone guess is computed on
 * first request and reused.
 */
using UnityEngine;

public class SystemIdentifier : MonoBehaviour {
	
	// Singleton reference
	public static SystemIdentifier instance {
		get {
			return Singleton<SystemIdentifier>.instance;
		}
	}
	
	/// <summary>
	/// Lazy-load flag for the two fields below, which mirror the stored preference: -1 means no
	/// override, 1 means high end, and any other stored value means low end.
	/// </summary>
	protected static bool hasCheckedGraphicsOverride = false;
	protected static bool graphicsOverrideSet;
	protected static bool graphicsOverrideToHighEnd;
	
	public static void ToggleQualityLevel() {
        CheckGraphicsOverride();
        // The new override is high end exactly when the device counts as low end.
        bool overrideToHighEnd = instance.IsLowEndGraphicsDevice();
		
		PlayerPrefs.SetInt("HIGH_END_GRAPHICS_OVERRIDE", overrideToHighEnd ? 1 : 0);
		
		graphicsOverrideSet = true;
		graphicsOverrideToHighEnd = overrideToHighEnd;
		
		instance.SetupShaderLOD();
	}
	
	protected static void CheckGraphicsOverride() {
        if (hasCheckedGraphicsOverride == false) {
			hasCheckedGraphicsOverride = true;
			// Default -1 means the key was never written.
			int value = PlayerPrefs.GetInt("HIGH_END_GRAPHICS_OVERRIDE", -1);
			graphicsOverrideSet = value != -1;
			graphicsOverrideToHighEnd = value == 1;
		}
	}
	
	public virtual void LogSystemInfo()
	{
		// Writes one line per property, and GeneratedPlugin.DebugLog receives the whole multi-line
		// string at once.
		GeneratedPlugin.DebugLog (
			"SystemInfo.deviceModel "			+ SystemInfo.deviceModel		 			+ "\n" +
			"SystemInfo.deviceName "			+ SystemInfo.deviceName					+ "\n" +
			"SystemInfo.deviceUniqueIdentifier "+ SystemInfo.deviceUniqueIdentifier		+ "\n" +
			"SystemInfo.deviceUniqueIdentifier "+ SystemInfo.deviceUniqueIdentifier		+ "\n" +
			"SystemInfo.graphicsDeviceID "		+ SystemInfo.graphicsDeviceID				+ "\n" +
			"SystemInfo.graphicsDeviceName "	+ SystemInfo.graphicsDeviceName			+ "\n" +
			"SystemInfo.graphicsDeviceVendor "	+ SystemInfo.graphicsDeviceVendor			+ "\n" +
			"SystemInfo.graphicsDeviceVendorID "+ SystemInfo.graphicsDeviceVendorID		+ "\n" +
			"SystemInfo.graphicsDeviceVersion "	+ SystemInfo.graphicsDeviceVersion			+ "\n" +
			"SystemInfo.graphicsMemorySize "	+ SystemInfo.graphicsMemorySize			+ "\n" +
			"SystemInfo.graphicsPixelFillrate "	+ SystemInfo.graphicsPixelFillrate			+ "\n" +
			"SystemInfo.graphicsShaderLevel "	+ SystemInfo.graphicsShaderLevel			+ "\n" +
			"SystemInfo.operatingSystem "		+ SystemInfo.operatingSystem				+ "\n" +
			"SystemInfo.processorCount "		+ SystemInfo.processorCount				+ "\n" +
			"SystemInfo.processorType "			+ SystemInfo.processorType					+ "\n" +
			"SystemInfo.supportsImageEffects "	+ SystemInfo.supportsImageEffects			+ "\n" +
			"SystemInfo.supportsRenderTextures "+ SystemInfo.supportsRenderTextures		+ "\n" +
			"SystemInfo.supportsShadows "		+ SystemInfo.supportsShadows				+ "\n" +
			"SystemInfo.supportsVertexPrograms "+ SystemInfo.supportsVertexPrograms		+ "\n" +
			"SystemInfo.systemMemorySize "		+ SystemInfo.systemMemorySize				+ "\n" +
			
			"Screen.width "						+ Screen.width								+ "\n" +
			"Screen.height "					+ Screen.height							+ "\n" +
			"Application.internetReachability "	+ Application.internetReachability			+ "\n" 
		);
	}
	
	public virtual bool IsLowEndGraphicsDevice() {
		return false;
	}
	
	public virtual void SetupShaderLOD() {
		// Default to full quality
		Shader.globalMaximumLOD = int.MaxValue;
	}
	
	public virtual bool IsLowMemoryDevice() {
		return false;
	}

	// determine if the device is an iPad
	public bool IsIpadResolution() 
	{
		// When a main camera exists, its pixel size replaces the screen size. Only 1024 wide by
		// 768 high matches, so 768x1024 returns false.
		float resolutionMinDimension = (float)Screen.width;
		float resolutionMaxDimension = (float)Screen.height;
		
		if(Camera.mainCamera != null)
		{
			resolutionMinDimension = (float)Camera.mainCamera.pixelWidth;
			resolutionMaxDimension = (float)Camera.mainCamera.pixelHeight;
		}		

		if (resolutionMinDimension == 1024 && resolutionMaxDimension == 768) 
		{			
			return true;
		}
		
		return false;
	}

	// determine if the device is a retina iPhone
	public bool IsRetinaResolution() 
	{
		float resolutionMinDimension = (float)Screen.width;
		float resolutionMaxDimension = (float)Screen.height;

		if(Camera.mainCamera != null)
		{
			resolutionMinDimension = (float)Camera.mainCamera.pixelWidth;
			resolutionMaxDimension = (float)Camera.mainCamera.pixelHeight;
		}
		
		// Same camera-over-screen rule as above; only 960 wide by 640 high matches.
		if (resolutionMinDimension == 960 && resolutionMaxDimension == 640)
		{
			return true;
		}
		
		return false;
	}

	// determine if the device is a 3GS
	public bool Is3GSResolution()
	{
		float resolutionMinDimension = (float)Screen.width;
		float resolutionMaxDimension = (float)Screen.height;
		
		if(Camera.mainCamera != null)
		{
			resolutionMinDimension = (float)Camera.mainCamera.pixelWidth;
			resolutionMaxDimension = (float)Camera.mainCamera.pixelHeight;
		}		
		
		// Matches only 480 wide by 320 high.
		if (resolutionMinDimension == 480 && resolutionMaxDimension == 320)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Cache for IsPhoneBestGuess, held per instance, unlike the static override flags.
	/// </summary>
	private bool haveDeterminedPhoneGuess = false;
	private bool isPhoneBestGuess = false;

	public bool IsPhoneBestGuess()
	{
		if (haveDeterminedPhoneGuess == false)
		{
			isPhoneBestGuess = DeterminePhoneBestGuess();
			haveDeterminedPhoneGuess = true;
		}

		return isPhoneBestGuess;
	}

	

	public bool DeterminePhoneBestGuess()
	{
		// Any screen under 500 pixels high counts as a phone on every platform, e.g. one 320 high.
		if (Screen.height < 500)
		{
			return true;
		}

		// On Android the guess uses physical density read through JNI from the current activity's
		// default display.
		if (Application.platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaClass cls = new AndroidJavaClass("android.util.DisplayMetrics"))
			using (AndroidJavaObject displayMetricsObject = new AndroidJavaObject( "android.util.DisplayMetrics" ))
    		using (AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity")) // reference to activity instance 
    		using (AndroidJavaObject windowManagerObject = context.Call<AndroidJavaObject>("getWindowManager"))
    		using (AndroidJavaObject displayObject = windowManagerObject.Call<AndroidJavaObject>("getDefaultDisplay"))
			{
				displayObject.Call("getMetrics", displayMetricsObject); // this is the call that fills the display metrics object
				float xdpi = displayMetricsObject.Get<float>("xdpi"); 
				float ydpi = displayMetricsObject.Get<float>("ydpi"); 
				// The smaller of the two densities is used, which gives the larger inch figure.
				float smallDpi = xdpi;
				if (ydpi < xdpi)
				{
					smallDpi = ydpi;
				}

				// Screen height in inches from the smaller density; e.g. 1280 px at 320 dpi gives
				// 4.0, which is not below 4, so this falls through and returns false.
				float diagInches = Screen.height / smallDpi;
				if (diagInches < 4.0f)
				{
					return true;
				}
			}
		}

		// Reached for tall screens off Android, or Android screens at least 4 inches high.
		return false;
	}
}
