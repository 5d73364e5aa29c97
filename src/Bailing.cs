/*
 * Builds a hidden ragdoll copy of the skater and board that stands in for them during a bail, and
 * drives the bail-related movement states. Update waits about twenty frames, then sets everything
 * up: it creates the board, pairs doll bones with skater transforms by name, and turns off doll
 * collisions with the board and skater, then hides both. On Bail the skater's renderers are hidden
 * and ThrowDoll snaps the doll and board to the skater's pose and launches them. Recover reverses
 * this and teleports the skater. On low-end graphics devices the setup is skipped and the hide,
 * show and throw methods return early.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bailing : MonoBehaviour
{
    public const float RESET_PLAYER_TIME = 1.0f;
    
	public Transform doll;	
	public Transform ragBoard;
	
	public Transform dollInstance;
	Transform dollHeadInstance;	
	Transform dollBoardInstance;
	internal Vector3 velocity;	
	
	internal bool firstDollCreated = false;
	
	// Allow you to get the blended skinned mesh
	internal Skater skater;
	internal SkinnedMeshRenderer skaterMesh;
	SkinnedMeshRenderer dollMesh;
	MeshRenderer boardMesh;
	
	Rigidbody boardBody;
	
	Transform[] allDollBones;
	
	/// <summary>
	/// Parallel arrays of 64 slots: entry i of dollBodies is the Rigidbody on dollBones[i], or null
	/// if that bone has none. Only the first numMatchingBones entries are filled.
	/// </summary>
	Transform[] dollBones;
	Transform[] myBones;
	// Need to know how many skeleton and rag joiint bones there are
	Rigidbody[] dollBodies;
	/// <summary>
	/// Maps each matched doll bone to the skater transform with the same name, so ThrowDoll can
	/// copy pose from one to the other.
	/// </summary>
	Dictionary<Transform, Transform> boneMap;
	int numMatchingBones = 0;
	
	/// <summary>
	/// Counts Update calls before the one-time setup; setup runs once this exceeds 20, so on the
	/// 22nd Update call.
	/// </summary>
	int frames = 0;
	
	Collider ragBoardCollider;
	
	
	
	public float bounceMaxTime = 0.75f;
	public float runOutMinSpeed = 5;		
	
	// Since Start might not fire on Awakien, we must call Cleanup there for Low End
	public void Cleanup() {
		DestroyDoll();
		DestroyBoard();
	}
	
	void Awake() {		
		skater = GetComponent<Skater>();
		boneMap = new Dictionary<Transform, Transform>();
		
		dollBones = new Transform[64];
		dollBodies = new Rigidbody[64];
	}
	
	void Start()
	{		
		
		// Decide whether to create Bail;
		if (SystemIdentifier.instance.IsLowEndGraphicsDevice()) {
			// Destroy Bails on LowEndGraphicsDevices	
			Cleanup();
			// Marking the doll as already created keeps Update's setup branch from ever running on
			// low-end devices.
			firstDollCreated = true;
		}
		else
		{
			firstDollCreated = false;
		}
		
		
		if (skaterMesh == null) {
			skaterMesh = GetComponentInChildren<SkinnedMeshRenderer>();
		}
		
		frames = 0;
	}
	
	void Update()
	{
		if (SystemIdentifier.instance.IsLowEndGraphicsDevice()) {
			return;	
		}
		
		// Setup reads dollInstance, so that field must already hold a doll by the time this branch
		// runs.
		if (!firstDollCreated && frames > 20) {
			firstDollCreated = true;
			
			CreateBoard();
			boardMesh = dollBoardInstance.GetComponentInChildren<MeshRenderer>();
		
			dollMesh = dollInstance.GetComponentInChildren<SkinnedMeshRenderer>();
		
		
			myBones = GetComponentsInChildren< Transform>();
			allDollBones = dollInstance.GetComponentsInChildren<Transform>();
		
		
			numMatchingBones = 0;
			for (int i = 0; i < allDollBones.Length; i++) {
				for(int j = 0; j < myBones.Length; j++) {
					// The index checks stop at 63 matches and never take the last transform in
					// allDollBones. If several skater transforms share a doll bone's name, the
					// bone is stored once per match and boneMap keeps the last skater transform.
					if (allDollBones[i].name == myBones[j].name && numMatchingBones < dollBones.Length-1 && i < allDollBones.Length-1) {
						dollBones[numMatchingBones] = allDollBones[i];
						boneMap[dollBones[numMatchingBones]] = myBones[j];
						Rigidbody tmpBody = (Rigidbody) dollBones[numMatchingBones].GetComponent(typeof(Rigidbody));
						dollBodies[numMatchingBones] = tmpBody;
						numMatchingBones++;
					}
				}
			}
			
			// Needs ragBoardCollider, so it must run after CreateBoard and after the bone arrays
			// are filled.
			TurnOffDollToBoardCollision();
		
			// Hide the doll here
			HideDoll();
			HideBoard();
		}
		else if (!firstDollCreated)
		{
			frames++;	
		}
	}
	
	/// <summary>
	/// Clones the doll one unit above the skater and strips its skinned renderers. For each skater
	/// renderer it then reuses or adds one renderer on the doll root and copies that renderer's
	/// materials and mesh into it. Each pass overwrites the previous one, so the last skater
	/// renderer wins.
	/// </summary>
	public bool CreateDoll()
	{
		SkinnedMeshRenderer[] skaterRenderers = skater.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		// remove all SkaterRenders from Doll that CreateDoll creates.
		dollInstance = (Transform) Instantiate(doll, skater.myTransform.position + Vector3.up, skater.myTransform.rotation);
		
		SkinnedMeshRenderer[] renderers = dollInstance.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer skaterRenderer in renderers)
		{
			DestroyImmediate(skaterRenderer);
		}
		
		
		SkinnedMeshRenderer[] renderers2 = dollInstance.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer skaterRenderer in skaterRenderers)
		{
			SkinnedMeshRenderer thisMesh = dollInstance.GetComponent<SkinnedMeshRenderer>();
			if (thisMesh == null) {
				thisMesh = dollInstance.gameObject.AddComponent<SkinnedMeshRenderer>();					
			}				
			
			if (thisMesh != null) {
				thisMesh.sharedMaterials = skaterRenderer.sharedMaterials;
				thisMesh.sharedMesh = skaterRenderer.sharedMesh;
				
				// Set Bail's Bones to be Skater's Bones
				Transform[] transforms = new Transform[skaterRenderer.bones.Length];
				int arrayPosition = 0;
				foreach(Transform skaterbone in skaterRenderer.bones)
				{
					// Each slot takes the last doll transform whose name matches the skater bone.
					// If no name matches, the slot stays null.
					foreach(Transform dollbone in dollInstance.GetComponentsInChildren(typeof(Transform)) )
					{
						if (dollbone.name == skaterbone.name) {
							transforms[arrayPosition] = dollbone;
						}				
					}
					arrayPosition++;
				}			
				thisMesh.bones = transforms;
			}			
		}					
		return true;		
	}
	
	public void CreateBoard()
	{
		// Spawns the rag board where the skater's board is and gives it the material of the
		// skater's first skinned renderer.
		dollBoardInstance = (Transform) Instantiate(ragBoard, skater.board.myTransform.position, skater.board.myTransform.rotation);		
		
		MeshRenderer boardMesh2 = dollBoardInstance.gameObject.GetComponentInChildren<MeshRenderer>();
		SkinnedMeshRenderer skaterMesh = skater.GetComponentInChildren<SkinnedMeshRenderer>();
		boardMesh2.sharedMaterial = skaterMesh.sharedMaterial;
		
		boardBody = (Rigidbody) dollBoardInstance.GetComponentInChildren(typeof(Rigidbody));
		ragBoardCollider = (Collider) dollBoardInstance.GetComponentInChildren(typeof(Collider));
	}
	
	
	// For now function must Be Called after CreateDoll
	void TurnOffDollToBoardCollision() {
		// Foreach of the dollBones[i], turn off collision with them
		Collider[] colliders = GetComponentsInChildren<Collider>();
		// Only bones that carry a Rigidbody are handled. Each one stops colliding with the rag
		// board and with every collider under this skater.
		for (int i = 0; i < numMatchingBones; i++) {
			// Ignore collision between Doll Bones and Board Bodies
			if (dollBodies[i] != null) {
				Physics.IgnoreCollision(ragBoardCollider, dollBones[i].collider);				
				foreach(Collider coll in colliders) {
					// ignore collision between Doll Bones and Skater Colliders
					Physics.IgnoreCollision(coll, dollBones[i].collider);
				}
			}
		}		
	}
	
	public void HideDoll() {
		if (SystemIdentifier.instance.IsLowEndGraphicsDevice()) {
			return;	
		}
		
		dollMesh.enabled = false;
		
		// Walks all 64 slots, not just the matched ones; empty slots are null and skipped.
		// Kinematic bodies without gravity keep the hidden doll from falling or simulating.
		for (int i = 0; i < dollBodies.Length; i++) {
			if (dollBodies[i] != null) {
				dollBodies[i].isKinematic = true; // Body
				dollBodies[i].useGravity = false;
			}
		}
		
		SkinnedMeshRenderer[] skins = dollInstance.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer skin in skins) {
			skin.enabled = false;	
		}
	}
	
	public void HideBoard() {
		if (SystemIdentifier.instance.IsLowEndGraphicsDevice()) {
			return;	
		}
		
		boardMesh.enabled = false;
		boardBody.useGravity = false;
	}
	
	public void UnHideDoll() {
		
		if (SystemIdentifier.instance.IsLowEndGraphicsDevice()) {
			return;	
		}
		
		// Undoes HideDoll so the bodies simulate under gravity again.
		for (int i = 0; i < dollBodies.Length; i++) {
			if (dollBodies[i] != null) {
				dollBodies[i].isKinematic = false; // Body
				dollBodies[i].useGravity = true;
			}
		}
		
		SkinnedMeshRenderer[] skins = dollInstance.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer skin in skins) {
			skin.enabled = true;	
		}
		
		dollMesh.enabled = true;
	}
	
	public void UnHideBoard() {
		
		if (SystemIdentifier.instance.IsLowEndGraphicsDevice()) {
			return;	
		}
		
		boardMesh.enabled = true;
		
		boardBody.useGravity = true;		
	}
	
	public void HideSkaterAndBoard() {
		GeneratedPlugin.DebugLog("HideSkaterAndBoard");
		SkinnedMeshRenderer[] skinnedRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer skinnedRenderer in skinnedRenderers)
		{
			skinnedRenderer.enabled = false;
		}
	}
	
	public void RevealSkaterAndBoard() {		
		GeneratedPlugin.DebugLog("RevealSkaterAndBoard");
		SkinnedMeshRenderer[] skinnedRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer skinnedRenderer in skinnedRenderers)
		{
			skinnedRenderer.enabled = true;
		}
	}
	
	// Was ThrowPlayer
	public void ThrowDoll() {
		// Hide the skater, reveal the doll/board and then do a ragdoll that mimicks values that Skater/Board have;
		
		// Return if on LowEnd Device
		if (SystemIdentifier.instance.IsLowEndGraphicsDevice()) {
			return;	
		}
		
		GeneratedPlugin.DebugLog("throw doll");
		
		// snap the board on too
		Rigidbody boardBody = (Rigidbody) dollBoardInstance.GetComponentInChildren(typeof(Rigidbody));
		
		// The board is placed at the skater's board bone, not the board object, so it matches the
		// animated pose.
		dollBoardInstance.position = skater.boardBone.position;
		dollBoardInstance.rotation = skater.boardBone.rotation;
		boardBody.transform.position = dollBoardInstance.position;
		boardBody.transform.rotation = dollBoardInstance.rotation;
		
		if (boardBody != null) {
			// The board keeps a third of the skater's speed, e.g. skater velocity (9,0,0) gives
			// (3,0,0).
			boardBody.velocity = skater.velocity/3;
		}
		
		UnHideDoll();
		
		// Need to iterate through the bones, so that ragdoll's bones are snapped to skater's bones

		dollInstance.position = skater.myTransform.position;
		
		// Copies each matched skater transform's pose onto its doll bone. Each body gets a third
		// of the skater's velocity plus the board's up vector, e.g. (9,0,0) with up (0,1,0) gives
		// (3,1,0). Ankle bones are stopped so the feet don't fling.
		for (int i = 0; i < numMatchingBones; i++) {
			dollBones[i].position = boneMap[dollBones[i]].position;
			dollBones[i].rotation = boneMap[dollBones[i]].rotation;
			if (dollBodies[i] != null) {
				dollBodies[i].velocity = skater.velocity/3 + skater.board.myTransform.up;
				if (dollBones[i] == skater.ankleBoneL || dollBones[i] == skater.ankleBoneR) {
					// Zero out the feets.
					dollBodies[i].velocity = Vector3.zero;
				}
			}
		}
		
	}
	
	public void DestroyBoard() {		
		if (dollBoardInstance != null) {
			Destroy(dollBoardInstance.gameObject);	
		}
	}
	
	public void DestroyDoll() {		
		// Don't do anything if Pooling isn't setup
		if (!Pool.initialized) {
			return;
		}
		
		
		if (dollInstance != null) {
			Destroy(dollInstance.gameObject);	
	    	if (Camera.main != null) {
	            SkaterCam cam = Camera.main.GetComponent<SkaterCam>();
				if (cam != null) {
	            	// With the doll gone, the main camera is pointed back at this skater.
	            	cam.SetTarget( transform );				
				}
	        }
			
		}
		
	}
	
	public void Bail() {
		// Screen effects and bail counters apply only to the skater GameManager tracks as the
		// player.
		if (skater==GameManager.skater) {
			GUISnowSplatterScreen.instance.Activate();
			GUIHudScreen.instance.DeactivateTrickInput();
			GUIHudScreen.instance.Bailed();
			AnalyticsManager.SessionCounter("Bails");
			AnalyticsManager.LevelCounter("Bails");
		}
        
		// Also clears any pending jump box and launch flag so the bail isn't mixed with a jump.
		skater.board.magicFactorOfGroundSnapping = 11;
		skater.jumping.jumpBox = null;
		skater.jumping.jumpLaunch = false;
	    
		GeneratedPlugin.DebugLog("bail effect on");
		HideSkaterAndBoard();
		ThrowDoll();
 	}
	
	
	public void Recover() {
		
		if (skater==GameManager.skater) {
			GUISnowSplatterScreen.instance.Deactivate();
		}
		
		RevealSkaterAndBoard();		
		HideDoll();
		HideBoard();
		if (GameManager.activeLevel != null)
		{
			// Respawns at the level's respawn point when a level is active; otherwise at the first
			// stored safe position.
			Transform respawnTransform = GameManager.activeLevel.GetRespawnPoint();
			skater.Teleport(respawnTransform);
		}
		else
		{
			skater.Teleport(skater.safePos[0], skater.safeRot[0], 0);
		}
		
		// The respawn sound is played at the camera's position with bypassFx set.
		SoundManager.data.clip = GameSounds.instance.respawn;
		SoundManager.data.pos = Camera.main.transform.position;
		SoundManager.data.minDistance = 499;
		SoundManager.data.maxDistance = 500;
		SoundManager.data.bypassFx = true;
		SoundManager.PlayOneShot();
		
		GeneratedPlugin.DebugLog("bail effect off");
	}

	
	/// <summary>
	/// Keeps the board's velocity for now but stores its direction at epsilonSpeed, which
	/// BounceUpdate then applies each call. A zero board velocity gives a zero bounce vector.
	/// </summary>
	public void Bounce() {	
		skater.velocity = skater.board.boardVel;
		bounceVector = skater.board.boardVel.normalized * skater.riding.epsilonSpeed;
	}
	
	Vector3 bounceVector;	
	public void BounceUpdate() {
		skater.velocity = bounceVector;
	}
	
	public void RunOutEnter() {
		Debug.Break();
		if (skater.velocity.magnitude < runOutMinSpeed) {
			skater.velocity = skater.velocity.normalized * runOutMinSpeed;	
		}
	}
	
	public void RunOutUpdate() {
		// Acts only when the skater was running out on the previous frame.
		if (skater.lastFrameLstate != Skater.Loco.RunningOut) {
			return;	
		}
		
		Vector3 velocity = skater.velocity;
		
		if (!skater.iWheelCollided) {
			// When the wheels aren't colliding, the velocity is flattened onto the ground plane
			// here, and its vertical part is rebuilt with gravity near the end of the method.
			velocity = Util.ProjectOntoPlane(velocity, skater.board.groundNormal);
		}
		
		// For the first 0.25 s speed is raised to at least runOutMinSpeed. A zero velocity stays
		// zero because its normalized form is zero.
		if (skater.locoTimer < 0.25f) {
			// Guarantee downhill
			// Hmm, needed to make the player go through parts of the level
			if (velocity.magnitude < runOutMinSpeed) {
				velocity = velocity.normalized * runOutMinSpeed;
			}
		}
		else {
			// Slow down
			velocity = Vector3.Lerp(velocity, Vector3.zero, skater.dT);
		}
		
		
		// The 0.1 threshold avoids building a look rotation from a near-zero direction.
		if (velocity.magnitude > 0.1f) {
			// Set proper rotation
			skater.myTransform.rotation = Quaternion.LookRotation(velocity, skater.board.groundNormal);
			skater.idealRotation = skater.myTransform.rotation;
		}

		if (!skater.iWheelCollided) {
			velocity.y = skater.velocity.y + skater.gravity * skater.dT;
		}
		skater.velocity = velocity;
	}
	
	public void RunOutExit() {
		// If the run-out ends in a bail, the skater is left where it is; otherwise it is
		// teleported in place.
		if (skater.lState != Skater.Loco.Bailing) {
			// Snap player to the current transform;
			skater.Teleport(skater.myTransform.position, skater.myTransform.rotation, 0);
		}
	}	
	
// Jumpout frame by frame state that lets you get out of a bail if it is going slow;
	public void JumpOutEnter() {
		// Launches along the ground normal with thrust based on crouch time, then hands over to
		// the normal ollie path, whose update JumpOutUpdate reuses.
		skater.velocity += skater.board.GetGroundNormal() * skater.jumping.JumpThrustFromCrouchTime();
		
	
		skater.jumping.stateVector = skater.board.GetGroundNormal();
		
		skater.jumping.TrajectoryPrediction(true, Vector3.zero);
		skater.jumping.OllieEnterCommon( false );
	}
	
	public void JumpOutUpdate() {
		skater.jumping.OllieUpdate();
	}
	
	public void JumpOutExit() {
		
	}
}
