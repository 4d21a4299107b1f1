/*
 * Turns raw input into tap, drag and pinch events for whoever subscribes to the static OnTap,
 * OnDrag and OnZoom actions. Each frame, Update fills the touch list from the device or, on
 * platforms other than iPhone and Android, from the mouse. ProcessSceneTouches then keeps only
 * touches that began off the UI, works out each finger's movement since the previous frame and
 * raises the events. The static accessors read from a singleton that is created on demand,
 * survives scene loads and holds all per-frame state.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using System;

public class TapGesture
{
    public Touch touch;
    /// <summary>
    /// The press position is kept so the release can be checked against the tap tolerance.
    /// </summary>
    public Vector3 downPos;
}

public class DragGesture
{
    public Touch touch;
    /// <summary>
    /// Screen-space movement since the previous frame; it is zero on the frame the finger begins.
    /// </summary>
    public Vector3 dragDelta;
}

public class ZoomGesture
{
    public Touch[] touches;
    /// <summary>
    /// Per-finger movement since the previous frame, in the same order as touches.
    /// </summary>
    public Vector3[] dragDeltas;
    public Vector3 center;
    /// <summary>
    /// Shift of the midpoint between the two fingers since the previous frame.
    /// </summary>
    public Vector3 panDelta;
    /// <summary>
    /// Change in finger separation in pixels: positive when the fingers spread apart, negative when
    /// they pinch.
    /// </summary>
    public float zoomDelta;
}

public class TouchManager : MonoBehaviour
{
    public static Action<TapGesture> OnTap;
    public static Action<DragGesture> OnDrag;
    public static Action<ZoomGesture> OnZoom;

    private static TouchManager _instance;
    private static TouchManager instance
    {
        get
        {
            // Adding the component runs Awake at once, which stores the new instance in _instance,
            // so the getter can return it straight away.
            if (_instance == null)
            {
                var obj = new GameObject("TouchManager");
                obj.AddComponent<TouchManager>();
            }
            return _instance;
        }
    }

    public bool simulateTouches = true;

    private List<Touch> _touches;
    public static List<Touch> touches
    {
        get { return instance._touches; }
    }

    private List<Touch> _sceneTouches;
    public static List<Touch> sceneTouches
    {
        get { return instance._sceneTouches; }
    }

    /// <summary>
    /// True only on iPhone and Android players; everywhere else input is simulated from the mouse.
    /// </summary>
    public static bool touchDevice { get; private set; }


    /// <summary>
    /// Keyed by fingerId, these are touches that can still become taps; an entry is dropped once
    /// the finger moves too far, is cancelled or ends.
    /// </summary>
    Dictionary<int, TapGesture> taps;

    #region UIOverlayCheck
    public static bool IsPointerOverUIObject()
    {
        return IsPointerOverUIObject(Input.mousePosition);
    }

    /// <summary>
    /// A hit from any raycaster on the current EventSystem counts as UI; with no EventSystem, every
    /// position counts as scene.
    /// </summary>
    public static bool IsPointerOverUIObject(Vector3 pos)
    {
        if (EventSystem.current == null)
        {
            return false;
        }
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(pos.x, pos.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public static List<RaycastResult> GetUIObjectUnderPointer()
    {
        return GetUIObjectUnderPointer(Input.mousePosition);
    }

    public static List<RaycastResult> GetUIObjectUnderPointer(Vector3 pos)
    {
        if (EventSystem.current == null)
        {
            // Gives an empty list instead of null when no EventSystem exists.
            return new List<RaycastResult>();
        }
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(pos.x, pos.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results;
    }
    #endregion

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _instance = this;
        touchDevice = (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android);
        _touches = new List<Touch>();
        _sceneTouches = new List<Touch>();
        taps = new Dictionary<int, TapGesture>();
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Mouse simulation state: whether the button is held, whether a mirrored second finger is
    /// active, and the pivot that finger mirrors around.
    /// </summary>
    private bool touched = false;
    private bool multitouch = false;
    private Vector3 firstTouch;
    private Vector3 secondTouch;
    private Vector3 touchesCenter;

    private void Update()
    {
        if (touchDevice)
        {
            // The list is rebuilt every frame, so it never carries touches over from an earlier
            // frame.
            _touches = new List<Touch>(Input.touches);
        }
        else
        {
            _touches = new List<Touch>();
            ProcessMouse();
        }
        // This must run after the list is filled, so that phases and positions belong to this
        // frame.
        ProcessSceneTouches();
    }



    private void AddTouch(int fingerId, Vector3 pos, TouchPhase phase)
    {
        Touch touch = new Touch();
        touch.fingerId = fingerId;
        touch.position = pos;
        touch.phase = phase;
        touches.Add(touch);
    }

    private void ProcessMouse()
    {
        // Left Alt is read only while the button is up, so the finger count cannot change
        // mid-gesture; the pivot is the mouse position at the moment Alt is pressed.
        if (!touched)
        {
            if (Input.GetKeyDown(KeyCode.LeftAlt))
            {
                multitouch = true;
                touchesCenter = Input.mousePosition;
            }
            else if (Input.GetKeyUp(KeyCode.LeftAlt))
            {
                multitouch = false;
            }
        }


        // Shift pans both fingers together: firstTouch still holds last frame's mouse position
        // here, so the pivot c moves by the mouse delta d, and the mirrored point 2(c+d)-(f+d)
        // also moves by d.
        if (touched && multitouch && Input.GetKey(KeyCode.LeftShift))
        {
            Vector3 currentMousePos = Input.mousePosition;
            Vector3 delta = currentMousePos - firstTouch;
            touchesCenter = touchesCenter + delta;
        }

        // GetMouseButton is also true on the press frame, so this branch order keeps the first
        // frame as Began only.
        if (Input.GetMouseButtonDown(0))
        {
            touched = true;
            firstTouch = Input.mousePosition;
            AddTouch(0, firstTouch, TouchPhase.Began);
            if (multitouch)
            {
                secondTouch = GetSecondTouch(firstTouch);
                AddTouch(1, secondTouch, TouchPhase.Began);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            firstTouch = Input.mousePosition;
            AddTouch(0, firstTouch, TouchPhase.Moved);
            if (multitouch)
            {
                secondTouch = GetSecondTouch(firstTouch);
                AddTouch(1, secondTouch, TouchPhase.Moved);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            touched = false;
            firstTouch = Input.mousePosition;
            AddTouch(0, firstTouch, TouchPhase.Ended);
            if (multitouch)
            {
                secondTouch = GetSecondTouch(firstTouch);
                AddTouch(1, secondTouch, TouchPhase.Ended);
            }
            // Two-finger mode ends on release; Alt must be pressed again before the next
            // two-finger gesture.
            multitouch = false;
        }
    }

    /// <summary>
    /// Mirrors the first point through the pivot: pivot (100,100) and first (130,90) give (70,110).
    /// </summary>
    private Vector3 GetSecondTouch(Vector3 firstTouch)
    {
        Vector3 diff = firstTouch - touchesCenter;
        return touchesCenter - diff;
    }

    private void ProcessSceneTouches()
    {
        // Last frame's positions by fingerId, used below to work out each finger's movement.
        Dictionary<int, Vector2> prevSceneTouchesPositions = new Dictionary<int, Vector2>();
        for (int i = 0; i < _sceneTouches.Count; i++)
        {
            prevSceneTouchesPositions.Add(_sceneTouches[i].fingerId, _sceneTouches[i].position);
        }

        List<Touch> newSceneTouches = new List<Touch>();
        for (int i = 0; i < _touches.Count; i++)
        {
            // A touch joins the scene set only if it begins off the UI; after that it stays in the
            // set while its fingerId was a scene touch last frame, even over the UI.
            if (_touches[i].phase == TouchPhase.Began)
            {
                if (!IsPointerOverUIObject(_touches[i].position))
                {
                    newSceneTouches.Add(_touches[i]);
                    continue;
                }
            }
            for (int j = 0; j < _sceneTouches.Count; j++)
            {
                if (_touches[i].fingerId == _sceneTouches[j].fingerId)
                {
                    newSceneTouches.Add(_touches[i]);
                }
            }
        }

        Dictionary<int, Vector2> deltas = new Dictionary<int, Vector2>();
        for (int i = 0; i < newSceneTouches.Count; i++)
        {
            if (prevSceneTouchesPositions.ContainsKey(newSceneTouches[i].fingerId))
            {
                deltas.Add(newSceneTouches[i].fingerId, newSceneTouches[i].position - prevSceneTouchesPositions[newSceneTouches[i].fingerId]);
            }
            else
            {
                // A finger with no previous scene position gets zero delta, so a new finger never
                // causes a jump.
                deltas.Add(newSceneTouches[i].fingerId, Vector2.zero);
            }
        }
        _sceneTouches = newSceneTouches;


        for (int i = 0; i < _sceneTouches.Count; i++)
        {
            switch (_sceneTouches[i].phase)
            {
                case TouchPhase.Began:
                    if (!taps.ContainsKey(_sceneTouches[i].fingerId))
                    {
                        taps.Add(_sceneTouches[i].fingerId, new TapGesture { touch = _sceneTouches[i], downPos = _sceneTouches[i].position });
                    }
                    else
                    {
                        taps[_sceneTouches[i].fingerId] = new TapGesture { touch = _sceneTouches[i], downPos = _sceneTouches[i].position };
                    }
                    break;
                case TouchPhase.Moved:
                    if (taps.ContainsKey(_sceneTouches[i].fingerId))
                    {
                        float dist = Vector3.Distance(_sceneTouches[i].position, taps[_sceneTouches[i].fingerId].downPos);
                        // The tap tolerance scales with screen height: on a 1080-pixel screen it
                        // is 21.6 pixels.
                        if (dist >= Screen.height / 50f)
                        {
                            taps.Remove(_sceneTouches[i].fingerId);
                        }
                    }
                    break;
                case TouchPhase.Canceled:
                    if (taps.ContainsKey(_sceneTouches[i].fingerId))
                    {
                        taps.Remove(_sceneTouches[i].fingerId);
                    }
                    break;
                case TouchPhase.Ended:
                    if (taps.ContainsKey(_sceneTouches[i].fingerId))
                    {
                        float dist = Vector3.Distance(_sceneTouches[i].position, taps[_sceneTouches[i].fingerId].downPos);
                        // A release within the tolerance fires OnTap with the stored press
                        // position; the entry is removed either way.
                        if (dist < Screen.height / 50f)
                        {
                            if (OnTap != null)
                            {
                                OnTap(taps[_sceneTouches[i].fingerId]);
                            }
                        }
                        taps.Remove(_sceneTouches[i].fingerId);
                    }
                    break;
            }
        }







        // Drag fires on every frame with exactly one scene touch, including its Began and Ended
        // frames; two touches fire zoom instead, and three or more fire nothing.
        if (_sceneTouches.Count == 1)
        {
            if (OnDrag != null)
            {
                OnDrag(new DragGesture { touch = _sceneTouches[0], dragDelta = deltas[_sceneTouches[0].fingerId] });
            }
        }
        else if (_sceneTouches.Count == 2)
        {
            if (OnZoom != null)
            {
                // Subtracting the deltas recovers last frame's positions. Example: fingers at
                // (0,0) and (100,0) moving to (-10,0) and (110,0) give zoomDelta 20 and panDelta
                // zero.
                Vector2 p1d = _sceneTouches[0].position - deltas[_sceneTouches[0].fingerId];
                Vector2 p2d = _sceneTouches[1].position - deltas[_sceneTouches[1].fingerId];
                Vector2 deltasCenter = Vector2.Lerp(p1d, p2d, 0.5f);

                Vector2 center = Vector2.Lerp(_sceneTouches[0].position, _sceneTouches[1].position, 0.5f);
                Vector2 delta = center - deltasCenter;

                float prevSceneDist = Vector2.Distance(p1d, p2d);

                float sceneDist = Vector2.Distance(_sceneTouches[0].position, _sceneTouches[1].position);
                float distDelta = sceneDist - prevSceneDist;

                OnZoom(new ZoomGesture
                {
                    touches = new Touch[] { _sceneTouches[0], _sceneTouches[1] },
                    dragDeltas = new Vector3[] { deltas[_sceneTouches[0].fingerId],deltas[_sceneTouches[1].fingerId] },
                    center = center,
                    panDelta = delta,
                    zoomDelta = distDelta
                });
            }
        }
    }


}
