/*
 * Spawns the tutorial chapter for the current level if the level has a tutorial. The tutorial kind
 * selects one of three prefabs loaded from Resources, which is instantiated, renamed and parented
 * under this object; any other kind adds nothing.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    private void Start()
    {
        // Reset for every level so that a message position set earlier does not carry over; the
        // chapters may set it again.
        TutorialMessageWindow.isTopPosition = false;
        if (Profile.currentLevel.info.tutorial != null)
        {
            GameObject chapter = null;
            switch (Profile.currentLevel.info.tutorial.kind)
            {
                case TutorialKind.Hand:
                    chapter = Instantiate(Resources.Load<GameObject>("Tutorial/TutorialHandChapter"));
                    chapter.name = "HandChapter";
                    chapter.transform.SetParent(transform, false);
                    break;
                case TutorialKind.StartMessage:
                    chapter = Instantiate(Resources.Load<GameObject>("Tutorial/TutorialStartMessageChapter"));
                    chapter.name = "StartMessageChapter";
                    chapter.transform.SetParent(transform, false);
                    break;
                case TutorialKind.DoubleTap:
                    chapter = Instantiate(Resources.Load<GameObject>("Tutorial/TutorialDoubleTapChapter"));
                    chapter.name = "DoubleTapChapter";
                    chapter.transform.SetParent(transform, false);
                    break;
            }
        }
    }
}
