/*
 * Names three terrain feature kinds, each with a fixed integer value for serialization.
 */
using UnityEngine;

[System.Serializable]
public enum FeatureType  {
	Mountains = ( 0  ),
	Hills = ( 1  ),
	Plateaus = ( 2  ),
	
}
