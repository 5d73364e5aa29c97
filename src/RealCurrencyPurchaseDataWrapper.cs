/*
 * ScriptableObject asset that pairs a path string with RealCurrencyPurchaseData.
 */
using System;
using UnityEngine;

[Serializable]
public class RealCurrencyPurchaseDataWrapper : ScriptableObject
{
    public string path;
	public RealCurrencyPurchaseData data;
}
