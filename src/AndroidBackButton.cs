/*
 * When Escape is pressed, pauses the game and shows a two-button dialog; OK quits the application,
 * and cancel closes the dialog.
 */
using UnityEngine;

public class AndroidBackButton : MonoBehaviour
{
    private int dialogHandle;

    private void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
        {
            // Closes the dialog saved from the previous press before dialogHandle is overwritten
            // with the new dialog's handle.
            DialogManager.instance.CloseDialog(dialogHandle);
            GameManager.instance.PauseGame();
            dialogHandle = DialogManager.instance.DoTwoButtonDialog(
                Util.GetLocalizedString(1100771602), Util.GetLocalizedString(372405233),
                dialogOKCallback, Util.GetLocalizedString(475153),
                dialogCanceledCallback, Util.GetLocalizedString(452491425)
            );
        }
    }

    public void dialogOKCallback(MUIElement element)
    {
        Application.Quit();
    }

    public void dialogCanceledCallback(MUIElement element)
    {
        DialogManager.instance.CloseDialog(dialogHandle);
    }
}
