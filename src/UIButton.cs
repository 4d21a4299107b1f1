/*
 * A Unity UI Button that shrinks to pressedScale on press and tweens back to scale 1 on release.
 * It animates scaleTarget when that is set, and otherwise itself. Its tweens run on unscaled time,
 * so the button responds while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class UIButton : Button
{
	public float pressedScale = 0.95f;
    [Space]
    public Transform scaleTarget = null;

    private Tween scaleTween;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (scaleTween != null)
        {
            scaleTween.Kill();
        }
    }

    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        Transform target = transform;
        if (scaleTarget != null)
        {
            target = scaleTarget;
        }

        // Killing the running tween first stops a press animation and a release animation from
        // fighting over the same transform.
        if (scaleTween != null)
        {
            scaleTween.Kill();
        }
        scaleTween = target.DOScale(pressedScale, 0.1f).SetEase(Ease.OutCubic).SetUpdate(true);
    }

    public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        Transform target = transform;
        if (scaleTarget != null)
        {
            target = scaleTarget;
        }

        if (scaleTween != null)
        {
            scaleTween.Kill();
        }
        scaleTween = target.DOScale(1.0f, 0.15f).SetEase(Ease.OutCubic).SetUpdate(true);
    }
}
