/*
 * The window prefabs, built when the game first loads them from Resources.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Registers every window factory by its Resources path and pulls in the Lists and Level prefabs.
/// Scenes.Register calls it before Boot.
/// </summary>
public static class Windows
{
    public static void Register()
    {
        // Registration only stores each factory; no window is built here.
        Resources.RegisterPrefab("Windows/ConfirmDialog", ConfirmDialog);
        Lists.RegisterWindows();
        LevelScene.RegisterPrefabs();
        Resources.RegisterPrefab("Windows/PauseWindow", PauseWindow);
        Resources.RegisterPrefab("Windows/ReviewWindow", ReviewWindow);
        Resources.RegisterPrefab("Windows/TutorialMessageWindow", TutorialMessageWindow);
        Resources.RegisterPrefab("Windows/SettingsWindow", SettingsWindow);
        Resources.RegisterPrefab("Windows/LanguagesWindow", LanguagesWindow);
        Resources.RegisterPrefab("Windows/AppodealWindow", AppodealWindow);
        Resources.RegisterPrefab("Windows/AppodealAnswerWindow", AppodealAnswerWindow);
    }

    static GameObject SettingsWindow()
    {
        SettingsWindow window = Window<SettingsWindow>("SettingsWindow");
        Transform container = window.container.transform;
        Label(container, "Title", "Settings_Title", 0, 3);
        // The two buttons stack at y 1 and −1 under the keyed title at 3, and each calls a handler
        // on the window.
        window.languageButton = Button(container, "LanguageButton", window, "OnLanguageButtonClick", "Settings_Language", 0, 1);
        window.consentButton = Button(container, "ConsentButton", window, "OnConsentButtonClick", "Settings_Consent", 0, -1);
        return window.gameObject;
    }

    static GameObject LanguagesWindow()
    {
        LanguagesWindow window = Window<LanguagesWindow>("LanguagesWindow");
        Transform container = window.container.transform;
        Label(container, "Title", "Languages_Title", 0, 3);
        // MaskPosition is an empty marker at the title's height, held by the window.
        window.maskPosition = Child(container, "MaskPosition", 0, 3).transform;
        // LanguageButton is a single template, stored as sourceButton. Its UIButton calls
        // OnButtonClick on the LanguagesWindowButton beside it, which holds an icon 1.5 units to
        // the left and an unkeyed label.
        GameObject button = Child(container, "LanguageButton");
        LanguagesWindowButton languageButton = button.AddComponent<LanguagesWindowButton>();
        button.AddComponent<UIButton>().onClick.AddPersistentListener(languageButton, "OnButtonClick");
        languageButton.icon = Image(button.transform, "Icon", Color.white, -1.5f, 0);
        languageButton.label = Label(button.transform, "Label");
        window.sourceButton = button;
        return window.gameObject;
    }

    static GameObject AppodealWindow()
    {
        // The Learn More button is wired but not stored; No and Yes are kept as fields.
        AppodealWindow window = Window<AppodealWindow>("AppodealWindow");
        Transform container = window.container.transform;
        window.message = Label(container, "Message", "Appodeal_Message", 0, 2);
        Button(container, "LearnMoreButton", window, "OnLearnMoreLinkClick", "Appodeal_LearnMore", 0, 0.5f);
        window.noButton = Button(container, "NoButton", window, "OnNoButtonClick", "Appodeal_No", -2, -1);
        window.yesButton = Button(container, "YesButton", window, "OnYesButtonClick", "Appodeal_Yes", 2, -1);
        return window.gameObject;
    }

    static GameObject AppodealAnswerWindow()
    {
        AppodealAnswerWindow window = Window<AppodealAnswerWindow>("AppodealAnswerWindow");
        Transform container = window.container.transform;
        // The answer message has no key, so the window fills in its text. OK calls Close.
        window.message = Label(container, "Message", null, 0, 1);
        window.okButton = Button(container, "OkButton", window, "Close", "Appodeal_OK", 0, -1);
        return window.gameObject;
    }

    static GameObject PauseWindow()
    {
        // A MaskedWindow, so Window also adds the Mask child. The pause window has no subclass of
        // its own.
        MaskedWindow window = Window<MaskedWindow>("PauseWindow");
        Transform container = window.container.transform;
        Label(container, "Title", "Pause_Title", 0, 3);
        // Continue only closes the window. Levels and Home are BackButtons that load LevelsList
        // and Lobby, and Settings opens the settings window from inside the pause window.
        Button(container, "ContinueButton", window, "Close", "Pause_Continue", 0, 1.5f);
        BackButton(container, "LevelsButton", "LevelsList", "Pause_Levels", 0, 0);
        BackButton(container, "HomeButton", "Lobby", "Pause_Home", 0, -1.5f);
        SettingsButton(container, "Pause_Settings", 0, -3);
        return window.gameObject;
    }

    static GameObject ReviewWindow()
    {
        // Rate sits alone at the centre, with Later and Never below it at x −2 and 2.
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
        // Passing false leaves the background without a button, so a click outside the container
        // calls nothing.
        TutorialMessageWindow window = Window<TutorialMessageWindow>("TutorialMessageWindow", false);
        window.message = Label(window.container.transform, "Message");
        // The top and bottom markers, at y 6 and −6, are children of the window root, not of the
        // container.
        window.topPosition = Child(window.transform, "TopPosition", 0, 6).transform;
        window.bottomPosition = Child(window.transform, "BottomPosition", 0, -6).transform;
        return window.gameObject;
    }

    static GameObject ConfirmDialog()
    {
        // No and Yes sit at x −2 and 2, as in the other two-choice windows. The message has no
        // key, so the dialog sets its text.
        ConfirmDialog dialog = Window<ConfirmDialog>("ConfirmDialog");
        Transform container = dialog.container.transform;
        dialog.messageLabel = Label(container, "Message", null, 0, 1);
        dialog.noButton = Button(container, "NoButton", dialog, "OnNoButtonClick", "No", -2, -1);
        dialog.yesButton = Button(container, "YesButton", dialog, "OnYesButtonClick", "Yes", 2, -1);
        return dialog.gameObject;
    }
}
