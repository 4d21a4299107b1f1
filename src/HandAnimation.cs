/*
 * Loops a hand sliding from a point to a target and back for the drag tutorial. StartAnimation
 * tints a private copy of the point material, then MoveForward and MoveBackward start each other
 * from tween callbacks until StopAnimation or destruction kills both tweens. All tweens run on
 * unscaled time.
 */
using DG.Tweening;
using UnityEngine;

public class HandAnimation : MonoBehaviour
{
	public MeshRenderer point;
	public Animator animator;
	private Vector3 fromPos;
	private Vector3 toPos;
	private float pointScale;
	private Tween moveTween;
	private Tween pointScaleTween;
	
	void Start()
	{
		gameObject.SetActive(false);
		// The prefab's point scale is remembered so that each forward pass can restore it after
		// MoveBackward has shrunk the point to zero.
		pointScale = point.transform.localScale.x;
	}

	void OnDestroy()
	{
		if (moveTween != null)
		{
			moveTween.Kill();
		}
		if (pointScaleTween != null)
		{
			pointScaleTween.Kill();
		}
	}

	public void StartAnimation(Vector3 fromPos, Vector3 toPos, Color pointColor)
	{
		this.fromPos = fromPos;
		this.toPos = toPos;
		// The material is copied so the tint at 40% alpha applies only to this hand's point.
		Material material = new Material(point.material);
		material.name = point.material.name;
		Color color = pointColor;
		color.a = 0.4f;
		material.color = color;
		point.material = material;
		gameObject.SetActive(true);
		MoveForward();
	}

	public void StopAnimation()
	{
		if (moveTween != null)
		{
			moveTween.Kill();
		}
		if (pointScaleTween != null)
		{
			pointScaleTween.Kill();
		}
		gameObject.SetActive(false);
	}

	private void MoveForward()
	{
		point.transform.localScale = Vector3.one * pointScale;
		transform.position = fromPos;
		// The forward move waits 0.5 s, takes 1 s and on completion starts the 1.5 s return, which
		// in turn restarts the forward move.
		moveTween = transform.DOMove(toPos, 1.0f).SetDelay(0.5f).SetEase(Ease.InOutCubic).SetUpdate(true).OnComplete(MoveBackward);
	}

	private void MoveBackward()
	{
		pointScaleTween = point.transform.DOScale(0.0f, 0.2f).SetUpdate(true).SetEase(Ease.OutCubic);
		transform.position = toPos;
		moveTween = transform.DOMove(fromPos, 1.5f).SetUpdate(true).SetEase(Ease.InOutCubic).OnComplete(MoveForward);
	}
}
