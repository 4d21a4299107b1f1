/*
 * Drives the drag tutorial from the level's point events. After each point drop, and once at
 * start, FindPositions waits five frames and then until the points stop moving. It then picks the
 * first tutorial point still present and the first unfilled area of that point's color, and loops
 * the hand animation from the point to the nearest outline spot of that area. The tutorial message
 * opens at the same time and reopens after each hide while shown is true. Taking a point stops the
 * hand, closes the message and cancels any pending search. There is no finished state, so every
 * drop restarts the hint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHandChapter : MonoBehaviour
{
    public HandAnimation handAnimation;
    private bool shown = false;
    private TutorialMessageWindow messageWindow;

    private void Start()
    {
        Level.OnPointTake += OnPointTake;
        Level.OnPointDrop += OnPointDrop;

        OnPointDrop(null);
    }

    private void OnDestroy()
    {
        Level.OnPointTake -= OnPointTake;
        Level.OnPointDrop -= OnPointDrop;
        StopAllCoroutines();
        if (messageWindow != null)
        {
            messageWindow.OnHideComplete -= MessageHideComplete;
            messageWindow = null;
        }
    }

    private void OnPointTake(ColorPoint point)
    {
        // Cleared first so that closing the message below does not trigger a reopen.
        shown = false;
        handAnimation.StopAnimation();
        if (messageWindow != null)
        {
            messageWindow.Close();
        }
        StopAllCoroutines();
    }

    private void OnPointDrop(ColorPoint point)
    {
        StartCoroutine(FindPositions());
    }

    private IEnumerator FindPositions()
    {
        // Five end-of-frame waits pass before the first position sample is taken.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        while (true)
        {
            // Samples all positions 0.1 s apart in real time until two samples match exactly.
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
            do
            {
                // Tries the tutorial ids in order until one still resolves to a point. Index 0 is
                // read first, so the list must not be empty.
                point = Level.instance.GetPoint(Profile.currentLevel.info.tutorial.points[i]);
                if (point == null)
                {
                    i++;
                }
            } while (i < Profile.currentLevel.info.tutorial.points.Length && point == null);
            
            if (point != null)
            {
                Vector3 pointPos = point.transform.position;
                List<ColorArea> areas = Level.instance.GetAreasByColor(point.info.colorId);
                ColorArea area = null;
                // Only unfilled areas qualify. If every area of that color is filled, neither the
                // hand nor the message is shown.
                for (int j = 0; j < areas.Count; j++)
                {
                    if (!areas[j].filled)
                    {
                        area = areas[j];
                        break;
                    }
                }
                if (area != null)
                {
                    Vector3 areaPos = area.GetNearestOutlinePosition(pointPos, 1);
                    handAnimation.StartAnimation(pointPos, areaPos, point.fillColor);
                    // The top position is chosen if either end of the drag lies below y = -3.
                    TutorialMessageWindow.isTopPosition = pointPos.y < -3 || areaPos.y < -3;

                    shown = true;
                    ShowMessage();
                }
            }
        }
    }

    private void ShowMessage()
    {
        if (Level.instance.points.Count > 0 && messageWindow == null && !string.IsNullOrEmpty(Profile.currentLevel.info.tutorial.message))
        {
            messageWindow = (TutorialMessageWindow)WindowsManager.ShowWindow("TutorialMessageWindow", false);
            messageWindow.transform.SetAsFirstSibling();
            messageWindow.OnHideComplete += MessageHideComplete;
        }
    }

    private void MessageHideComplete(Window window)
    {
        messageWindow.OnHideComplete -= MessageHideComplete;
        messageWindow = null;
        // shown is false after a take, so a message closed by taking a point stays closed until
        // the next hint.
        if (shown)
        {
            ShowMessage();
        }
    }
}
