/*
 * Helpers that build objects the way the scenes and prefabs lay them out: inactive roots that are
 * filled in and then switched on, children, labels, buttons wired to a handler, and windows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    /// <summary>A root that stays inactive, so nothing wakes, until the caller switches it on.</summary>
    public static GameObject Root(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (Type type in components)
            go.AddComponent(type);
        return go;
    }

    public static GameObject Child(Transform parent, string name, float x = 0, float y = 0, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        foreach (Type type in components)
            go.AddComponent(type);
        return go;
    }

    /// <summary>A Text; with a key it is a static label that LocalizedText fills.</summary>
    public static Text Label(Transform parent, string name, string key = null, float x = 0, float y = 0)
    {
        Text text = Child(parent, name, x, y).AddComponent<Text>();
        if (key != null)
            text.gameObject.AddComponent<LocalizedText>().key = key;
        return text;
    }

    /// <summary>A UIButton whose click calls method on target, with an optional static label.</summary>
    public static GameObject Button(Transform parent, string name, Component target, string method, string key = null, float x = 0, float y = 0)
    {
        GameObject go = Child(parent, name, x, y);
        go.AddComponent<UIButton>().onClick.AddPersistentListener(target, method);
        if (key != null)
            Label(go.transform, "Label", key);
        return go;
    }

    /// <summary>A button with BackButton, which loads the scene on a click (and on Escape while no window is open).</summary>
    public static GameObject BackButton(Transform parent, string name, string scene, string key, float x = 0, float y = 0)
    {
        GameObject go = Child(parent, name, x, y);
        BackButton back = go.AddComponent<BackButton>();
        back.scene = scene;
        go.AddComponent<UIButton>().onClick.AddPersistentListener(back, "OnButtonClick");
        Label(go.transform, "Label", key);
        return go;
    }

    /// <summary>A button with SettingsButton, which opens the settings window.</summary>
    public static GameObject SettingsButton(Transform parent, string key, float x = 0, float y = 0)
    {
        GameObject go = Child(parent, "SettingsButton", x, y);
        go.AddComponent<UIButton>().onClick.AddPersistentListener(go.AddComponent<SettingsButton>(), "OnButtonClick");
        Label(go.transform, "Label", key);
        return go;
    }

    public static Image Image(Transform parent, string name, Color color, float x = 0, float y = 0)
    {
        Image image = Child(parent, name, x, y).AddComponent<Image>();
        image.color = color;
        return image;
    }

    /// <summary>A window root with its background (an outside click), container and, when masked, mask.</summary>
    public static T Window<T>(string name, bool outsideClick = true) where T : CenterWindow
    {
        GameObject root = Root(name);
        T window = root.AddComponent<T>();
        Image background = Image(root.transform, "Background", new Color(0, 0, 0, 0.5f));
        window.background = background.gameObject.AddComponent<CanvasGroup>();
        if (outsideClick)
            background.gameObject.AddComponent<UIButton>().onClick.AddPersistentListener(window, "OnOutsideClick");
        window.container = Child(root.transform, "Container").AddComponent<CanvasGroup>();
        if (window is MaskedWindow masked)
            masked.mask = Child(root.transform, "Mask");
        return window;
    }

    /// <summary>The area template of the Lobby and the Level: fill mask, fill, outlines and particles.</summary>
    public static GameObject Area(Transform parent)
    {
        GameObject go = Child(parent, "Area");
        ColorArea area = go.AddComponent<ColorArea>();
        GameObject mask = Child(go.transform, "FillMask", 0, 0, typeof(MeshFilter), typeof(MeshRenderer));
        area.fillMask = mask.GetComponent<MeshFilter>();
        area.fillMaskRenderer = mask.GetComponent<MeshRenderer>();
        area.fill = Child(go.transform, "Fill", 0, 0, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        GameObject outline = Child(go.transform, "Outline", 0, 0, typeof(geniikw.DataRenderer2D.WorldLine), typeof(MeshFilter), typeof(MeshRenderer));
        area.outline = outline.GetComponent<geniikw.DataRenderer2D.WorldLine>();
        area.outlineRenderer = outline.GetComponent<MeshRenderer>();
        GameObject flash = Child(go.transform, "OutlineFlash", 0, 0, typeof(geniikw.DataRenderer2D.WorldLine), typeof(MeshFilter), typeof(MeshRenderer));
        area.outlineFlash = flash.GetComponent<geniikw.DataRenderer2D.WorldLine>();
        area.outlineFlashRenderer = flash.GetComponent<MeshRenderer>();
        area.particles = Child(go.transform, "Particles", 0, 0, typeof(ParticleSystem), typeof(UnscaledTimeParticle)).GetComponent<ParticleSystem>();
        return go;
    }

    /// <summary>A UI canvas that follows the screen, with a panel lifted above the banner.</summary>
    public static Transform Canvas(Transform parent)
    {
        GameObject canvas = Child(parent, "Canvas", 0, 0, typeof(CanvasScaler), typeof(CanvasAdjuster));
        var panel = new GameObject("Panel", typeof(RectTransform), typeof(RectTransformAdjuster));
        panel.transform.SetParent(canvas.transform, false);
        return panel.transform;
    }
}
