/*
 * Plays the level-complete sequence. Show waits one real-time second, fades in a full-screen
 * overlay in the scene fill color and plays the win sound. When the fade ends, every area's fill
 * and outline is hidden and the overlay is removed. Areas that have fills are then revealed one by
 * one from last to first, 0.2 s apart. OnComplete fires after the last area.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinAnimation : MonoBehaviour
{
    public Action OnComplete;
    public Image fade;
    private Tween fadeTween;

    void Start()
    {
        // The overlay takes the scene fill color at zero alpha, so the fade starts transparent and
        // ends at that color.
        Color color = ScenesManager.instance.fill.color;
        color.a = 0;
        fade.color = color;
        fade.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        if (fadeTween != null)
        {
            fadeTween.Kill();
        }
    }

    public void Show()
    {
        StartCoroutine(ShowFade());
    }

    private IEnumerator ShowFade()
    {
        yield return new WaitForSecondsRealtime(1.0f);

        fade.gameObject.SetActive(true);
        fadeTween = fade.DOFade(1.0f, 0.5f).SetUpdate(true).OnComplete(FadeTweenComplete);
        SoundManager.PlaySoundFX(SoundFX.Win);
    }

    private void FadeTweenComplete()
    {
        // Cleared so that OnDestroy does not kill a tween that has already finished.
        fadeTween = null;
        for (int i = 0; i < Level.instance.areas.Count; i++)
        {
            Level.instance.areas[i].HideFillAndOutline();
        }
        fade.gameObject.SetActive(false);

        StartCoroutine(FillAreas());
    }

    private IEnumerator FillAreas()
    {
        for (int i = Level.instance.areas.Count - 1; i >= 0; i--)
        {
            if (Level.instance.areas[i].info.hasFill)
            {
                // Each fill starts from a random fill vertex. The integer Random.Range excludes
                // its upper bound, so the index is 0 to Length-1.
                Vector3 pos = Level.instance.areas[i].info.fillCoords[UnityEngine.Random.Range(0, Level.instance.areas[i].info.fillCoords.Length)];
                Level.instance.areas[i].ShowFill(pos);
                Level.instance.areas[i].ShowParticles(pos);
                Level.instance.areas[i].particles.Play();
                yield return new WaitForSecondsRealtime(0.2f);
            }
        }
        if (OnComplete != null)
        {
            OnComplete();
        }
    }
}
