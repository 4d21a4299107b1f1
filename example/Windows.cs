/*
 * The window prefabs, built when the game first loads them from Resources.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class Windows
{
    public static void Register()
    {
        Resources.RegisterPrefab("Windows/ConfirmDialog", ConfirmDialog);
        Lists.RegisterWindows();
    }

    static GameObject ConfirmDialog()
    {
        ConfirmDialog dialog = Window<ConfirmDialog>("ConfirmDialog");
        Transform container = dialog.container.transform;
        dialog.messageLabel = Label(container, "Message", null, 0, 1);
        dialog.noButton = Button(container, "NoButton", dialog, "OnNoButtonClick", "No", -2, -1);
        dialog.yesButton = Button(container, "YesButton", dialog, "OnYesButtonClick", "Yes", 2, -1);
        return dialog.gameObject;
    }
}
