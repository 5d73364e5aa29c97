using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void J1_BootsFromThePreloaderToTheLandingScreen()
	{
		Harness.BootToMenu();
		Assert.True(MasterObject.initialized);
		Assert.True(GUILandingScreen.instance.gameObject.activeInHierarchy);
		Assert.True(GUIPersistentScreen.instance.gameObject.activeInHierarchy);
		Assert.Equal("UI_Shell", Application.loadedLevelName);
	}
}
