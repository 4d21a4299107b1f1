/*
 * Covers the screen by scaling a colored mesh from a point up to 500 units over 0.4 s. It uncovers
 * it by shrinking the mesh back toward its local origin. Each show builds a fresh material copy in
 * the requested color and keeps that color in a field for others to read. Callbacks mark the start
 * and end of each stage, and shown ignores repeated calls.
 */
using UnityEngine;
using DG.Tweening;

public class ScenesFill : MonoBehaviour
{

	public System.Action OnShowStart;
	public System.Action OnShowComplete;
	public System.Action OnHideStart;
	public System.Action OnHideComplete;

	public MeshRenderer fill;

	/// <summary>
	/// Color of the most recent show, read by ScenesManager to match the fade that replaces the
	/// fill.
	/// </summary>
	[HideInInspector] public Color color;

	public bool shown { get; private set; }

	Tweener showTween;

	void Awake()
	{
		fill.gameObject.SetActive(false);
	}

	public void Show(Vector3 pos, Color color)
	{
		if (shown)
		{
			return;
		}

		shown = true;

		if (showTween != null)
		{
			showTween.Kill();
		}

		this.color = color;
		Material newMat = new Material(fill.material);
		newMat.color = color;
		fill.material = newMat;

		if (OnShowStart != null)
		{
			OnShowStart();
		}

		fill.transform.position = pos;
		// Takes x and y from the world point, then zeroes the local z so the mesh stays in its
		// parent's plane.
		fill.transform.localPosition = new Vector3(fill.transform.localPosition.x, fill.transform.localPosition.y, 0);
		// Starting from zero scale makes the tween grow outward from pos.
		fill.transform.localScale = Vector3.zero;
		fill.gameObject.SetActive(true);

		showTween = fill.transform.DOScale(500f, 0.4f)
			.SetEase(Ease.InCubic)
			.SetUpdate(true)
			.OnComplete(ShowComplete);
	}

	public void ShowImmediate(Color color)
	{
		shown = true;

		if (showTween != null)
		{
			showTween.Kill();
		}

		this.color = color;
		Material newMat = new Material(fill.material);
		newMat.color = color;
		fill.material = newMat;
		fill.transform.localPosition = Vector3.zero;
		// Jumps to the same size the Show tween ends at, centered on the local origin, without
		// raising callbacks.
		fill.transform.localScale = Vector3.one * 500;
		fill.gameObject.SetActive(true);
	}

	void ShowComplete()
	{
		showTween = null;

		if (OnShowComplete != null)
		{
			OnShowComplete();
		}
	}

	public void Hide()
	{
		if (!shown)
		{
			return;
		}

		shown = false;

		if (showTween != null)
		{
			showTween.Kill();
		}

		// Recenters before shrinking, so the mesh collapses toward the origin and not toward the
		// point it grew from.
		fill.transform.localPosition = Vector3.zero;

		if (OnHideStart != null)
		{
			OnHideStart();
		}

		showTween = fill.transform.DOScale(0f, 0.4f)
			.SetEase(Ease.OutCubic)
			.SetUpdate(true)
			.OnComplete(HideComplete);
	}

	public void HideImmediate()
	{
		// Deactivates at once without raising callbacks.
		shown = false;
		if (showTween != null)
		{
			showTween.Kill();
		}

		fill.gameObject.SetActive(false);
	}

	void HideComplete()
	{
		showTween = null;
		fill.gameObject.SetActive(false);

		if (OnHideComplete != null)
		{
			OnHideComplete();
		}
	}

}
