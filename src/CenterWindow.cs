/*
 * Centred pop-up window. Awake hides the background and container and shrinks the container to
 * minScale. Showing fades both in while scaling the container to 1. Hiding reverses that, then
 * asks WindowsManager to destroy the window. Completion is signalled by the container's fade
 * callback, and all tweens use unscaled time.
 */
using UnityEngine;

using DG.Tweening;

public class CenterWindow : Window
{
	public CanvasGroup background = null;
	public CanvasGroup container = null;

	protected float showDuration = 0.2f;
	protected float hideDuration = 0.2f;
	protected float minScale = 0.9f;

	protected override void Awake()
	{
		background.gameObject.SetActive(false);
		background.alpha = 0;
		container.gameObject.SetActive(false);
		container.alpha = 0;
		container.transform.localScale = Vector3.one * minScale;
	}

	protected override void ShowWindow(bool immediate = false)
	{
		DispatchOnShowStart();
		background.gameObject.SetActive(true);
		container.gameObject.SetActive(true);
		if (immediate)
		{
			background.alpha = 1;
			container.transform.localScale = Vector3.one;
			container.alpha = 1;
			ShowWindowComplete();
		}
		else
		{
			background.DOFade(1, showDuration).SetUpdate(true).SetEase(Ease.OutCubic);
			container.transform.DOScale(Vector3.one, showDuration).SetUpdate(true).SetEase(Ease.OutCubic);
			container.DOFade(1, showDuration).SetUpdate(true).SetEase(Ease.OutCubic).OnComplete(ShowWindowComplete);
		}
	}

	protected override void ShowWindowComplete()
	{
		showComplete = true;
		DispatchOnShowComplete();
	}

	protected override void HideWindow(bool immediate = false)
	{
		// Cleared before the hide animation starts, so the window stops counting as fully shown
		// straight away.
		showComplete = false;
		DispatchOnHideStart();
		if (immediate)
		{
			// An immediate hide skips resetting alpha and scale because the window is destroyed at
			// once.
			HideWindowComplete();
		}
		else
		{
			background.DOFade(0, hideDuration).SetUpdate(true).SetEase(Ease.OutCubic);
			container.transform.DOScale(Vector3.one * minScale, hideDuration).SetUpdate(true).SetEase(Ease.OutCubic);
			container.DOFade(0, hideDuration).SetUpdate(true).SetEase(Ease.OutCubic).OnComplete(HideWindowComplete);
		}
	}

	protected override void HideWindowComplete()
	{
		DispatchOnHideComplete();
		WindowsManager.DestroyWindow(this);
	}
}
