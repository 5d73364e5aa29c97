using UnityEngine;

/// <summary>
/// The 16:10 ratio matches a 1600x1000 screen; 4:3 is 0 and is the default.
/// </summary>
public enum aspectRatioEnum {	
	Ratio_4_by_3, //CRT
	Ratio_16_by_9, //Widescreen
	Ratio_16_by_10, //Widescreen 1600x1000
}
