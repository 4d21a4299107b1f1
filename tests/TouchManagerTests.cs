/*
 * Simulates mouse input one frame at a time and checks which TouchManager gesture callbacks fire.
 * A short press and release counts as a tap, movement while pressed reports drag deltas, and
 * holding LeftAlt turns the movement into zoom deltas instead of drags.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("in game")]
public class TouchManagerTests
{
    /// <summary>
    /// Each call sets the pointer state and then advances exactly one 1/60 s frame.
    /// </summary>
    static void Mouse(float x, float y, bool pressed)
    {
        Input.mousePosition = new Vector3(x, y);
        Input.SetMouseButton(pressed);
        Engine.Frame(1 / 60f);
    }

    [Fact]
    public void MouseRaisesTapDragAndWithLeftAltZoom()
    {
        InGame.Start();
        int taps = 0;
        var drags = new List<Vector3>();
        var zooms = new List<float>();
        TouchManager.OnTap = g => taps++;
        TouchManager.OnDrag = g => drags.Add(g.dragDelta);
        TouchManager.OnZoom = g => zooms.Add(g.zoomDelta);
        Assert.Empty(TouchManager.touches);

        Mouse(100, 100, true);
        Mouse(105, 100, false);
        Assert.Equal(1, taps);
        // A 5-pixel move still counts as a tap, and the release frame reports the drag delta.
        Assert.Equal(new[] { Vector3.zero, new Vector3(5, 0) }, drags);

        Mouse(100, 100, true);
        Mouse(200, 100, true);
        Mouse(200, 100, false);
        Assert.Equal(1, taps);
        // Index 3 is the 100-pixel move of the second press, and that longer press adds no tap.
        Assert.Equal(new Vector3(100, 0), drags[3]);
        Assert.Empty(zooms);

        Input.mousePosition = new Vector3(500, 500);
        Input.SetKey(KeyCode.LeftAlt, true);
        Engine.Frame(1 / 60f);
        Mouse(600, 500, true);
        Mouse(700, 500, true);
        Mouse(700, 500, false);
        Input.SetKey(KeyCode.LeftAlt, false);
        Assert.Equal(new[] { 0f, 200f, 0f }, zooms);
        Assert.Equal(5, drags.Count);
        // The handlers are static, so they are cleared so they do not outlive this test.
        TouchManager.OnTap = null;
        TouchManager.OnDrag = null;
        TouchManager.OnZoom = null;
    }
}
