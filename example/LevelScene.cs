/*
 * The Level scene: cameras and bounds, the area and dot templates, the HUD, the win animation,
 * the touch mask and message, and the tutorial with its chapter prefabs.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the Level scene when the scene manager loads it, and registers the tutorial chapter
/// prefabs. Build is reached through Scenes; RegisterPrefabs is reached through Windows.Register.
/// </summary>
public static class LevelScene
{
    public static void Build()
    {
        // The root stays inactive until the last line, so Level, Tutorial and every other
        // component wake only after all the references below are wired.
        GameObject root = Root("Level");
        Level level = root.AddComponent<Level>();

        GameObject cameras = Child(root.transform, "Cameras");
        LevelCamerasAdjuster adjuster = cameras.AddComponent<LevelCamerasAdjuster>();
        // Level keeps the scene camera as its back camera. SceneCamera tags it MainCamera, so it
        // is also the camera the console host projects taps and drags through.
        level.backCamera = Scenes.SceneCamera(cameras.transform);
        // The four bounds sit on the rig's axes, 7.4 units left and right and 11.6 up and down.
        // The adjuster gets all four, while Level gets only the left and right transforms.
        adjuster.leftBound = Bound(cameras.transform, "LeftBound", -7.4f, 0);
        adjuster.rightBound = Bound(cameras.transform, "RightBound", 7.4f, 0);
        adjuster.topBound = Bound(cameras.transform, "TopBound", 0, 11.6f);
        adjuster.bottomBound = Bound(cameras.transform, "BottomBound", 0, -11.6f);
        level.leftBound = adjuster.leftBound.transform;
        level.rightBound = adjuster.rightBound.transform;

        // Each template is built under its own holder, Areas or Points, and stored on Level as its
        // source.
        level.sourceArea = Area(Child(root.transform, "Areas").transform);
        level.sourcePoint = Point(Child(root.transform, "Points").transform);

        Transform ui = Canvas(root.transform);
        level.title = Label(ui, "Title", null, 0, 8.5f);
        level.title.gameObject.AddComponent<BackgroundContrastText>();
        // Pause and Replay share one CanvasGroup, so they can be switched together. The Json
        // button and the fps counter sit outside it.
        level.buttons = Child(ui, "Buttons").AddComponent<CanvasGroup>();
        HudButton(Button(level.buttons.transform, "PauseButton", level, "OnPauseButtonClick", null, -4.5f, 8.5f));
        HudButton(Button(level.buttons.transform, "ReplayButton", level, "OnReplayButtonClick", null, 4.5f, 8.5f));
        level.jsonButton = Button(ui, "JsonButton", level, "OnJsonButtonClick", null, 0, -8.5f);
        level.fpsCounter = Label(ui, "FpsCounter", null, 4.5f, -8.5f).gameObject;

        level.winAnimation = Child(ui, "WinAnimation").AddComponent<WinAnimation>();
        level.winAnimation.fade = Image(level.winAnimation.transform, "Fade", Color.white);
        // The touch mask is a button with no label, calling OnTouchMaskClick on Level.
        level.touchMask = Button(ui, "TouchMask", level, "OnTouchMaskClick");
        level.touchMessage = Child(ui, "TouchMessage", 0, -7).AddComponent<TouchMessage>();
        level.touchMessage.content = Child(level.touchMessage.transform, "Content").AddComponent<CanvasGroup>();
        // The message is a static label keyed Level_TouchMessage. It sits under Content, the
        // CanvasGroup that TouchMessage holds.
        level.touchMessage.label = Label(level.touchMessage.content.transform, "Label", "Level_TouchMessage");

        // Tutorial gets no fields here.
        Child(root.transform, "Tutorial").AddComponent<Tutorial>();
        root.SetActive(true);
    }

    /// <summary>
    /// A bound is a bare SpriteRenderer at the given offset under the camera rig.
    /// </summary>
    static SpriteRenderer Bound(Transform parent, string name, float x, float y) =>
        Child(parent, name, x, y, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();

    /// <summary>
    /// Gives a HUD button an Image and a BackgroundContrastImage. It has no label, since Button was
    /// called with a null key.
    /// </summary>
    static void HudButton(GameObject button)
    {
        button.AddComponent<Image>();
        button.AddComponent<BackgroundContrastImage>();
    }

    /// <summary>The dot template: a body with a circle collider, its fill, blink and particles.</summary>
    static GameObject Point(Transform parent)
    {
        // The dot has a Rigidbody2D, a CircleCollider2D of radius 0.3 and the ColorPoint tag, all
        // on its own object. Code that finds dots by tag or collider therefore sees this template
        // and its copies.
        GameObject go = Child(parent, "Point", 0, 0, typeof(Rigidbody2D), typeof(CircleCollider2D));
        go.tag = "ColorPoint";
        go.GetComponent<CircleCollider2D>().radius = 0.3f;
        ColorPoint point = go.AddComponent<ColorPoint>();
        point.fill = Child(go.transform, "Fill", 0, 0, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        point.blink = Child(go.transform, "Blink", 0, 0, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        point.particles = Child(go.transform, "Particles", 0, 0, typeof(ParticleSystem), typeof(UnscaledTimeParticle)).GetComponent<ParticleSystem>();
        return go;
    }

    public static void RegisterPrefabs()
    {
        // Each chapter is registered as a factory under its Resources path. Child adds the
        // Animator, and HandAnimation, added afterwards on the same object, gets it back with
        // GetComponent.
        Resources.RegisterPrefab("Tutorial/TutorialHandChapter", () =>
        {
            GameObject root = Root("TutorialHandChapter");
            HandAnimation hand = Child(root.transform, "Hand", 0, 0, typeof(Animator)).AddComponent<HandAnimation>();
            hand.animator = hand.GetComponent<Animator>();
            hand.point = Child(hand.transform, "Point", 0, 0, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            root.AddComponent<TutorialHandChapter>().handAnimation = hand;
            return root;
        });
        // The start message chapter has no children, so Root adds its single component directly.
        // Like every prefab root here, it is returned inactive.
        Resources.RegisterPrefab("Tutorial/TutorialStartMessageChapter", () => Root("TutorialStartMessageChapter", typeof(TutorialStartMessageChapter)));
        Resources.RegisterPrefab("Tutorial/TutorialDoubleTapChapter", () =>
        {
            GameObject root = Root("TutorialDoubleTapChapter");
            root.AddComponent<TutorialDoubleTapChapter>().doubleTapAnimation = Child(root.transform, "DoubleTap").AddComponent<DoubleTapAnimation>();
            return root;
        });
    }
}
