/*
 * Spawns snow effects for a Skater from pooled prefabs that are looked up by name. Init must run
 * first: it loads the prefabs, pre-creates a ring of carving sprays plus single power-slide and
 * landing-bling instances, and sets isInitialized so Update starts working. Each Update runs the
 * carving logic, which fires a Rooster spray when a turn, power carve or skid starts and again
 * whenever a shared repeat timer runs out. The same logic recycles sprays as their timers expire.
 * Update also spawns one-off landing, bailing and ollie clouds on the frame the skater enters
 * those states.
 */
using UnityEngine;

public class SnowboardEffects : MonoBehaviour {
	Skater skater;
	public string carvingSprayName;
	Transform carvingSprayPrefab;

	public string powerSlideSprayName;
	Transform powerSlideSprayPrefab;

	public string landingGoodCloudName;
	Transform landingGoodCloudPrefab;

	public string landingGoodBlingName;
	Transform landingGoodBlingPrefab;
	
	public string bailingCloudName;
	Transform bailingCloudPrefab;
	
	public string jumpingCloudName;
	Transform jumpingCloudPrefab;

	public Transform[] trailBones;
	public float minCarveEffectSpeed = 10;
	public float carvingSprayKillTime = 1;
	/// <summary>
	/// Gap between sprays and the lifetime of each; together they set how many slots the ring
	/// needs.
	/// </summary>
	public float carvingSprayDeltatime = 0.2f;
	public float carvingMinTime = 0.5f;

	Transform landingGoodBlingEffect;

	Transform[] carvingSprayEffect;
	
	Transform powerSlideSprayEffect;

	bool carvingLeftOn, carvingRightOn;
	float carveSprayRepeatTimer;
	/// <summary>
	/// Remaining life of each ring slot; a slot is hidden when its timer drops below zero.
	/// </summary>
	float[] carveSprayTimer;
	int currentCarveSprayIndex;
	int carveSprays;
	
	//VERY IMPORTANT! MAKE SURE THESE ARE UP TO DATE WITH THE PARTICLE SHURIKEN
	//LIMITS!
	public float minRandomFactor = 0.5f;
	public float maxRandomFactor = 1.5f;
	public float speedOfFullSizeRooster = 50;
	public float carveXOffset = 0.08f;
	
	public float powerSlideMult = 2;
	public float skidMult = 4;

	
	bool isInitialized;
	
	/// <summary>
	/// An empty or null name leaves the prefab unset, and each effect checks for that before use.
	/// </summary>
	void HookUpPrefab(string name, ref Transform prefab){
		if(!string.IsNullOrEmpty(name)){
			prefab = AssetManager.instance.GetAsset<Transform>(name);
		}
	}
	
	void HookUpPrefabs(){
		
		HookUpPrefab (carvingSprayName, ref carvingSprayPrefab);
		
		HookUpPrefab (powerSlideSprayName, ref powerSlideSprayPrefab);

		HookUpPrefab (landingGoodCloudName, ref landingGoodCloudPrefab);

		HookUpPrefab (bailingCloudName, ref bailingCloudPrefab);

		HookUpPrefab (jumpingCloudName, ref jumpingCloudPrefab);
		
		HookUpPrefab (landingGoodBlingName, ref landingGoodBlingPrefab);
	}
	
	public void Init(){
		
		HookUpPrefabs();
		carveSprays = 0;
		skater = GetComponent<Skater>();
		
		if(carvingSprayPrefab != null){
			//determine how many sprays we need to have, based on burstTime/deltaTime
			carveSprays = (int)(carvingSprayKillTime / carvingSprayDeltatime) + 1;
			carvingSprayEffect = new Transform[carveSprays];
			for(int i = 0; i < carveSprays; ++i){
				carvingSprayEffect[i] = Pool.Instantiate(carvingSprayPrefab, transform.position, transform.rotation);
				carvingSprayEffect[i].parent = skater.boardBone;
				// Created hidden under the board bone; Rooster shows them as needed.
				carvingSprayEffect[i].gameObject.SetActiveRecursively(false);
			}
			currentCarveSprayIndex = 0;
			carveSprayTimer = new float[carveSprays];
		}

		if(powerSlideSprayPrefab != null){
			powerSlideSprayEffect = Pool.Instantiate(powerSlideSprayPrefab, transform.position, transform.rotation);
			powerSlideSprayEffect.parent = skater.boardBone;
			powerSlideSprayEffect.gameObject.SetActiveRecursively(false);

		}

		// Instantiated at the pelvis but not parented, and left hidden.
		if(landingGoodBlingPrefab != null){
			landingGoodBlingEffect = Pool.Instantiate(landingGoodBlingPrefab, skater.pelvis.position, skater.pelvis.rotation);
			landingGoodBlingEffect.gameObject.SetActiveRecursively(false);
		}
		
		ActorStats.instance.SetMaterialsNormal();
		
		isInitialized = true;
	}

	void Rooster(bool left){
		// Returns before touching the ring when no carving prefab was loaded or the device is
		// flagged as low-end, so none of the spray state changes.
		if(carvingSprayEffect == null || SystemIdentifier.instance.IsLowEndGraphicsDevice()) return;
		//make stuff visible
		carvingSprayEffect[currentCarveSprayIndex].gameObject.SetActiveRecursively(true);
		//reparent the sucker
		carvingSprayEffect[currentCarveSprayIndex].transform.parent = skater.boardBone;
		carvingSprayEffect[currentCarveSprayIndex].transform.localPosition = Vector3.zero;
		carvingSprayEffect[currentCarveSprayIndex].transform.localRotation = Quaternion.identity;
		
		//scale based off of direction
		//left uses -x, right uses x;
		Vector3 scale = carvingSprayEffect[currentCarveSprayIndex].gameObject.transform.localScale;
		Vector3 pos =  carvingSprayEffect[currentCarveSprayIndex].gameObject.transform.localPosition;
		
		// A random factor between minRandomFactor and maxRandomFactor scaled by speed, e.g. 0.5 to
		// 1.5 at speed 25, with full size at 50, gives 0.25 to 0.75.
		float scaleFactor = (minRandomFactor + Random.Range(0,maxRandomFactor-minRandomFactor)) * skater.speed / speedOfFullSizeRooster;
		
		//scale rooster based on tricking type
		if(skater.IsPowerSliding(skater.lState)){
			scaleFactor *= powerSlideMult;
		}
		else if(skater.lState == Skater.Loco.SkidRight || skater.lState == Skater.Loco.SkidLeft){
			scaleFactor *= 4;
		}
		
		// Negative x mirrors the spray for the left edge and shifts it to that side of the board.
		if(left){
			scale.x = -1 * scaleFactor;
			pos.x = -carveXOffset;
		}
		else{
			scale.x = 1 * scaleFactor;
			pos.x = carveXOffset;
		}

		scale.y = scaleFactor;
		scale.z = minRandomFactor + Random.Range(0,maxRandomFactor-minRandomFactor);

		carvingSprayEffect[currentCarveSprayIndex].gameObject.transform.localScale = scale;

		pos.z = -0.5f * Random.Range(0f,1f);
		carvingSprayEffect[currentCarveSprayIndex].gameObject.transform.localPosition = pos;
		// The slot lives for carvingSprayKillTime, and the shared repeat timer is set to 0.2
		// seconds.
		carveSprayTimer[currentCarveSprayIndex] = carvingSprayKillTime;
		carveSprayRepeatTimer = 0.2f;
		
		// Advances round the ring, overwriting the oldest spray.
		currentCarveSprayIndex = (currentCarveSprayIndex + 1) % carveSprays;
	}
	
	void UpdateCarvingEffects(){
		//update timers no matter what...
		for(int i = 0; i < carveSprays; ++i){
			if(carveSprayTimer[i] > 0){
				// Counting down continues even when no carve is active, so live sprays still
				// expire.
				carveSprayTimer[i] -= Time.fixedDeltaTime;
				if(carveSprayTimer[i] < 0){
					//deactivate this puppy...
					
					//don't parent it, so that it can move "behind" us without obscuring view
					//of the up and coming tricks themselves...
					carvingSprayEffect[i].gameObject.SetActiveRecursively(false);
				}
				else if(!skater.ShouldDrawTrail()){
					// Unparented live sprays stay where they are in the world while the skater
					// moves on.
					carvingSprayEffect[i].transform.parent = null;
				}
				
			}
		}

		// && binds tighter than ||. The right spray fires on a qualifying right carve or turn,
		// which needs enough speed, enough time in the state and carve input above 0.33. It also
		// fires on any right power carve or left skid, regardless of speed.
		if((skater.lState == Skater.Loco.CarvingRight || skater.lState == Skater.Loco.TurningRight) &&
		   skater.speed > minCarveEffectSpeed && 
		   skater.locoTimer > carvingMinTime &&
   		   skater.input.carveValue > 0.33f ||
 		   skater.lState == Skater.Loco.PowerCarvingRight ||
		   skater.lState ==  Skater.Loco.SkidLeft)
		    {
			if(carvingRightOn == false){
				carvingRightOn = true;
				Rooster(false);
			}
			else{
				// Left and right share one repeat timer, so when both sides are active it ticks
				// twice per frame.
				carveSprayRepeatTimer -= Time.deltaTime;
				if(carveSprayRepeatTimer <= 0){
					Rooster(false);
				}
			}
		}
		else{
			carvingRightOn = false;
		}
		
		if((skater.lState == Skater.Loco.CarvingLeft || skater.lState == Skater.Loco.TurningLeft) &&
		   skater.speed > minCarveEffectSpeed && 
		   skater.locoTimer > carvingMinTime &&
		   skater.input.carveValue < -0.33f || 
		   skater.lState == Skater.Loco.PowerCarvingLeft ||
		   skater.lState ==  Skater.Loco.SkidRight) {
			if(carvingLeftOn == false){
				carvingLeftOn = true;
				Rooster(true);
			}
			else{
				carveSprayRepeatTimer -= Time.deltaTime;
				if(carveSprayRepeatTimer <= 0){
					Rooster(true);
				}
			}
		}
		else{
			carvingLeftOn = false;
		}
	}
	
	void Update(){
		
		if(!isInitialized) {
			return;
		}
		
		UpdateCarvingEffects();
		
		// Compared with last frame's state, so each cloud spawns once, on the frame the state
		// begins.
		if(landingGoodCloudPrefab != null && skater.lState == Skater.Loco.LandingGood && skater.lastFrameLstate != Skater.Loco.LandingGood){
			//Call the effect from the objectpools
			Pool.Instantiate(landingGoodCloudPrefab, skater.boardBone.position, skater.boardBone.rotation);
		}
		
		// The bail cloud is skipped on rock and is aimed along the bail velocity, with the ground
		// normal as up.
		if(bailingCloudPrefab != null && skater.lState == Skater.Loco.Bailing && skater.lastFrameLstate != Skater.Loco.Bailing && skater.board.GetGroundTerrain() != TerrainType.Rock){
			Pool.Instantiate(bailingCloudPrefab, skater.board.GetGroundPoint(), Quaternion.LookRotation(skater.bailing.velocity.normalized, skater.board.GetGroundNormal()));
		}

		if(jumpingCloudPrefab != null && skater.lState == Skater.Loco.Ollie && skater.lastFrameLstate != Skater.Loco.Ollie){
			Pool.Instantiate(jumpingCloudPrefab, skater.boardBone.position,skater.boardBone.rotation);
		}
	}
	
}
