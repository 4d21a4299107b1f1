/*
 * Shows the level's tutorial message once, five frames after start, always in the bottom position.
 * Taking a point closes the message, or cancels it if it has not appeared yet. Drops do nothing,
 * and the message is not reopened after it hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialStartMessageChapter : MonoBehaviour
{
    private bool shown = false;
    private TutorialMessageWindow messageWindow;

    private void Start()
    {
        Level.OnPointTake += OnPointTake;
        Level.OnPointDrop += OnPointDrop;

        StartCoroutine(ShowMessage());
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
        shown = false;
        if (messageWindow != null)
        {
            messageWindow.Close();
        }
        // Stopping the coroutine means a take during the first five frames keeps the message from
        // ever appearing.
        StopAllCoroutines();
    }

    private void OnPointDrop(ColorPoint point)
    {
    }

    private IEnumerator ShowMessage()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        TutorialMessageWindow.isTopPosition = false;

        shown = true;
        // With empty message text nothing is opened, and messageWindow stays null for the take
        // handler.
        if (!string.IsNullOrEmpty(Profile.currentLevel.info.tutorial.message))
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
    }
}
