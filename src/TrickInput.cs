/*
 * Names trick input sequences over A to D, grouped by length.
 */
using UnityEngine;

public enum TrickInput
{
	None,
	A,
	B,
	C,
	D,

	AB,
	AC,
	AD,
	BC,
	BD,
	CD,

	ABC,
	ABD,
	ACB,
	ACD,
	ADB,
	ADC,
	BAC,
	BAD,
	BCD,
	BDC,
	CAD,
	CBD,
	
	ABCD,
	ABDC,

	ACBD,
	ACDB,
	ADBC,
	ADCB,

	BACD,
	BADC,
	BCAD,
	BDAC,

	CABD,
	CBAD,

	ABCDA,

	/// <summary>
	/// This marker sits at 36; BCDA through DABCD follow at 37 to 43.
	/// </summary>
	DO_NOT_USE_ITEMS_BELOW_HERE,

	BCDA,
	CDAB,
	DABC,
	DCBA,

	BCDAB,
	CDABC,
	DABCD,
}
