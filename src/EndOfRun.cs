/*
 * Makes its box collider a trigger on the raycast-ignored layer, and calls GameManager.RunComplete
 * on every physics step that either skater stays inside it.
 */
using UnityEngine;

public class EndOfRun : MonoBehaviour {
	void Start () {
		BoxCollider b = GetComponent<BoxCollider>();
		b.isTrigger = true;
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		
	}
	
	void OnTriggerStay(Collider coll){
		if(coll.transform.root != GameManager.skater.transform){
			if(GameManager.skaterP2 == null || coll.transform.root != GameManager.skaterP2.transform){
				return;
			}
		}
		GameManager.instance.RunComplete();
	}
	
}
