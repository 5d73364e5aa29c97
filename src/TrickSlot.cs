/*
 * Names trick slots: seven movement slots, six L and R buttons, their tweaked forms, and paired
 * doubles.
 */
using UnityEngine;

public enum TrickSlot
 {
	None = -1,
	
	Spin,
	Flip,
	Roll,
	Carving,
	Jumping,
	Landing,
	AirControl,
	
	L1,
	L2,
	L3,
	R1,
	R2,
	R3,
	
	L1_Tweaked,
	L2_Tweaked,
	L3_Tweaked,
	R1_Tweaked,
	R2_Tweaked,
	R3_Tweaked,
	
	Double_L1_R1,
	Double_L1_R2,
	Double_L1_R3,
	Double_L2_R1,
	Double_L2_R2,
	Double_L2_R3,
	Double_L3_R1,
	Double_L3_R2,
	Double_L3_R3,
	
	Double_L1_R1_Tweaked,
	Double_L1_R2_Tweaked,
	Double_L1_R3_Tweaked,
	Double_L2_R1_Tweaked,
	Double_L2_R2_Tweaked,
	Double_L2_R3_Tweaked,
	Double_L3_R1_Tweaked,
	Double_L3_R2_Tweaked,
	Double_L3_R3_Tweaked,

	/// <summary>
	/// TotalTrickSlots equals 37 because None is -1, so it counts every slot from Spin.
	/// </summary>
	TotalTrickSlots,
};
