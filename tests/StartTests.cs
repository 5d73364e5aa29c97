using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void J1_BootsFromThePreloaderToTheLandingScreen()
	{
		Harness.Fresh();
		PlayerLoop.LoadFirstScene();
		Assert.True(Harness.RunUntil(() => Object.FindObjectOfType(typeof(GUILandingScreen)) != null, 1500));
		Assert.True(MasterObject.initialized);
		Assert.True(JsonManager.doneLoading);
		Assert.True(GUIPersistentScreen.instance.gameObject.activeInHierarchy);
		Assert.Equal("UI_Shell", Application.loadedLevelName);
	}
}
