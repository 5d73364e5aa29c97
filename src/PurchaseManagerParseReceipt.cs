using UnityEngine;



public class PurchaseManagerParseReceipt : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
}
