/*
 * Builds each scene when the scene manager loads it, and registers the prefabs that the game
 * loads from Resources.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

public static class Scenes
{
    /// <summary>
    /// Maps scene names to builders. Empty builds nothing; a name missing from the map is printed
    /// but builds nothing either.
    /// </summary>
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>
    {
        { "Empty", () => { } },
        { "Lobby", Lobby },
        { "About", About },
        { "EpisodesList", Lists.EpisodesList },
        { "LevelsList", Lists.LevelsList },
        { "Level", LevelScene.Build },
    };

    /// <summary>Hooks the builders up and loads the boot scene.</summary>
    public static void Register()
    {
        // The builder is set, and the prefabs registered, before Boot runs. Any scene or prefab
        // requested while App and ScenesManager wake can therefore already be built.
        SceneManager.builder = name =>
        {
            // Empty loads silently; every other name, known or not, is printed.
            if (name != "Empty")
                Console.WriteLine("scene: " + name);
            if (scenes.TryGetValue(name, out Action build))
                build();
        };
        Windows.Register();
        Boot();
    }

    static void Boot()
    {
        // App is created first but switched on last, after ScenesManager, so the manager has
        // already woken when App's components wake.
        GameObject app = Root("App", typeof(App), typeof(AdsManager));

        GameObject root = Root("ScenesManager");
        ScenesManager manager = root.AddComponent<ScenesManager>();
        // The manager's camera sits 10 units back with orthographic size 9.6, like the scene
        // cameras, but it is not tagged MainCamera.
        manager.camera = Child(root.transform, "Camera", 0, 0, typeof(Camera)).GetComponent<Camera>();
        manager.camera.transform.localPosition = new Vector3(0, 0, -10);
        manager.camera.orthographicSize = 9.6f;
        // Image and ScenesFade are added together, and the fade then gets its Image with
        // GetComponent. The fill's Circle renderer is wired the same way, one level down.
        manager.fade = Child(root.transform, "Fade", 0, 0, typeof(Image), typeof(ScenesFade)).GetComponent<ScenesFade>();
        manager.fade.image = manager.fade.GetComponent<Image>();
        manager.fill = Child(root.transform, "Fill", 0, 0, typeof(ScenesFill)).GetComponent<ScenesFill>();
        manager.fill.fill = Child(manager.fill.transform, "Circle", 0, 0, typeof(MeshRenderer)).GetComponent<MeshRenderer>();

        root.SetActive(true);
        app.SetActive(true);
    }

    /// <summary>
    /// Each scene's camera is tagged MainCamera, which is the camera Program's taps and drags
    /// project through.
    /// </summary>
    public static Camera SceneCamera(Transform parent)
    {
        GameObject go = Child(parent, "Camera", 0, 0, typeof(Camera));
        go.tag = "MainCamera";
        go.transform.localPosition = new Vector3(0, 0, -10);
        Camera camera = go.GetComponent<Camera>();
        camera.orthographicSize = 9.6f;
        return camera;
    }

    static void Lobby()
    {
        GameObject root = Root("Lobby");
        Lobby lobby = root.AddComponent<Lobby>();
        lobby.backCamera = SceneCamera(root.transform);
        // The lobby logo reuses the area template of the Lobby and the Level, placed under Logo.
        lobby.sourceArea = Area(Child(root.transform, "Logo").transform);
        lobby.slogan = Child(root.transform, "Slogan", 0, -1, typeof(TextMesh)).GetComponent<TextMesh>();
        lobby.company = Child(root.transform, "Company", 0, -2, typeof(TextMesh)).GetComponent<TextMesh>();

        Transform ui = Canvas(root.transform);
        lobby.playButton = Button(ui, "PlayButton", lobby, "OnPlayButtonClick", "Lobby_Play", 0, -4);
        lobby.aboutButton = Button(ui, "AboutButton", lobby, "OnAboutButtonClick", "Lobby_About", -3, -7);
        // The OurGames button is not stored on Lobby; it only calls its handler.
        Button(ui, "OurGamesButton", lobby, "OnOurGamesButtonClick", "Lobby_OurGames", 3, -7);
        SettingsButton(ui, "Lobby_Settings", 4, 8);
        root.SetActive(true);
    }

    static void About()
    {
        GameObject root = Root("About");
        About about = root.AddComponent<About>();
        SceneCamera(root.transform).gameObject.AddComponent<ScenesBackgroundCamera>();
        Transform ui = Canvas(root.transform);
        Label(ui, "Title", "About_Title", 0, 8);
        Transform list = Child(ui, "List").transform;
        about.sourceRoleItem = Item(list, "RoleItem");
        about.sourceNameItem = Item(list, "NameItem");
        BackButton(ui, "BackButton", "Lobby", "Back", -4, 8);
        root.SetActive(true);

        // The role and name templates have the same shape: an AboutItem whose label is a Text on
        // the same object.
        GameObject Item(Transform parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<AboutItem>().label = go.AddComponent<Text>();
            return go;
        }
    }
}
