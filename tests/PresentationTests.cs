/*
 * Checks what a run shows and plays: which audio clips are playing, how effect materials and the
 * bail cloud animate, and where the camera and the objects bound to it sit. Playing scans every
 * AudioSource for a playing clip of a given name, so a test needs only the clip name. Runs start
 * through Run.Start, or by tapping Play twice and handing over to RunTests.Ride, and then step
 * frames with PlayerLoop before each check.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PresentationTests
{
	static bool Playing(string clip)
	{
		// A source with no clip is skipped before its name is read.
		return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Any(a => a.isPlaying && a.clip != null && a.clip.name == clip);
	}

	[Fact]
	public void J53_ARunPlaysItsMusicGameSoundsBoardSoundsAndWhoosh()
	{
		Harness.BootToMenu();
		Assert.True(Playing("Music_01"), "menu music from the playlist");
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_play);
		Skater s = RunTests.Ride();
		Assert.True(Playing("runStart"));
		// Either track may be chosen for the run.
		Assert.True(Playing("Music_01") || Playing("Music_02"));
		Assert.True(Playing("plr_vertical_wind"));
		Assert.True(Harness.RunUntil(() => Playing("roll"), 60), "the board rolls on the snow");
		Transform whoosh = ((WhooshPassbyTrigger)Object.FindObjectOfType(typeof(WhooshPassbyTrigger))).transform;
		// Set 30 units before the whoosh trigger at speed 25 so the rider passes it fast.
		s.Teleport(new Vector3(0f, 200f, whoosh.position.z - 30f), Quaternion.identity, 25f);
		Assert.True(Harness.RunUntil(() => Playing("whoosh"), 120), "whoosh as the rider passes at speed");
	}

	[Fact]
	public void TheRunsEffectsAnimateTheirMaterials()
	{
		Skater s = Run.Start();
		Renderer snowfall = GameObject.Find("Snowfall").renderer;
		Vector2 o = snowfall.material.GetTextureOffset("_MainTex");
		// The snowfall texture has moved along y only.
		Assert.True(o.y > 0f && o.x == 0f, "the falling snow scrolls down: " + o);
		// A bail on the snow puts down the rider's bail cloud: at its scaler's least size, its texture running through
		// the frames, turned to the camera.
		Run.Place(s, 0f, 40f, 8f);
		Input.SetKey(KeyCode.B, true);
		PlayerLoop.Run(2);
		Input.SetKey(KeyCode.B, false);
		GameObject cloud = GameObject.Find("FX_BailCloud(Clone)");
		Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), cloud.transform.localScale);
		Vector2 frame = cloud.renderer.material.GetTextureOffset("_MainTex");
		PlayerLoop.Run(10);
		// The frame offset has changed after ten frames.
		Assert.NotEqual(frame, cloud.renderer.material.GetTextureOffset("_MainTex"));
		// The cloud's forward points within one degree of the camera.
		Assert.True(Vector3.Angle(cloud.transform.forward, Camera.main.transform.position - cloud.transform.position) < 1f);
		// A destroyed Unity object compares equal to null, so !cloud becomes true once the cloud
		// is gone.
		Assert.True(Harness.RunUntil(() => !cloud, 120), "the cloud ends itself");
	}

	[Fact]
	public void J54_TheCameraFollowsTheRiderAndTheCameraBoundObjectsFollowIt()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_play);
		Skater s = RunTests.Ride();
		Camera cam = Camera.main;
		Assert.Equal(s.transform, cam.GetComponent<SkaterCam>().target);
		PlayerLoop.Run(60);
		Vector3 toRider = s.transform.position - cam.transform.position;
		// Within 20 units, with the rider ahead in z and below the camera.
		Assert.True(toRider.magnitude < 20f && toRider.z > 2f && toRider.y < 0f, "behind the rider: " + toRider);
		Assert.True(Vector3.Angle(cam.transform.forward, toRider) < 20f, "looking at the rider");
		Assert.False(cam.GetComponent<SkaterCam>().bigAirMode);
		// The FX_FollowCamera object stays within one unit of the camera.
		Assert.True(Vector3.Distance(cam.transform.position, ((FX_FollowCamera)Object.FindObjectOfType(typeof(FX_FollowCamera))).transform.position) < 1f);
		Transform snowfall = GameObject.Find("Snowfall").transform;
		Assert.Equal(cam.transform, snowfall.parent);
		// Snowfall hangs from the camera at zero local offset, so it moves with the camera.
		Assert.Equal(Vector3.zero, snowfall.localPosition);
	}
}
