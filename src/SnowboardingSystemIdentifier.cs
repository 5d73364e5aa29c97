using UnityEngine;

public class SnowboardingSystemIdentifier : SystemIdentifier
{
	public override bool IsLowEndGraphicsDevice ()
	{
		// Once an override is set, it wins over the device check in both directions.
		CheckGraphicsOverride () ;
		
		if ( graphicsOverrideSet )
		{
			return !graphicsOverrideToHighEnd ;
		}
		return isDefaultAndroidGraphicsLowEnd();		
	}
	
	private bool isDefaultAndroidGraphicsLowEnd()
	{
		if (Util.GetAndroidVersion() < 0f)
		{
			//if android version is below zero, bail early (as we are most likely not on android).
			return false;
		}
		
		// Android 2.2 and older count as low end. Newer versions count as high end, except the one
		// model named below.
		if ( Util.GetAndroidVersion() > 2.2 )
		{
			//check if the Nexus S, if so return it as lower end
			if (SystemInfo.deviceModel == "samsung Nexus S")
				return true;
			
			//otherwise return them as being high end
			return false;
		}
		else
		{			
			//otherwise return that they are lowend.
			return true;
		}
	}
	
	public override void SetupShaderLOD ()
	{
		if ( IsLowEndGraphicsDevice() )
		{
			// Subshaders with an LOD above this cap are skipped.
			Shader.globalMaximumLOD = 9000 ;
			Util.SetQualityLevel("low") ;
		}
		else
		{
			Shader.globalMaximumLOD = int.MaxValue ;
			Util.SetQualityLevel("high") ;
		}
	}
}
