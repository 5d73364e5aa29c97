/*
 * Rides the skater through placed level objects and checks what they pay. Run.Start boots into
 * gameplay, and Run.Place drops the rider onto the slope at a chosen x and z with a speed. The
 * tests then step frames until GameManager counters or the rider's state change. Scores are
 * compared with the multiplier and upgrade values read at run time, so the checks hold at any
 * upgrade level.
 */
using UnityEngine;
using Xunit;

public class LevelObjectTests
{
	[Fact]
	public void J43_GatesPayOutAndTwoQuickComboGatesChain()
	{
		Skater s = Run.Start();
		GameManager gm = GameManager.instance;
		Run.Place(s, 0f, 50f, 15f);
		// Read before the ride, since the multiplier gates raise it.
		float multiplier = gm.Multiplier;
		Assert.True(Harness.RunUntil(() => gm.comboGatesHit == 2, 300), "rode through the gates");
		Assert.Equal(1, gm.pointGatesHit);
		Assert.Equal(1, gm.cashGatesHit);
		Assert.Equal(1, gm.multiplierGatesHit);
		// The single point gate pays 150 times the score bonus and the multiplier taken before the
		// gates.
		Assert.Equal(150f * Upgrades.GetUpgradeValue(UpgradeTypes.ScoreBonus) * multiplier, gm.score, 2);
		Assert.Equal(Mathf.RoundToInt(Upgrades.GetUpgradeValue(UpgradeTypes.CashBonus)), gm.coins);
		// The first quick-combo gate opens the window, the second chains within it for +0.25.
		Assert.Equal(multiplier + Upgrades.GetUpgradeValue(UpgradeTypes.MultiplierBonus) + 0.25f, gm.Multiplier, 3);
		Assert.True(GUIHudScreen.instance.quickComboScreen.activeSelf);
		Assert.False(GameObject.Find("Gate_Points").GetComponent<Gate>().objectToDisable.activeSelf);
	}

	[Fact]
	public void J44_DestructableScoresAndRiderTypeSecretsOpenOnlyToTheirRider()
	{
		Skater s = Run.Start();
		GameObject mine = GameObject.Find(s.isSkier ? "SkiersOnly" : "SnowboardersOnly"), other = GameObject.Find(s.isSkier ? "SnowboardersOnly" : "SkiersOnly");
		// Set on the other rider type's lane at z 315: after 45 frames the rider is past z 340,
		// that path is still shut and nothing has scored.
		Run.Place(s, other.transform.position.x, 315f, 12f);
		PlayerLoop.Run(45);
		Assert.True(s.transform.position.z > 340f);
		Assert.True(other.activeSelf);
		Assert.Equal(0f, GameManager.instance.score);

		Run.Place(s, mine.transform.position.x, 315f, 12f);
		Assert.True(Harness.RunUntil(() => !mine.activeSelf, 45), "smashed");
		// Smashing the destructable pays 2500 times the current multiplier.
		Assert.Equal(2500f * GameManager.instance.Multiplier, GameManager.instance.score, 2);
	}

	[Fact]
	public void J41_GrindsTheRailAndScoresItsTime()
	{
		Skater s = Run.Start();
		Run.Place(s, -8f, 340f, 12f);
		// x -8, z 340 at speed 12 leads onto the rail; a failure prints the state reached.
		Assert.True(Harness.RunUntil(() => s.lState == Skater.Loco.Grinding, 40), "on the rail: " + s.lState);
		Assert.True(Harness.RunUntil(() => s.lState != Skater.Loco.Grinding, 90), "off the rail's end");
		// Past z 384 shows the rider left by the rail's far end.
		Assert.True(s.transform.position.z > 384f);
		Assert.Equal("50/50", GUIHudScreen.instance.trickText.text);
		// 1250 times the root of the seconds on the rail: the 30 m rail takes 1-2 s at this speed.
		Assert.InRange(GameManager.instance.score / GameManager.instance.Multiplier, 1250f, 1250f * Mathf.Sqrt(2f));
	}
}
