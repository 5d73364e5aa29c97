using System.Linq;
using UnityEngine;
using Xunit;

public class PresentationTests
{
	static bool Playing(string clip)
	{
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
		Assert.True(Playing("Music_01") || Playing("Music_02"));
		Assert.True(Playing("plr_vertical_wind"));
		Assert.True(Harness.RunUntil(() => Playing("roll"), 60), "the board rolls on the snow");
		Transform whoosh = ((WhooshPassbyTrigger)Object.FindObjectOfType(typeof(WhooshPassbyTrigger))).transform;
		s.Teleport(new Vector3(0f, 200f, whoosh.position.z - 30f), Quaternion.identity, 25f);
		Assert.True(Harness.RunUntil(() => Playing("whoosh"), 120), "whoosh as the rider passes at speed");
	}

	[Fact]
	public void EffectComponentsAnimateTheirMaterials()
	{
		Harness.BootToMenu();
		GameObject fx = new GameObject("fx", typeof(MeshRenderer));
		fx.SetActive(false);
		fx.renderer.material = new Material((Shader)null);
		fx.AddComponent<Animating_Texture_Script>().framesPerSecond = 8f;
		fx.AddComponent<FXScaler_AnimatingTexture>().min_framesPerSecond = 4f;
		fx.AddComponent<FXScaler_Mesh>().min_scale = new Vector3(0.5f, 0.5f, 0.5f);
		fx.SetActive(true);
		PlayerLoop.Run(3);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), fx.transform.localScale);
		Assert.Equal(new Vector2(0.25f, 0.5f), fx.renderer.material.GetTextureScale("_MainTex"));
		Vector2 frame = fx.renderer.material.GetTextureOffset("_MainTex");
		PlayerLoop.Run(10);
		Assert.NotEqual(frame, fx.renderer.material.GetTextureOffset("_MainTex"));
		GameObject scroll = new GameObject("scroll", typeof(MeshRenderer));
		scroll.renderer.material = new Material((Shader)null);
		TextureScrolling t = scroll.AddComponent<TextureScrolling>();
		t.u = true;
		PlayerLoop.Run(2);
		Vector2 o = scroll.renderer.material.GetTextureOffset("_MainTex");
		Assert.True(o.x > 0f && o.y == 0f);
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
		Assert.True(toRider.magnitude < 20f && toRider.z > 2f && toRider.y < 0f, "behind the rider: " + toRider);
		Assert.True(Vector3.Angle(cam.transform.forward, toRider) < 20f, "looking at the rider");
		Assert.False(cam.GetComponent<SkaterCam>().bigAirMode);
		Assert.True(Vector3.Distance(cam.transform.position, ((FX_FollowCamera)Object.FindObjectOfType(typeof(FX_FollowCamera))).transform.position) < 1f);

		GameObject board = new GameObject("Scoreboard");
		GameObject holder = new GameObject("holder");
		holder.AddComponent<AttachToCamera>().Objname = "Scoreboard";
		GameObject sign = new GameObject("sign");
		sign.AddComponent<FaceCamera>().SetParent(s.transform);
		PlayerLoop.Run(2);
		Assert.Equal(cam.transform, board.transform.parent);
		Assert.Equal(Vector3.zero, board.transform.localPosition);
		Assert.True(Vector3.Angle(sign.transform.forward, cam.transform.position - sign.transform.position) < 1f);
	}
}
