/*
 * Tests for the dialog and toast queue on the menu. Dialogs are opened through `DialogManager` and
 * `NotificationManager`, and buttons are pressed with `Harness.Tap`. `Part` finds a dialog's shown
 * pieces by replacement key and prefab name. The tests check stacking order, button callbacks,
 * loading-bar progress per dialog id, and when the coroutine wait and timed toasts end.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class DialogTests
{
	[Fact]
	public void J8_DialogsQueueAndCloseOnTheirButtons()
	{
		Harness.BootToMenu();
		DialogManager dm = DialogManager.instance;
		int ok = 0, cancel = 0, single = 0;
		dm.DoTwoButtonDialog("Quit?", "Quit", e => ok++, "Yes", e => cancel++, "No");
		Assert.Equal("Quit?", Part<BitmapTextRenderer>("TwoButtonDialog", "message").text);
		Assert.Equal("No", Part<BitmapTextRenderer>("TwoButtonDialog", "cancelbuttontext").text);
		// The settings button lies under the dialog, so the options screen must stay closed.
		Harness.Tap(GUILandingScreen.instance.button_settings); // behind the dialog: takes no tap
		Assert.False(GUIOptionsScreen.instance.gameObject.activeInHierarchy);
		dm.DoOneButtonDialog("Saved", "Done", e => single++);
		// The newer dialog covers the older one, whose button is no longer found.
		Assert.Null(Part<MUIButton>("TwoButtonDialog", "ok_button"));
		Harness.Tap(Part<MUIButton>("OneButtonDialog", "ok_button"));
		Assert.Equal(1, single);
		Assert.Null(Part<MUIButton>("OneButtonDialog", "ok_button"));
		Harness.Tap(Part<MUIButton>("TwoButtonDialog", "cancel_button"));
		// The one-button callback ran once, then cancel ran once; ok never did.
		Assert.Equal(new[] { 0, 1, 1 }, new[] { ok, cancel, single });
		Assert.False(dm.DialogActive());
	}

	[Fact]
	public void J8_LoadingBarFollowsItsOwnDialogAndWaitEndsWhenAllClose()
	{
		Harness.BootToMenu();
		DialogManager dm = DialogManager.instance;
		// The returned id selects the bar; a call with any other id, as at loading + 7, changes
		// nothing.
		int loading = dm.DoLoadingDialog("Loading");
		dm.UpdateLoadingBar(loading, 0.4f);
		dm.UpdateLoadingBar(loading + 7, 0.9f);
		Assert.Equal(0.4f, dm.GetLoadingBarProgress(loading), 3);
		// Progress is clamped: 2 reads back as 1.
		dm.UpdateLoadingBar(loading, 2f);
		Assert.Equal(1f, dm.GetLoadingBarProgress(loading), 3);
		int status = dm.DoStatusDialog("Signing in");
		// With a status dialog on top, the loading bar's progress reads 0.
		Assert.Equal(0f, dm.GetLoadingBarProgress(loading));
		Waiter w = new GameObject("w").AddComponent<Waiter>();
		PlayerLoop.Run(1);
		dm.CloseDialog(status);
		PlayerLoop.Run(3);
		// Closing the status dialog brings the loading dialog back with its message.
		Assert.Equal("Loading", Part<BitmapTextRenderer>("LoadingDialog", "message").text);
		Assert.False(w.done);
		dm.CloseDialog(loading);
		PlayerLoop.Run(3);
		// The wait ends only once every dialog is closed.
		Assert.True(w.done);
	}

	[Fact]
	public void J8_ToastsShowOneAfterAnotherForTheirTime()
	{
		Harness.BootToMenu();
		NotificationManager n = NotificationManager.instance;
		n.DoNotification("StatusDialog", new System.Collections.Generic.Dictionary<string, object> { { "message", "Level up" } });
		n.DoNotification("StatusDialog", new System.Collections.Generic.Dictionary<string, object> { { "message", "New trick" } });
		Assert.Equal("Level up", Part<BitmapTextRenderer>("StatusDialog", "message").text);
		// One toast's time in frames plus 3 spare frames moves to the next toast.
		PlayerLoop.Run((int)(n.NotificationTime / PlayerLoop.frameTime) + 3);
		Assert.Equal("New trick", Part<BitmapTextRenderer>("StatusDialog", "message").text);
		PlayerLoop.Run((int)(n.NotificationTime / PlayerLoop.frameTime) + 3);
		Assert.False(n.DialogActive());
		Assert.False(DialogManager.instance.DialogActive());
	}

	/// <summary>
	/// Sets done when the coroutine returned by `WaitForDialog` completes.
	/// </summary>
	class Waiter : MonoBehaviour
	{
		public bool done;

		IEnumerator Start()
		{
			yield return DialogManager.instance.WaitForDialog();
			done = true;
		}
	}

	/// <summary>The shown part with this replacement key in a dialog made from the named prefab.</summary>
	static T Part<T>(string dialog, string key) where T : Replaceable
	{
		// Matches by prefix because the root's name may carry a clone suffix. Returns the first
		// match or null.
		foreach (T r in Object.FindObjectsOfType(typeof(T)))
			if (r.replacementKey == key && r.transform.root.name.StartsWith(dialog))
				return r;
		return null;
	}
}
