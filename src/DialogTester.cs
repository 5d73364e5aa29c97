/*
 * Test harness that waits for MasterObject to finish initializing, shows a status dialog for three
 * seconds and closes it by id. It then opens eight button dialogs in quick succession.
 */
using UnityEngine;
using System.Collections;

public class DialogTester : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(TestDialogs());
	}
	
	IEnumerator TestDialogs()
	{
		// Yielding 0 waits one frame between checks.
		while (!MasterObject.initialized) { yield return 0; }
		var status = DialogManager.instance.DoStatusDialog("Status test");
		yield return new WaitForSeconds(3);
		DialogManager.instance.CloseDialog(status);
		// Each DoDialog call pushes the previous dialog onto the pending stack. The last one
		// opened shows first, and the others appear one at a time as their buttons are pressed.
		for (int i=0; i<2; i++)
		{
			DialogManager.instance.DoOneButtonDialog("Solo one button", "One", OneButtonOk);
			DialogManager.instance.DoOneButtonDialog("Custom one button", "One", OneButtonOk, "OKAAY");
			
			DialogManager.instance.DoTwoButtonDialog("two button", "two", TwoButtonOk);
			DialogManager.instance.DoTwoButtonDialog("two button", "two", TwoButtonOk, "OKK", TwoButtonCancel, "NOOO");
		}
	}
	
	void OneButtonOk(MUIElement element)
	{
		GeneratedPlugin.DebugLog("OneButtonOk");
	}
	
	void TwoButtonOk(MUIElement element)
	{
		GeneratedPlugin.DebugLog("TwoButtonOk");
	}
	
	void TwoButtonCancel(MUIElement element)
	{
		GeneratedPlugin.DebugLog("TwoButtonCancel");
	}
}
