/*
 * The EpisodesList and LevelsList scenes, and the SkipWindow and GotSkipsDialog prefabs.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the EpisodesList and LevelsList scenes, each from three item templates, and holds the
/// factories for two windows.
/// </summary>
public static class Lists
{
    /// <summary>
    /// Both locked item types, episode and level, share these two colours. They are parsed from hex
    /// once, when the class is first used.
    /// </summary>
    static readonly Color LockedBack = MyUtils.HexToColor("526271");
    static readonly Color LockedIcon = MyUtils.HexToColor("f2cf91");

    /// <summary>
    /// Called from Windows.Register, so these factories are in place before Boot runs.
    /// </summary>
    public static void RegisterWindows()
    {
        Resources.RegisterPrefab("Windows/SkipWindow", SkipWindow);
        Resources.RegisterPrefab("Windows/GotSkipsDialog", GotSkipsDialog);
    }

    public static void EpisodesList()
    {
        // As with every scene root, it stays inactive until all three templates are attached to
        // the list.
        GameObject root = Root("EpisodesList");
        EpisodesList list = root.AddComponent<EpisodesList>();
        // The scene camera is tagged MainCamera by SceneCamera and also gets a
        // ScenesBackgroundCamera.
        Scenes.SceneCamera(root.transform).gameObject.AddComponent<ScenesBackgroundCamera>();
        Transform ui = Canvas(root.transform);
        Label(ui, "Title", "EpisodesList_Title", 0, 8);
        BackButton(ui, "BackButton", "Lobby", "Back", -4, 8);
        // All three templates are active children of Items. Only their preview areas are switched
        // off.
        Transform items = Child(ui, "Items").transform;

        // A completed item gets a white Back image, a filled preview template and a new Material
        // of its own.
        CompletedEpisodeItem completed = EpisodeItem<CompletedEpisodeItem>(items, "CompletedEpisodeItem");
        completed.back = Image(completed.transform, "Back", Color.white);
        completed.sourceArea = FillArea(completed.transform);
        completed.areaMaterial = new Material();

        // An uncompleted item shows only an outlined preview and adds a blinker.
        UncompletedEpisodeItem uncompleted = EpisodeItem<UncompletedEpisodeItem>(items, "UncompletedEpisodeItem");
        uncompleted.sourceArea = OutlineArea(uncompleted.transform);
        uncompleted.blinker = Blinker(uncompleted.transform);

        // A locked item has no preview, just a background and an icon in the two shared colours.
        LockedEpisodeItem locked = EpisodeItem<LockedEpisodeItem>(items, "LockedEpisodeItem");
        locked.background = Image(locked.transform, "Background", LockedBack);
        locked.icon = Image(locked.transform, "Icon", LockedIcon);

        // The list receives the template GameObjects, not the item components.
        list.sourceCompletedEpisodeItem = completed.gameObject;
        list.sourceUncompletedEpisodeItem = uncompleted.gameObject;
        list.sourceLockedEpisodeItem = locked.gameObject;
        root.SetActive(true);
    }

    public static void LevelsList()
    {
        GameObject root = Root("LevelsList");
        LevelsList list = root.AddComponent<LevelsList>();
        Scenes.SceneCamera(root.transform).gameObject.AddComponent<ScenesBackgroundCamera>();
        Transform ui = Canvas(root.transform);
        // The episode label and the title have no key, so LevelsList sets their text.
        list.episodeLabel = Label(ui, "EpisodeLabel", null, 0, 8.5f);
        list.title = Label(ui, "Title", null, 0, 7.5f);
        BackButton(ui, "BackButton", "EpisodesList", "Back", -4, 8);
        // Json and Switch share one row at x −3 and 3. The switch label is added separately and
        // kept by the list, because Button adds a static label only when given a key.
        list.jsonButton = Button(ui, "JsonButton", list, "OnJsonButtonClick", null, -3, -8.5f);
        list.switchButton = Button(ui, "SwitchButton", list, "OnSwitchButtonClick", null, 3, -8.5f);
        list.switchLabel = Label(list.switchButton.transform, "Label");
        Transform items = Child(ui, "Items").transform;

        // The level templates follow the episode ones: the same Back image, preview areas, blinker
        // and locked colours.
        CompletedLevelItem completed = LevelItem<CompletedLevelItem>(items, "CompletedLevelItem");
        completed.back = Image(completed.transform, "Back", Color.white);
        completed.sourceArea = FillArea(completed.transform);
        completed.areaMaterial = new Material();

        UncompletedLevelItem uncompleted = LevelItem<UncompletedLevelItem>(items, "UncompletedLevelItem");
        uncompleted.sourceArea = OutlineArea(uncompleted.transform);
        uncompleted.blinker = Blinker(uncompleted.transform);

        LockedLevelItem locked = LevelItem<LockedLevelItem>(items, "LockedLevelItem");
        locked.background = Image(locked.transform, "Background", LockedBack);
        locked.icon = Image(locked.transform, "Icon", LockedIcon);

        list.sourceCompletedLevelItem = completed.gameObject;
        list.sourceUncompletedLevelItem = uncompleted.gameObject;
        list.sourceLockedLevelItem = locked.gameObject;
        root.SetActive(true);
    }

    /// <summary>
    /// Shared by the three episode item types. It adds T, wires the object's click to T's
    /// OnButtonClick, and stacks three unkeyed labels at y 1, −1 and −1.5.
    /// </summary>
    static T EpisodeItem<T>(Transform parent, string name) where T : EpisodeItem
    {
        GameObject go = Child(parent, name);
        T item = go.AddComponent<T>();
        go.AddComponent<UIButton>().onClick.AddPersistentListener(item, "OnButtonClick");
        item.episodeLabel = Label(go.transform, "EpisodeLabel", null, 0, 1);
        item.stateLabel = Label(go.transform, "StateLabel", null, 0, -1);
        item.title = Label(go.transform, "Title", null, 0, -1.5f);
        return item;
    }

    /// <summary>
    /// Level items get a white Frame image and a single title at y −1, instead of an episode item's
    /// three labels. Their click also calls OnButtonClick on T.
    /// </summary>
    static T LevelItem<T>(Transform parent, string name) where T : LevelItem
    {
        GameObject go = Child(parent, name);
        T item = go.AddComponent<T>();
        go.AddComponent<UIButton>().onClick.AddPersistentListener(item, "OnButtonClick");
        item.frame = Image(go.transform, "Frame", Color.white);
        item.title = Label(go.transform, "Title", null, 0, -1);
        return item;
    }

    /// <summary>The template of a filled preview area, under "Fills", switched off until cloned.</summary>
    static GameObject FillArea(Transform item)
    {
        // A holder named Fills sits between the item and the area. The area carries only a
        // CanvasRenderer.
        GameObject area = Child(Child(item, "Fills").transform, "Area", 0, 0, typeof(CanvasRenderer));
        area.SetActive(false);
        return area;
    }

    /// <summary>The template of an outlined preview area, under "Outlines", switched off until cloned.</summary>
    static GameObject OutlineArea(Transform item)
    {
        // Same shape as FillArea, but the holder is named Outlines and the area carries a
        // LineRenderer.
        GameObject area = Child(Child(item, "Outlines").transform, "Area", 0, 0, typeof(LineRenderer));
        area.SetActive(false);
        return area;
    }

    /// <summary>
    /// The blinker holds a white child Image named BlinkImage.
    /// </summary>
    static ButtonBlinker Blinker(Transform item)
    {
        ButtonBlinker blinker = Child(item, "Blinker").AddComponent<ButtonBlinker>();
        blinker.blinkImage = Image(blinker.transform, "BlinkImage", Color.white);
        return blinker;
    }

    static GameObject SkipWindow()
    {
        // Window adds the half-black background, whose click calls OnOutsideClick because
        // outsideClick defaults to true. Everything below goes into its container.
        SkipWindow window = Window<SkipWindow>("SkipWindow");
        Transform container = window.container.transform;
        Label(container, "Title", "Skip_Title", 0, 3);
        // The title is keyed, but the message is not, so SkipWindow sets its text itself.
        window.messageLabel = Label(container, "Message", null, 0, 1);
        window.skipButton = Button(container, "SkipButton", window, "OnSkipButtonClick", "Skip_Button", 0, -1.5f);
        window.videoButton = Button(container, "VideoButton", window, "OnVideoButtonClick", "Skip_Video", 0, -1.5f);
        return window.gameObject;
    }

    static GameObject GotSkipsDialog()
    {
        GotSkipsDialog dialog = Window<GotSkipsDialog>("GotSkipsDialog");
        Transform container = dialog.container.transform;
        dialog.messageLabel = Label(container, "Message", null, 0, 1);
        // The OK button calls Close on the dialog directly, with no handler of its own.
        dialog.okButton = Button(container, "OkButton", dialog, "Close", "OK", 0, -1.5f);
        return dialog.gameObject;
    }
}
