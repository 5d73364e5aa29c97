using UnityEngine;
using Xunit;

public class AirTests
{
	// Rides into the kicker with a finger swiping vertically (dy pixels a frame) and lets go once airborne; runs to the landing.
	static void SwipeOffTheKicker(Skater s, float dy)
	{
		Run.Place(s, 0f, 220f, 20f);
		Input.SetMouseButton(0, true);
		for (int i = 0; i < 40 && !s.AirState(); i++)
		{
			Input.SetMousePosition(new Vector3(640f, 360f + dy * i, 0f));
			PlayerLoop.Frame();
		}
		Input.SetMouseButton(0, false);
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.LandingGood, 90), "landed: " + s.lState);
	}

	[Fact]
	public void J38_SwipedFlipsOffTheKickerLandAndScore()
	{
		Skater s = Run.Start();
		// Rotation at 270 degrees a second: a single flip fits the kicker's two seconds of air.
		Upgrades.upgradeValues[(int)UpgradeTypes.RotationSpeed] = 1.5f;
		SwipeOffTheKicker(s, -8f);
		Assert.Equal("Back Flip ", GUIHudScreen.instance.trickText.text);
		float score = GameManager.instance.score;
		Assert.Equal(500f * GameManager.instance.Multiplier, score, 2);
		// The next jump's flip is its own: an up swipe is a front flip.
		SwipeOffTheKicker(s, 8f);
		Assert.Equal("Front Flip ", GUIHudScreen.instance.trickText.text);
	}

	[Fact]
	public void Jumping_OnlyALandingFromAJumpBoxCountsForTheJumpsGoal()
	{
		Skater s = Run.Start();
		GoalHitXObjects goal = (GoalHitXObjects)GameManager.activeLevel.goalEntries.Find(g => g is GoalHitXObjects && ((GoalHitXObjects)g).type == GoalTrickObjectType.Jumps);
		SwipeOffTheKicker(s, 0f);
		Assert.Equal(1, goal.totalHit);
		// A drop from high above the slope lands without a jump box.
		RaycastHit hit;
		Physics.Raycast(new Vector3(0f, 1000f, 300f), Vector3.down, out hit, 2000f, 1);
		s.Teleport(hit.point + Vector3.up * 101f, Quaternion.identity, 0f);
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.Falling, 40), "falling: " + s.lState);
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.LandingGood, 150), "landed: " + s.lState);
		Assert.Equal(1, goal.totalHit);
	}

	// Draws a trick on the HUD grid as a finger does: down on the first button, across the others (or '*', off the
	// grid onto another HUD element), then up.
	static void DrawTrick(string letters)
	{
		GUIHudScreen hud = GUIHudScreen.instance;
		for (int i = 0; i < letters.Length; i++)
		{
			Vector3 p = MUISystem.instance.camera.WorldToScreenPoint((letters[i] == '*' ? hud.button_pause.gameObject : hud.trickCollision[letters[i] - 'A']).transform.position);
			Input.SetMousePosition(new Vector3(p.x, p.y, 0f));
			Input.SetMouseButton(0, true);
			PlayerLoop.Run(2);
		}
		Input.SetMouseButton(0, false);
		PlayerLoop.Run(3);
	}

	[Fact]
	public void J39_GrabDrawnOnTheTrickGridScoresAndNailsTheTrick()
	{
		// With this seed the kicker asks for D.
		UnityEngine.Random.seed = 5;
		Skater s = Run.Start();
		Jump jump = GameObject.Find("Jump").GetComponent<Jump>();
		// The kicker's sign shows the input to nail.
		Assert.Equal("InputGrid_" + jump.requiredInput, jump.nailTheTrickParent.GetComponentInChildren<MUIImage>().textureAsset.name);
		TrickEntry trick = TrickEntry.GetTrickEntry(jump.requiredInput);
		Run.Place(s, 0f, 215f, 30f);
		Assert.True(Harness.RunUntil(() => s.AirState() && GUIHudScreen.instance.IsTrickInputActive(), 60), "trick input on in the air");
		DrawTrick(jump.requiredInput.ToString());
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.LandingGood, 90), "landed: " + s.lState);
		Assert.Equal(trick.header, GUIHudScreen.instance.trickText2.text);
		// The grab's points, and the 1000 the nailed trick shows on the HUD.
		Assert.Equal((trick.points + 1000f) * GameManager.instance.Multiplier, GameManager.instance.score, 2);
	}

	[Fact]
	public void Hud_AFingerLeavingTheTrickGridEndsTheTrick()
	{
		Skater s = Run.Start();
		Run.Place(s, 0f, 215f, 30f);
		Assert.True(Harness.RunUntil(() => s.AirState() && GUIHudScreen.instance.IsTrickInputActive(), 60), "trick input on in the air");
		DrawTrick("A*B");
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.LandingGood, 90), "landed: " + s.lState);
		Assert.Equal(TrickEntry.GetTrickEntry(TrickInput.A).header, GUIHudScreen.instance.trickText2.text);
	}

	[Fact]
	public void J42_QuarterPipeLipStallOrVertLaunchAndLand()
	{
		Skater s = Run.Start();
		float pad = GameObject.Find("PipePad").transform.position.y + 0.2f;
		// Rolling up the quarter pipe just fast enough to reach the lip: a lip stall, then back down and out.
		s.Teleport(new Vector3(34f, pad, 420f), Quaternion.LookRotation(Vector3.right), 12f);
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.VertLip, 40), "lip stall: " + s.lState);
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.LandingGood, 60), "dropped back in: " + s.lState);
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.Coasting && s.velocity.x < -3f, 40), "riding out of the pipe");
		// Faster, the wall launches the rider straight up into vert air, to come back down the wall.
		s.Teleport(new Vector3(28f, pad, 420f), Quaternion.LookRotation(Vector3.right), 15f);
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.VertLaunch, 40), "launched: " + s.lState);
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.VertAir, 10));
		Assert.True(s.jumping.vertAirBack && !s.jumping.transferOut, "coming back down the wall, no transfer");
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.LandingGood, 60), "landed: " + s.lState);
	}
}
