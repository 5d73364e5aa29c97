/*
 * Boots from the preloader to the landing screen in the shell scene, then checks that the second
 * splash fades out within 30 frames and the preloader is gone.
 */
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
		// The second splash fades out over the menu.
		MUIImage splash = ((Preloader)Object.FindObjectOfType(typeof(Preloader))).secondSplash;
		PlayerLoop.Run(30);
		Assert.True(splash.GetAlpha() <= 0f);
		Assert.Null(Object.FindObjectOfType(typeof(Preloader)));
	}
}
