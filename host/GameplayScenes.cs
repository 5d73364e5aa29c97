// The level scenes (a run down a slope) and the rider scenes (skier, snowboarder), as blank placeholders without art.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameplayScenes
{
	// Rider colliders sit on a layer that the ground probes and the rider's raycasts skip (Skater.collisionMask).
	const int RiderLayer = 14, TriggerLayer = 2;
	const float Width = 120f;
	static GameObject boardPrefab, ragBoardPrefab;

	public static void Register()
	{
		// Each scene and its "_3gs" variant for low-end devices.
		foreach (string lowEnd in new[] { "", "_3gs" })
		{
			PlayerLoop.RegisterScene("Level_01" + lowEnd, () => Level(600f, 160f));
			PlayerLoop.RegisterScene("Level_02" + lowEnd, () => Level(800f, 240f), false); // ships as a bundle (StreamingAssets/Bundles)
			PlayerLoop.RegisterScene("Rider_Skier" + lowEnd, () => Rider(true));
			PlayerLoop.RegisterScene("Rider_Snowboarder" + lowEnd, () => Rider(false));
		}
		// Two-player split screen: a follow camera prefab per player, each reporting itself to the GameManager.
		for (int i = 1; i <= 2; i++)
		{
			GameObject cam = Go("MainCameraPlayer" + i, null, Vector3.zero, typeof(Camera), typeof(SkaterCam));
			cam.GetComponent<Camera>().rect = new Rect(0f, i == 1 ? 0.5f : 0f, 1f, 0.5f);
			cam.AddComponent<GameManagerAttacher>().cameraIndex = i;
			if (i == 1)
				cam.tag = "MainCamera";
			PlayerLoop.RegisterResource("Prefabs/MainCameraPlayer" + i, cam);
		}
	}

	// Every clip name the rider code plays or indexes; the tricks' clips are those the trick data names.
	static readonly string[] clips = {
		"AirIdle", "AirIdle2Fakey", "AirPitchBackward", "AirPitchForward", "AirRollBackward", "AirRollForward", "AirRotateLeft",
		"AirRotateRight", "Backwards2SkatingIdleIntro", "Backwards2SkatingIdleOutro", "BackwardsLanding", "BackwardsPowerSlideLeft",
		"BackwardsPowerSlideRight", "BackwardsRailSlideBacksideIntro", "BackwardsRailSlideFrontsideIntro", "BackwardsSkating2AirIdle",
		"BackwardsSkatingIdle", "BackwardsSlopeReact", "BackwardsSlopeReactUp", "Brake2ChatIdle", "BrakeIdle", "Chat2Kick", "ChatIdle",
		"DownHillLandAdd", "DownHillLandBSAdd", "DownHillLandFSAdd", "DownhillSlideLeft", "DownhillSlideRight", "Failure",
		"GrindBalanceLeft", "GrindBalanceRight", "Kick", "KickLoop", "Landing", "LandingReadyIdle", "LandingSquirrely", "LipStall",
		"LipStallRelease", "Ollie", "OllieLandPrep", "PowerSlideLeft", "PowerSlideRight", "RailSlide5050Intro", "RailSlide5050Loop",
		"RailSlide5050Outro", "RailSlideBacksideIntro", "RailSlideBacksideLoop", "RailSlideBacksideOutro", "RailSlideFrontsideIntro",
		"RailSlideFrontsideLoop", "RailSlideFrontsideOutro", "RunOut", "RunOutJump", "Skating2AirIdle", "SkatingIdle",
		"SkatingIdle2BackwardsIntro", "SkatingIdle2BackwardsOutro", "SkatingIdle2Fakey", "SkatingIdleJump2FakeyIntro",
		"SkatingIdleJump2FakeyOutro", "SkidLeft", "SkidRight", "SlideBSBalanceLeft", "SlideBSBalanceRight", "SlideFSBalanceLeft",
		"SlideFSBalanceRight", "SlopeReact", "SlopeReactUp", "SuccessBronze", "SuccessGold", "SuccessSilver", "ToeSlam", "WallReactBS",
		"WallReactFront", "TurnLeftSlow", "TurnRightSlow", "SlowHopForward" };
	static readonly string[] turns = { "TurnRight", "TurnLeft", "ReTurnRight", "ReTurnLeft", "UnTurnRight", "UnTurnLeft", "TurnRightIdle", "TurnLeftIdle" };

	public static List<AnimationSet> SkierSets() { return Sets("Ski", "A", "B", "C", "D", "AB"); }
	public static List<AnimationSet> SnowboardSets() { return Sets("Snowboard", "A", "B", "C", "D", "AB", "ABCDA"); }

	static List<AnimationSet> Sets(string kind, params string[] tricks)
	{
		List<string> names = new List<string>(clips);
		foreach (string t in turns)
		{
			names.Add(t);
			names.Add("Backwards" + t);
		}
		List<string> trickNames = new List<string>();
		foreach (string t in tricks)
			foreach (string part in new[] { "_Start", "_Loop", "_End" })
				trickNames.Add("Trick_" + t + part);
		return new List<AnimationSet> { Set("Riding", names), Set(kind + "Tricks", trickNames) };
	}

	static AnimationSet Set(string name, List<string> names)
	{
		AnimationSet s = new AnimationSet { name = name, clips = new AnimationClip[names.Count] };
		for (int i = 0; i < names.Count; i++)
			s.clips[i] = new AnimationClip { name = names[i], length = 1f };
		return s;
	}

	static GameObject Go(string name, Transform parent, Vector3 localPos, params Type[] components)
	{
		GameObject g = new GameObject(name, components);
		if (parent != null)
			g.transform.parent = parent;
		g.transform.localPosition = localPos;
		return g;
	}

	static BoxCollider Box(GameObject g, Vector3 size, bool trigger)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		if (trigger)
			g.layer = TriggerLayer;
		return b;
	}

	static AudioClip Clip(string name) { return new AudioClip { name = name, length = 1f }; }

	static Material Mat(string name) { return new Material((Shader)null) { name = name }; }

	// ---- Level: a Terrain slope falling along +z from the start gate to the finish, out of bounds at its sides ----

	static float length, drop;

	static float Y(float z) { return 10f + drop * (1f - Mathf.Clamp01(z / length)); }
	static Vector3 On(float x, float z, float up = 0f) { return new Vector3(x, Y(z) + up, z); }
	static Quaternion Slope { get { return Quaternion.Euler(Mathf.Atan(drop / length) * Mathf.Rad2Deg, 0f, 0f); } }

	static void Level(float len, float dropHeight)
	{
		length = len;
		drop = dropHeight;

		TerrainData data = new TerrainData { size = new Vector3(Width, drop + 20f, length), heightmapResolution = 33 };
		float[,] h = new float[33, 33];
		for (int y = 0; y < 33; y++)
			for (int x = 0; x < 33; x++)
				h[y, x] = Y(length * y / 32f) / data.size.y;
		data.SetHeights(0, 0, h);
		// Splat layers: 0 rock, 1 powder, 2 out of bounds (the outer two columns each side).
		float[,,] splat = new float[16, 16, 3];
		for (int y = 0; y < 16; y++)
			for (int x = 0; x < 16; x++)
				splat[y, x, x < 2 || x > 13 ? 2 : 1] = 1f;
		data.SetAlphamaps(0, 0, splat);
		GameObject slope = Go("Terrain", null, new Vector3(-Width / 2f, 0f, 0f), typeof(Terrain), typeof(TerrainCollider));
		slope.GetComponent<Terrain>().terrainData = data;
		slope.GetComponent<TerrainCollider>().terrainData = data;
		Go("TerrainManager", null, Vector3.zero, typeof(TerrainManager));
		// The board's sounds for each TerrainType, one placeholder clip apiece.
		Type manager = typeof(TerrainSounds).Assembly.GetType("TerrainSoundManager");
		GameObject sounds = Go("TerrainSoundManager", null, Vector3.zero);
		TerrainSounds[] all = new TerrainSounds[Enum.GetValues(typeof(TerrainType)).Length];
		for (int i = 0; i < all.Length; i++)
		{
			all[i] = Go(((TerrainType)i).ToString(), sounds.transform, Vector3.zero).AddComponent<TerrainSounds>();
			all[i].roll = Clip("roll");
			all[i].boardGrind = Clip("grind");
			all[i].turnSweetener = all[i].deckLand = all[i].powerSlide = all[i].powerSlideLong = all[i].boardBailDeck = all[i].boardBounce = all[i].bodyfallHeavy = new[] { Clip("board") };
		}
		manager.GetField("allTerrainSounds").SetValue(sounds.AddComponent(manager), all);

		SpawnPoint start = Spawn("StartSpawnPoint", On(0f, 10f, 0.5f), true);
		SpawnPoint startAlt = Spawn("StartSpawnPointAlt", On(4f, 10f, 0.5f), true);

		GameObject path = Go("SnowSpline", null, Vector3.zero, typeof(SnowSpline));
		Vector3[] nodes = new Vector3[9];
		for (int i = 0; i < nodes.Length; i++)
			nodes[i] = On(0f, length * i / 8f);
		path.GetComponent<SnowSpline>().Nodes = nodes;

		CustomProgressionSpawner spawner = Go("ProgressionSpawner", null, Vector3.zero).AddComponent<CustomProgressionSpawner>();
		spawner.startSpawnPoint = start;
		spawner.startSpawnPointAlt = startAlt;
		spawner.splinePaths.Add(path.GetComponent<SnowSpline>());

		GateType[] gates = { GateType.Points, GateType.Cash, GateType.Multiplier, GateType.QuickCombo, GateType.QuickCombo };
		for (int i = 0; i < gates.Length; i++)
		{
			GameObject g = Go("Gate_" + gates[i], null, On(0f, 60f + 25f * i, 2f));
			Box(g, new Vector3(12f, 6f, 3f), true);
			g.AddComponent<Gate>().gateType = gates[i];
			g.GetComponent<Gate>().objectToDisable = Go("GateFlags", g.transform, Vector3.zero, typeof(MeshRenderer));
		}

		GameObject whoosh = Go("WhooshPassby", null, On(0f, 100f, 2f), typeof(AudioSource));
		Box(whoosh, new Vector3(12f, 6f, 3f), true);
		whoosh.AddComponent<WhooshPassbyTrigger>().soundCue = new[] { Clip("whoosh") };

		GameObject checkpoint = Go("SpawnPointTrigger", null, On(0f, 180f, 3f));
		Box(checkpoint, new Vector3(Width, 10f, 4f), true);
		checkpoint.AddComponent<SpawnPointTrigger>().spawnPoint = Spawn("CheckpointSpawnPoint", On(0f, 185f, 0.5f), false);

		Kicker(240f);
		QuarterPipe(40f, 420f);

		// A destructable for every rider on the line, and beside it a secret for skiers (left) and one for snowboarders (right).
		foreach (DestructablePlayersAllowed allowed in Enum.GetValues(typeof(DestructablePlayersAllowed)))
		{
			GameObject destructable = Go(allowed == DestructablePlayersAllowed.AllPlayers ? "Destructable" : allowed.ToString(), null, On(new[] { 0f, -5f, 5f }[(int)allowed], 330f, 1f));
			Box(destructable, new Vector3(3f, 2f, 2f), true);
			destructable.AddComponent<Destructable>().playersAllowed = allowed;
			Go("DestructableMesh", destructable.transform, Vector3.zero, typeof(MeshRenderer));
		}

		// A low rail beside the line, its top 0.4 above the snow, tagged as a rail with its spline along the top.
		GameObject rail = Go("Rail", null, On(-8f, 370f, 0.2f));
		rail.transform.rotation = Slope;
		rail.tag = "Rail";
		Box(rail, new Vector3(0.2f, 0.4f, 30f), false);
		rail.AddComponent<TagComponent>().tagName = TagComponent.TagNames.Rail;
		rail.AddComponent<Spline>().nodes = new[] { new Vector3(0f, 0.2f, -15f), new Vector3(0f, 0.2f, 0f), new Vector3(0f, 0.2f, 15f) };
		rail.AddComponent<SplineRail>();

		// Past the out-of-bounds strips at both sides, a fall sends the rider back to the last spawn point.
		foreach (float side in new[] { -1f, 1f })
		{
			GameObject oob = Go("OutOfBounds", null, new Vector3(side * (Width / 2f + 50f), Y(length / 2f) - 20f, length / 2f));
			Box(oob, new Vector3(100f, drop + 80f, length + 100f), true);
			oob.AddComponent<TeleportToSpawnPoint>();
		}

		GameObject end = Go("EndOfRun", null, On(0f, length - 40f, 5f));
		Box(end, new Vector3(Width, 20f, 6f), true);
		end.AddComponent<EndOfRun>();

		GameObject cam = Go("Main Camera", null, On(0f, 0f, 3f), typeof(Camera));
		cam.tag = "MainCamera";
		SkaterCam skaterCam = cam.AddComponent<SkaterCam>();
		// Until a rider spawns, the camera looks at the start gate.
		skaterCam.target = start.transform;
		cam.AddComponent<DirectCameraControl>();
		Go("SnowFX", null, Vector3.zero).AddComponent<FX_FollowCamera>();
		// Falling snow: a scrolling quad that a holder keeps on the camera.
		GameObject snowfall = Go("Snowfall", null, Vector3.zero, typeof(MeshRenderer));
		snowfall.renderer.sharedMaterial = Mat("Snowfall");
		snowfall.AddComponent<TextureScrolling>().v = true;
		Go("SnowfallHolder", null, Vector3.zero).AddComponent<AttachToCamera>().Objname = "Snowfall";
	}

	/// <summary>
	/// The rider's effect prefabs, by the names its SnowboardEffects asks the AssetManager for: sprays of particles,
	/// clouds of an animated texture facing the camera, and a jagged line; each with the scalers that fit its parts.
	/// </summary>
	public static List<GameObject> Effects()
	{
		List<GameObject> all = new List<GameObject>();
		foreach (string name in new[] { "FX_CarvingSpray", "FX_PowerSlideSpray" })
			all.Add(Go(name, null, Vector3.zero, typeof(ParticleEmitter), typeof(FXScaler_EllipsoidParticleEmitter), typeof(ParticleAnimator), typeof(FXScaler_ParticleAnimator), typeof(ParticleRenderer), typeof(FXScaler_ParticleRenderer)));
		foreach (string name in new[] { "FX_LandingCloud", "FX_BailCloud" })
		{
			GameObject cloud = Go(name, null, Vector3.zero, typeof(MeshRenderer), typeof(Animating_Texture_Script), typeof(FXScaler_AnimatingTexture), typeof(FXScaler_Mesh), typeof(FaceCamera));
			cloud.renderer.sharedMaterial = Mat(name);
			cloud.GetComponent<FXScaler_Mesh>().min_scale = new Vector3(0.5f, 0.5f, 0.5f);
			all.Add(cloud);
		}
		foreach (string name in new[] { "FX_LandingBling", "FX_JumpCloud" })
			all.Add(Go(name, null, Vector3.zero, typeof(LineRenderer), typeof(LineEffect), typeof(FXScaler_LineEffect)));
		// The clouds, which the game spawns at each landing, bail or jump and leaves, end themselves as one-shot bursts.
		foreach (GameObject cloud in all.FindAll(g => g.name.EndsWith("Cloud")))
		{
			cloud.AddComponent<ParticleEmitter>().oneShot = true;
			cloud.AddComponent<ParticleAnimator>().autodestruct = true;
		}
		foreach (GameObject g in all)
			PlayerLoop.RegisterResource("GameplayScenes/" + g.name, g);
		return all;
	}

	static SpawnPoint Spawn(string name, Vector3 pos, bool isStart)
	{
		SpawnPoint p = Go(name, null, pos).AddComponent<SpawnPoint>();
		p.isStartPoint = isStart;
		return p;
	}

	// A ramp rising 15 degrees above the horizontal, its jump trigger over the lip and its landing zone down the slope.
	static void Kicker(float z)
	{
		const float rampLength = 8f, pitch = 15f;
		Quaternion up = Quaternion.Euler(-pitch, 0f, 0f);
		Vector3 top = On(0f, z) + up * new Vector3(0f, 0f, rampLength / 2f);
		GameObject ramp = Go("Kicker", null, top - up * new Vector3(0f, 1f, 0f));
		ramp.transform.rotation = up;
		Box(ramp, new Vector3(8f, 2f, rampLength), false);

		GameObject landing = Go("LandingZone", null, On(0f, z + 60f, 2f));
		Box(landing, new Vector3(16f, 10f, 40f), true);

		GameObject jumpBox = Go("Jump", null, top + up * new Vector3(0f, 2f, 1f));
		jumpBox.transform.rotation = up;
		Box(jumpBox, new Vector3(8f, 4f, rampLength), true);
		Jump jump = jumpBox.AddComponent<Jump>();
		jump.landingZone = landing.GetComponent<BoxCollider>();
		jump.isNailTheTrickJump = true;
		jump.nailTheTrickParent = Go("NailTheTrick", jumpBox.transform, new Vector3(0f, 4f, 0f)).transform;
		// Its sign: the picture of the input it asks for, under a toggle.
		Replaceable sign = Go("icon_toggle", jump.nailTheTrickParent, Vector3.zero).AddComponent<Replaceable>();
		sign.replacementKey = "icon_toggle";
		Go("icon", sign.transform, Vector3.zero).AddComponent<MUIImage>().replacementKey = "icon";
	}

	// A raised flat pad at the side of the slope ending (along +x, at x0) in a quarter pipe of radius 4: ten flat
	// facets from level to vertical, and a deck on top whose edge is the lip.
	static void QuarterPipe(float x0, float z)
	{
		const float r = 4f, depth = 20f;
		float top = Y(z - depth / 2f) + 0.3f;
		Box(Go("PipePad", null, new Vector3(x0 - 10f, top - 0.1f, z)), new Vector3(20f, 0.2f, depth), false);
		for (int i = 0; i < 10; i++)
		{
			float a = 9f * i, b = a + 9f, mid = a + 4.5f;
			Vector3 p = new Vector3(x0 + r * Mathf.Sin(a * Mathf.Deg2Rad), top + r * (1f - Mathf.Cos(a * Mathf.Deg2Rad)), z);
			Vector3 q = new Vector3(x0 + r * Mathf.Sin(b * Mathf.Deg2Rad), top + r * (1f - Mathf.Cos(b * Mathf.Deg2Rad)), z);
			GameObject facet = Go("PipeFacet", null, Vector3.zero);
			facet.transform.rotation = Quaternion.Euler(0f, 0f, mid);
			facet.transform.position = (p + q) / 2f - facet.transform.up * 0.1f;
			Box(facet, new Vector3((q - p).magnitude + 0.02f, 0.2f, depth), false);
		}
		Box(Go("PipeDeck", null, new Vector3(x0 + r + 1.5f, top + r - 0.1f, z)), new Vector3(3f, 0.2f, depth), false);
	}

	// ---- Rider: the skater with its parts, the bones the code finds, its board prefab and ragdoll ----

	static readonly string[] legs = { "Leg1", "Leg2", "LegAnkle" };

	// SkaterRoot/SkaterPelvis with the spine, clearance and rotation nodes, both legs and (on the rider) the board root.
	static Transform Bones(Transform parent, bool doll)
	{
		Transform root = Bone("SkaterRoot", parent, new Vector3(0f, 0.9f, 0f), false);
		Transform pelvis = Bone("SkaterPelvis", root, Vector3.zero, doll);
		Bone("SkaterSpine1", pelvis, new Vector3(0f, 0.3f, 0f), doll);
		if (!doll)
		{
			Bone("SkaterClearanceNode", pelvis, new Vector3(0f, -0.9f, 0f), false);
			Bone("SkaterRotationNode", pelvis, Vector3.zero, false);
			Bone("SkaterDeck", Bone("SkaterBoardRoot", pelvis, new Vector3(0f, -0.9f, 0f), false), Vector3.zero, false);
		}
		foreach (string side in new[] { "L", "R" })
		{
			Transform t = pelvis;
			for (int i = 0; i < legs.Length; i++)
				t = Bone("Skater" + side + legs[i], t, new Vector3(side == "L" ? -0.15f : 0.15f, -0.3f, 0f), doll);
		}
		return root;
	}

	static Transform Bone(string name, Transform parent, Vector3 localPos, bool body)
	{
		GameObject g = Go(name, parent, localPos);
		if (body)
		{
			g.layer = RiderLayer;
			Box(g, new Vector3(0.2f, 0.3f, 0.2f), false);
			Rigidbody r = g.AddComponent<Rigidbody>();
			r.isKinematic = true;
			r.useGravity = false;
		}
		return g.transform;
	}

	static BoneTable.BonePair Pair(string left, string right)
	{
		return new BoneTable.BonePair { leftName = left, rightName = right };
	}

	static void Rider(bool skier)
	{
		GameObject rider = Go(skier ? "Skier" : "Snowboarder", null, Vector3.zero, typeof(AudioSource), typeof(AudioDistortionFilter));
		rider.tag = "Player";
		rider.layer = RiderLayer;
		Box(rider, new Vector3(0.6f, 1.8f, 0.6f), false).center = new Vector3(0f, 0.9f, 0f);
		Rigidbody body = rider.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;

		// The animated rig: Animation (clips added at spawn from the character's animation sets), mirror table, mesh.
		GameObject rig = Go("Skater", rider.transform, Vector3.zero, typeof(Animation), typeof(AnimationSetManager), typeof(AudioSource), typeof(SkaterAnimationSoundEvents));
		rig.AddComponent<AnimMirrorData>().BoneTable.pairs = new[] {
			Pair("SkaterPelvis", "SkaterPelvis"), Pair("SkaterSpine1", "SkaterSpine1"), Pair("SkaterBoardRoot", "SkaterBoardRoot"),
			Pair("SkaterDeck", "SkaterDeck"), Pair("SkaterLLeg1", "SkaterRLeg1"), Pair("SkaterLLeg2", "SkaterRLeg2"),
			Pair("SkaterLLegAnkle", "SkaterRLegAnkle") };
		Transform skeleton = Bones(rig.transform, false);
		SkinnedMeshRenderer mesh = Go("SkaterMesh", rig.transform, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
		mesh.sharedMaterial = Mat(skier ? "Skier" : "Snowboarder");
		Transform boardRoot = skeleton.Find("SkaterPelvis/SkaterBoardRoot");
		Go(skier ? "SkisMesh" : "BoardMesh", boardRoot.Find("SkaterDeck"), Vector3.zero).AddComponent<SkinnedMeshRenderer>().sharedMaterial = mesh.sharedMaterial;
		Go("BoardSounds", rider.transform, Vector3.zero, typeof(AudioSource), typeof(BoardAnimationSoundEvents));

		Skater skater = rider.AddComponent<Skater>();
		skater.girlTransform = rig.transform;
		skater.boardPrefab = (boardPrefab ? boardPrefab : boardPrefab = Board()).transform;
		skater.snowboardTrailRenderer = Trail("SnowboardTrail", boardRoot, 0f);
		skater.skiLeftTrailRenderer = Trail("SkiTrailLeft", boardRoot, -0.15f);
		skater.skiRightTrailRenderer = Trail("SkiTrailRight", boardRoot, 0.15f);
		rider.AddComponent<Riding>();
		rider.AddComponent<Jumping>();
		rider.AddComponent<Grinding>();
		rider.AddComponent<PlayerInput>();
		rider.AddComponent(typeof(Skater).Assembly.GetType("ActorReplay"));
		rider.AddComponent<ActorStats>();
		rider.AddComponent<SkaterDebug>().enabled = false;
		rider.AddComponent<BoardSoundMachine>();
		SnowboardEffects effects = rider.AddComponent<SnowboardEffects>();
		effects.carvingSprayName = "FX_CarvingSpray";
		effects.powerSlideSprayName = "FX_PowerSlideSpray";
		effects.landingGoodCloudName = "FX_LandingCloud";
		effects.landingGoodBlingName = "FX_LandingBling";
		effects.bailingCloudName = "FX_BailCloud";
		effects.jumpingCloudName = "FX_JumpCloud";

		// The ragdoll: bones named like the rider's, each a kinematic body until a bail throws it.
		GameObject doll = Go("Doll", null, Vector3.zero, typeof(SkinnedMeshRenderer));
		Bones(doll.transform, true);
		Bailing bailing = rider.AddComponent<Bailing>();
		bailing.dollInstance = doll.transform;
		bailing.ragBoard = (ragBoardPrefab ? ragBoardPrefab : ragBoardPrefab = RagBoard()).transform;

		rider.AddComponent<SkaterAnim>().objectToAnimate = rig;
	}

	static SnowTrailRenderer Trail(string name, Transform parent, float x)
	{
		return Go(name, parent, new Vector3(x, 0f, 0f), typeof(LineRenderer)).AddComponent<SnowTrailRenderer>();
	}

	// The board the rider stands on: four wheel probes (front-left, front-right, back-right, back-left) and its roll sounds.
	static GameObject Board()
	{
		GameObject board = Go("SkateBoard", null, Vector3.zero, typeof(AudioSource), typeof(BoardStats), typeof(MeshFilter), typeof(MeshRenderer));
		board.layer = RiderLayer;
		Box(board, new Vector3(0.3f, 0.1f, 1.5f), false);
		Go("SkateBoardRollChild", board.transform, Vector3.zero, typeof(AudioSource));
		float[,] at = { { -0.1f, 0.6f }, { 0.1f, 0.6f }, { 0.1f, -0.6f }, { -0.1f, -0.6f } };
		SkateBoard sb = board.AddComponent<SkateBoard>();
		sb.wheel = new Wheel[4];
		for (int i = 0; i < 4; i++)
		{
			sb.wheel[i] = Go("Wheel" + i, board.transform, new Vector3(at[i, 0], 0f, at[i, 1])).AddComponent<Wheel>();
			sb.wheel[i].num = i;
		}
		PlayerLoop.RegisterResource("GameplayScenes/SkateBoard", board);
		return board;
	}

	// The loose board thrown with the ragdoll.
	static GameObject RagBoard()
	{
		GameObject board = Go("RagBoard", null, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer));
		board.layer = RiderLayer;
		Box(board, new Vector3(0.3f, 0.1f, 1.5f), false);
		board.AddComponent<Rigidbody>().useGravity = false;
		PlayerLoop.RegisterResource("GameplayScenes/RagBoard", board);
		return board;
	}
}
