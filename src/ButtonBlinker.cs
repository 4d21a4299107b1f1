/*
 * Makes a hint image pulse. After an optional initial pause it waits delay seconds, then shows
 * blinkImage at full opacity and scale 1. It then grows the image to scale while fading it out
 * over one second, hides it and repeats. While isActive is false, the cycle polls every 0.1
 * seconds instead of blinking. All timing uses unscaled time, so the pulse keeps running while the
 * game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class ButtonBlinker : MonoBehaviour
{
	public bool isActive = false;

	public Image blinkImage = null;
	public float delay = 3;
	public float blinkingPause = 20;
	public float scale = 1.5f;

	private float delayFactor;

	private Tween delayTween;
	private Tween scaleTween;
	private Tween fadeTween;

	private void Start()
	{
		blinkImage.gameObject.SetActive(false);
		if (blinkingPause > 0)
		{
			// The tween only serves as a real-time timer; the animated value itself is never read.
			delayTween = DOTween.To(() => delayFactor, x => delayFactor = x, 1.0f, blinkingPause).SetUpdate(true).OnComplete(PauseComplete);
		}
		else
		{
			Blink();
		}
	}

	private void OnDestroy()
	{
		if (delayTween != null)
		{
			delayTween.Kill();
			delayTween = null;
		}
		if (scaleTween != null)
		{
			scaleTween.Kill();
			scaleTween = null;
		}
		if (fadeTween != null)
		{
			fadeTween.Kill();
			fadeTween = null;
		}
	}

	private void PauseComplete()
	{
		Blink();
	}

	private void Blink()
	{
		if (blinkImage == null || blinkImage.gameObject == null) return;
		if (isActive)
		{
			delayTween = DOTween.To(() => delayFactor, x => delayFactor = x, 1.0f, delay).SetUpdate(true).OnComplete(DelayComplete);
		}
		else if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitingForActive());
		}
	}

	private void DelayComplete()
	{
		delayTween = null;
		if (blinkImage == null || blinkImage.gameObject == null) return;
		if (isActive)
		{
			var c = blinkImage.color;
			c.a = 1;
			blinkImage.gameObject.SetActive(true);
			blinkImage.transform.localScale = Vector3.one;
			blinkImage.color = c;
			scaleTween = blinkImage.transform.DOScale(Vector3.one * scale, 1.0f).SetEase(Ease.OutBack).SetUpdate(true);
			fadeTween = blinkImage.DOFade(0.0f, 1.0f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(BlinkComplete);
		}
		else
		{
			// StartCoroutine needs an active object, so polling only restarts while this object is
			// active in the hierarchy.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(WaitingForActive());
			}
		}
	}

	private void BlinkComplete()
	{
		if (blinkImage == null || blinkImage.gameObject == null) return;
		blinkImage.gameObject.SetActive(false);
		Blink();
	}

	private System.Collections.IEnumerator WaitingForActive()
	{
		yield return new WaitForSecondsRealtime(0.1f);
		if (isActive)
		{
			Blink();
		}
		else
		{
			if (blinkImage != null && blinkImage.gameObject != null)
			{
				StartCoroutine(WaitingForActive());
			}
		}
	}
}
