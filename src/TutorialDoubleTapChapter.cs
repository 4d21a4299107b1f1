/*
 * Drives the double-tap tutorial from the level's point events. On each point drop, and once at
 * start, FindPositions waits until all points stop moving, then marks the first tutorial point
 * still present with the double-tap animation and opens the tutorial message. Taking a point hides
 * both and stops the search. Blowing a point sets finished, which ends the hints for good. While
 * shown is true, the message reopens each time it finishes hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialDoubleTapChapter : MonoBehaviour
{
    public DoubleTapAnimation doubleTapAnimation;
    private bool shown = false;
    private bool finished = false;
    private TutorialMessageWindow messageWindow;

    private void Start()
    {
        Level.OnPointTake += OnPointTake;
        Level.OnPointDrop += OnPointDrop;
        Level.OnPointBlow += OnPointBlow;

        // The drop handler runs once here so the hint appears without waiting for a first drop.
        OnPointDrop(null);
    }

    private void OnDestroy()
    {
        Level.OnPointTake -= OnPointTake;
        Level.OnPointDrop -= OnPointDrop;
        Level.OnPointBlow -= OnPointBlow;
        StopAllCoroutines();
        if (messageWindow != null)
        {
            messageWindow.OnHideComplete -= MessageHideComplete;
            messageWindow = null;
        }
    }

    private void OnPointTake(ColorPoint point)
    {
        // shown is cleared before Close so that MessageHideComplete does not reopen the message.
        shown = false;
        doubleTapAnimation.StopAnimation();
        if (messageWindow != null)
        {
            messageWindow.Close();
        }
        // This also cancels a FindPositions that is still waiting for the points to settle.
        StopAllCoroutines();
    }

    private void OnPointDrop(ColorPoint point)
    {
        if (!finished)
        {
            StartCoroutine(FindPositions());
        }
    }

    private void OnPointBlow(ColorPoint point)
    {
        // Set before delegating so that later drops no longer restart the search.
        finished = true;
        OnPointTake(point);
    }

    private IEnumerator FindPositions()
    {
        // Positions are sampled 0.1 s apart in real time. Any difference means the points are
        // still moving, so it waits another 0.1 s and samples again, and it stops only when two
        // samples match exactly.
        yield return new WaitForSecondsRealtime(0.2f);
        while (true)
        {
            List<Vector3> pointPoses = new List<Vector3>();
            for (int i = 0; i < Level.instance.points.Count; i++)
            {
                pointPoses.Add(Level.instance.points[i].transform.position);
            }
            yield return new WaitForSecondsRealtime(0.1f);
            bool isMoving = false;
            for (int i = 0; i < Level.instance.points.Count; i++)
            {
                if (!Level.instance.points[i].transform.position.Equals(pointPoses[i]))
                {
                    isMoving = true;
                    break;
                }
            }
            if (isMoving)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
            else
            {
                break;
            }
        }
        if (Level.instance.points.Count > 0)
        {
            ColorPoint point = null;
            int i = 0;
            // Tries the tutorial ids in order until GetPoint finds one; if the first id no longer
            // resolves, the second is tried. Index 0 is read before the bounds check, so the list
            // must not be empty.
            do
            {
                point = Level.instance.GetPoint(Profile.currentLevel.info.tutorial.points[i]);
                if (point == null)
                {
                    i++;
                }
            } while (i < Profile.currentLevel.info.tutorial.points.Length && point == null);

            if (point != null)
            {
                Vector3 pointPos = point.transform.position;
                doubleTapAnimation.StartAnimation(pointPos);
                // A hint below y = -3 in world space sets the flag for a top-positioned message.
                TutorialMessageWindow.isTopPosition = pointPos.y < -3;

                shown = true;
                ShowMessage();
            }
        }
    }

    private void ShowMessage()
    {
        // At most one window is open at a time, and only while points remain and the tutorial has
        // message text.
        if (Level.instance.points.Count > 0 && messageWindow == null && !string.IsNullOrEmpty(Profile.currentLevel.info.tutorial.message))
        {
            messageWindow = (TutorialMessageWindow)WindowsManager.ShowWindow("TutorialMessageWindow", false);
            messageWindow.transform.SetAsFirstSibling();
            messageWindow.OnHideComplete += MessageHideComplete;
        }
    }

    private void MessageHideComplete(Window window)
    {
        // The reference is unsubscribed and cleared before a possible reopen, so ShowMessage sees
        // no window and can open a new one.
        messageWindow.OnHideComplete -= MessageHideComplete;
        messageWindow = null;
        if (shown)
        {
            ShowMessage();
        }
    }
}
