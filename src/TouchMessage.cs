/*
 * Pulses a message on unscaled time. Show fades it in after a one-second delay, then it loops
 * forever between half and full opacity, each fade taking one second; ShowAgain enters the same
 * loop without the delay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TouchMessage : MonoBehaviour
{
    public CanvasGroup content;
    public Text label;

    void Start()
    {
        content.alpha = 0.0f;
    }

    public void Show()
    {
        content.DOFade(1.0f, 1.0f).SetDelay(1).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(OnShowComplete);
    }

    public void ShowAgain()
    {
        content.DOFade(1.0f, 1.0f).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(OnShowComplete);
    }

    private void OnShowComplete()
    {
        content.DOFade(0.5f, 1.0f).SetEase(Ease.InCubic).SetUpdate(true).OnComplete(ShowAgain);
    }
}
