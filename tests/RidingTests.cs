using UnityEngine;
using Xunit;

// Starts a run as a player does and puts the rider where a test needs it.
static class Run
{
	/// <summary>Boot to the menu, Play on the landing screen, Play on the main menu, ride into Gameplay.</summary>
	public static Skater Start()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		Assert.True(Harness.RunUntil(() => GUIMainMenuScreen.instance.gameObject.activeInHierarchy, 60));
		Harness.Tap(GUIMainMenuScreen.instance.button_play);
		Assert.True(Harness.RunUntil(() => GameManager.instance.IsGameplay(), 600), "gameplay");
		PlayerLoop.Run(10);
		return GameManager.skater;
	}

	/// <summary>Teleports the rider onto the slope at (x, z) facing downhill at the given speed, as a respawn does.</summary>
	public static void Place(Skater s, float x, float z, float speed)
	{
		RaycastHit hit;
		Assert.True(Physics.Raycast(new Vector3(x, 1000f, z), Vector3.down, out hit, 2000f, 1));
		s.Teleport(hit.point, Quaternion.identity, speed);
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.Coasting, 60), "riding after the teleport: " + s.lState);
	}

	/// <summary>Holds a finger at screen x (as the game reads the mouse) for the given frames.</summary>
	public static void Hold(float x, int frames, float y = 300f)
	{
		Input.SetMousePosition(new Vector3(x, y, 0f));
		Input.SetMouseButton(0, true);
		PlayerLoop.Run(frames);
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
	}
}

public class RidingTests
{
	[Fact]
	public void J37_SteersCarvesAndPowerSlidesWithTheFinger()
	{
		Skater s = Run.Start();
		Run.Place(s, 0f, 40f, 8f);
		Input.SetMousePosition(new Vector3(400f, 300f, 0f));
		Input.SetMouseButton(0, true);
		PlayerLoop.Run(6);
		Assert.Equal(Skater.Loco.TurningLeft, s.lState);
		Input.SetMousePosition(new Vector3(1180f, 300f, 0f));
		PlayerLoop.Run(4);
		Assert.Equal(Skater.Loco.CarvingRight, s.lState);
		Input.SetMousePosition(new Vector3(10f, 300f, 0f));
		PlayerLoop.Run(10);
		Assert.Equal(Skater.Loco.PowerCarvingLeft, s.lState);
		float speed = s.speed;
		PlayerLoop.Run(8);
		Assert.True(s.speed < speed - 0.5f, "the slide brakes: " + speed + " -> " + s.speed);
		Input.SetMouseButton(0, false);
		Assert.True(s.transform.position.x < -1f, "steered left: " + s.transform.position);
	}

	[Fact]
	public void J40_DoubleTapRevertsAndShowsTheHop()
	{
		Skater s = Run.Start();
		Run.Place(s, 0f, 40f, 8f);
		Run.Hold(640f, 1);
		Run.Hold(640f, 1);
		Assert.Equal(Skater.Loco.Revert, s.lState);
		Assert.Equal("180 Hop", GUIHudScreen.instance.trickText.text);
	}

	[Fact]
	public void J46_BailThrowsTheDollSplattersAndRecoversAtTheSpawnPoint()
	{
		Skater s = Run.Start();
		Run.Place(s, 0f, 40f, 8f);
		int bails = GameManager.instance.totalBails;
		Input.SetKey(KeyCode.B, true);
		PlayerLoop.Run(2);
		Input.SetKey(KeyCode.B, false);
		Assert.Equal(Skater.Loco.Bailing, s.lState);
		Assert.Equal(bails + 1, GameManager.instance.totalBails);
		Assert.True(GUISnowSplatterScreen.instance.gameObject.activeInHierarchy);
		SkinnedMeshRenderer doll = s.bailing.dollInstance.GetComponent<SkinnedMeshRenderer>(), rider = s.GetComponentInChildren<SkinnedMeshRenderer>();
		Rigidbody pelvis = s.bailing.dollInstance.Find("SkaterRoot/SkaterPelvis").GetComponent<Rigidbody>();
		Assert.True(doll.enabled && !rider.enabled && !pelvis.isKinematic, "the ragdoll is thrown in the rider's place");
		Assert.True(Harness.RunUntil(() => s.lState != Skater.Loco.Bailing, 90));
		Assert.True(!doll.enabled && rider.enabled && pelvis.isKinematic, "the rider is back");
		Assert.False(GUISnowSplatterScreen.instance.gameObject.activeInHierarchy);
		Assert.True(s.transform.position.z < 20f, "back at the start: " + s.transform.position);
	}

	[Fact]
	public void J45_CheckpointOutOfBoundsPushAndRespawnFromTheVoid()
	{
		Skater s = Run.Start();
		SpawnPoint checkpoint = GameObject.Find("CheckpointSpawnPoint").GetComponent<SpawnPoint>();
		Run.Place(s, 0f, 165f, 12f);
		Assert.True(Harness.RunUntil(() => SpawnPoint.activeSpawnPoint == checkpoint, 60), "checkpoint reached");
		float saved = GameManager.instance.score;

		// On the out-of-bounds snow at the side the rider is kicked back toward the line.
		s.Teleport(new Vector3(-55f, 200f, 220f), Quaternion.identity, 5f);
		PlayerLoop.Run(15);
		Assert.True(s.velocity.x > 5f && s.speed >= 19f, "pushed back in: " + s.velocity);

		// Fallen off the side of the slope, the rider comes back at the checkpoint, with the score it had there.
		s.Teleport(new Vector3(80f, 150f, 300f), Quaternion.identity, 0f);
		GameManager.instance.AddScore(500f, GoalTrickLimitation.NoLimitation);
		Assert.True(Harness.RunUntil(() => Vector3.Distance(s.transform.position, checkpoint.transform.position) < 2f, 90), "respawned: " + s.transform.position + Time.frameCount);
		Assert.Equal(saved, GameManager.instance.score);

		// Back on the slope within two seconds of dropping off the other side, the rider stays; the next fall is sent back again.
		s.Teleport(new Vector3(-80f, 150f, 300f), Quaternion.identity, 0f);
		PlayerLoop.Run(5);
		Run.Place(s, 0f, 300f, 10f);
		PlayerLoop.Run(70);
		Assert.True(s.transform.position.z > 300f, "not sent back: " + s.transform.position);
		s.Teleport(new Vector3(80f, 150f, 300f), Quaternion.identity, 0f);
		Assert.True(Harness.RunUntil(() => Vector3.Distance(s.transform.position, checkpoint.transform.position) < 2f, 90), "respawned again: " + s.transform.position);
	}

}
