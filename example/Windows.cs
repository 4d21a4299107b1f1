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
        LevelScene.RegisterPrefabs();
        Resources.RegisterPrefab("Windows/PauseWindow", PauseWindow);
        Resources.RegisterPrefab("Windows/ReviewWindow", ReviewWindow);
        Resources.RegisterPrefab("Windows/TutorialMessageWindow", TutorialMessageWindow);
    }

    static GameObject PauseWindow()
    {
        MaskedWindow window = Window<MaskedWindow>("PauseWindow");
        Transform container = window.container.transform;
        Label(container, "Title", "Pause_Title", 0, 3);
        Button(container, "ContinueButton", window, "Close", "Pause_Continue", 0, 1.5f);
        GameObject levels = Child(container, "LevelsButton", 0, 0);
        levels.AddComponent<BackButton>().scene = "LevelsList";
        levels.AddComponent<UIButton>().onClick.AddPersistentListener(levels.GetComponent<BackButton>(), "OnButtonClick");
        Label(levels.transform, "Label", "Pause_Levels");
        GameObject home = Child(container, "HomeButton", 0, -1.5f);
        home.AddComponent<BackButton>().scene = "Lobby";
        home.AddComponent<UIButton>().onClick.AddPersistentListener(home.GetComponent<BackButton>(), "OnButtonClick");
        Label(home.transform, "Label", "Pause_Home");
        GameObject settings = Child(container, "SettingsButton", 0, -3);
        settings.AddComponent<UIButton>().onClick.AddPersistentListener(settings.AddComponent<SettingsButton>(), "OnButtonClick");
        Label(settings.transform, "Label", "Pause_Settings");
        return window.gameObject;
    }

    static GameObject ReviewWindow()
    {
        ReviewWindow window = Window<ReviewWindow>("ReviewWindow");
        Transform container = window.container.transform;
        Label(container, "Message", "Review_Message", 0, 2);
        window.rateButton = Button(container, "RateButton", window, "OnRateButtonClick", "Review_Rate", 0, 0);
        window.laterButton = Button(container, "LaterButton", window, "OnLaterButtonClick", "Review_Later", -2, -2);
        window.noButton = Button(container, "NoButton", window, "OnNoButtonClick", "Review_Never", 2, -2);
        return window.gameObject;
    }

    static GameObject TutorialMessageWindow()
    {
        TutorialMessageWindow window = Window<TutorialMessageWindow>("TutorialMessageWindow", false);
        window.message = Label(window.container.transform, "Message");
        window.topPosition = Child(window.transform, "TopPosition", 0, 6).transform;
        window.bottomPosition = Child(window.transform, "BottomPosition", 0, -6).transform;
        return window.gameObject;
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
