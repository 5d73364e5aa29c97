using UnityEngine;

public class GameManagerAttacher : MonoBehaviour {
	public int cameraIndex = 1;
	// Use this for initialization
	void Awake () {
		// Any cameraIndex other than 1 registers this transform as player two's camera.
		if ( cameraIndex == 1 ) 
		{
			GameManager.cameraPlayer1 = transform;
		}
		else
		{
			GameManager.cameraPlayer2 = transform;
		}
	}
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {			
	}
}
