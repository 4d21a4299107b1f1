/*
 * The console host that does the engine's part: it builds the scenes and prefabs in code, runs
 * frames at 60 a second of game time, and reads the player's commands, one a line, from standard
 * input. It prints each scene and window as it opens and what the stand-ins print.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text commands. Each Run call acts on one line and then advances frames so
/// the game can react.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every frame advances game time by a fixed 1/60 second, so "wait 2" runs 120 frames no matter
    /// how long they take in real time.
    /// </summary>
    const float FrameTime = 1 / 60f;
    /// <summary>
    /// Holds the windows already reported, so each is printed once when it first becomes active.
    /// </summary>
    static readonly HashSet<GameObject> seenWindows = new HashSet<GameObject>();

    public static void Main()
    {
        Scenes.Register();
        string line;
        // Reads until end of input, or until a quit command sets Application.quitting. Each line
        // is trimmed before Run sees it.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
            Run(line.Trim());
    }

    public static void Run(string line)
    {
        // Splits on spaces and drops empty entries, so "click   PlayButton" gives two words. A
        // blank line, or one whose first word starts with #, does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        switch (words[0])
        {
            case "wait":
                // Seconds become frames at 60 per second, rounded: "wait 0.25" gives 15 frames,
                // and "wait 0.01" rounds 0.6 up to 1.
                Frames(Mathf.RoundToInt(Number(words[1]) * 60));
                break;
            case "click":
                Click(words[1]);
                break;
            case "tap":
                Tap(words[1]);
                break;
            case "drag":
                Drag(words[1], new Vector3(Number(words[2]), Number(words[3])));
                break;
            case "key":
                // The key is held for exactly one frame and released without another frame, so the
                // release is first seen during the next command's frames.
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), true);
                Frames(1);
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), false);
                break;
            case "screen":
                // Width and height are truncated to ints. One frame then lets components that read
                // Screen see the new size.
                Screen.width = (int)Number(words[1]);
                Screen.height = (int)Number(words[2]);
                Frames(1);
                break;
            case "show":
                Show();
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Uses the invariant culture, so 0.5 parses the same under any system locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Frames(int count)
    {
        // Stops early once quitting is set, so commands after quit run no frames.
        for (int i = 0; i < count && !Application.quitting; i++)
        {
            Engine.Frame(FrameTime);
            foreach (GameObject go in Engine.liveObjects)
            {
                // After each frame, a live object with a Window component is printed if it is
                // active in the hierarchy and not yet seen. HashSet.Add returns false for one
                // already seen.
                if (go.GetComponent<Window>() != null && go.activeInHierarchy && seenWindows.Add(go))
                    Console.WriteLine("window: " + go.name);
            }
            // Destroyed objects test false through Unity's object bool conversion, so they leave
            // the set. A window that is only deactivated stays in the set and is not printed a
            // second time.
            seenWindows.RemoveWhere(go => !go);
        }
    }

    /// <summary>The newest active object of that name.</summary>
    static GameObject Find(string name)
    {
        // LastOrDefault takes the last match in liveObjects, so when a template and its copy are
        // both active, the later one wins. Inactive objects never match.
        GameObject found = Engine.liveObjects.LastOrDefault(go => go.name == name && go.activeInHierarchy);
        if (found == null)
            Console.WriteLine("not found: " + name);
        return found;
    }

    static void Click(string name)
    {
        GameObject go = Find(name);
        // The object needs a Button component. An object without one prints "not a button"; a
        // missing object was already reported by Find.
        Button button = go == null ? null : go.GetComponent<Button>();
        if (go != null && button == null)
            Console.WriteLine("not a button: " + name);
        if (button == null)
            return;
        bool interactable = button.interactable;
        // Walks from the button up to the root, ANDing in the interactable flag of each
        // CanvasGroup it passes. For example, a button under a CanvasGroup set non-interactable
        // reports "not interactable" even if the button itself is interactable.
        for (Transform t = go.transform; t != null; t = t.parent)
            interactable &= t.GetComponent<CanvasGroup>() == null || t.GetComponent<CanvasGroup>().interactable;
        if (!interactable)
        {
            Console.WriteLine("not interactable: " + name);
            return;
        }
        // Pointer down and up are sent with null event data, then onClick is invoked directly, so
        // the click fires with no hit test. One frame follows.
        button.OnPointerDown(null);
        button.OnPointerUp(null);
        button.onClick.Invoke();
        Frames(1);
    }

    /// <summary>
    /// Taps and drags need a camera tagged MainCamera. Without one, every point maps to the screen
    /// origin.
    /// </summary>
    static Vector3 ScreenPoint(Vector3 world) => Camera.main == null ? Vector3.zero : Camera.main.WorldToScreenPoint(world);

    static void Tap(string name)
    {
        GameObject go = Find(name);
        if (go == null)
            return;
        // Presses on one frame and releases on the next, at the object's world position projected
        // to the screen.
        Input.mousePosition = ScreenPoint(go.transform.position);
        Input.SetMouseButton(true);
        Frames(1);
        Input.SetMouseButton(false);
        Frames(1);
    }

    static void Drag(string name, Vector3 to)
    {
        GameObject go = Find(name);
        if (go == null)
            return;
        Vector3 from = ScreenPoint(go.transform.position);
        Vector3 target = ScreenPoint(to);
        Input.mousePosition = from;
        Input.SetMouseButton(true);
        Frames(1);
        // The press frame is followed by 30 interpolated moves, the last with t = 30/30, landing
        // exactly on the target. A drag takes 32 frames in all, and its target is given in world
        // units and projected through the same camera.
        const int steps = 30;
        for (int i = 1; i <= steps; i++)
        {
            Input.mousePosition = Vector3.Lerp(from, target, (float)i / steps);
            Frames(1);
        }
        Input.SetMouseButton(false);
        Frames(1);
    }

    static void Show()
    {
        // Starts only from active root objects and walks each tree down from there.
        foreach (GameObject go in Engine.liveObjects)
        {
            if (go.transform.parent == null && go.activeInHierarchy)
                Show(go, 0);
        }
    }

    static void Show(GameObject go, int depth)
    {
        // Indents two spaces per level, then adds one part per recognised component. The Where
        // filter keeps only the object's own components, not its descendants'.
        var parts = new List<string> { new string(' ', depth * 2) + go.name };
        foreach (Component c in go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go))
        {
            // Each component adds at most one part, from the first case it matches.
            switch (c)
            {
                case Text text:
                    parts.Add("\"" + text.text + "\" " + text.color);
                    break;
                case Image image:
                    parts.Add("image " + image.color);
                    break;
                case TextMesh mesh:
                    parts.Add("\"" + mesh.text + "\" " + mesh.color);
                    break;
                case SpriteRenderer sprite:
                    parts.Add("sprite " + sprite.color);
                    break;
                case MeshRenderer renderer:
                    parts.Add("mesh " + renderer.material.color);
                    break;
                case Camera camera:
                    parts.Add("camera " + camera.backgroundColor);
                    break;
                case CanvasGroup group:
                    // Alpha is rounded to two places, so 0.456 becomes 0.46. The position is added
                    // only when it isn't the origin.
                    parts.Add("alpha " + Mathf.Round(group.alpha * 100) / 100 + (group.transform.position == Vector3.zero ? "" : " at " + group.transform.position));
                    break;
                case HandAnimation hand:
                    parts.Add("at " + hand.transform.position);
                    break;
                case ColorArea area:
                    parts.Add(area.filled ? "filled" : "unfilled");
                    break;
                case ColorPoint point:
                    parts.Add("at " + point.transform.position);
                    break;
            }
        }
        Console.WriteLine(string.Join(" ", parts));
        foreach (Transform child in go.transform)
        {
            // Inactive children are skipped along with their whole subtrees.
            if (child.gameObject.activeSelf)
                Show(child.gameObject, depth + 1);
        }
    }
}
