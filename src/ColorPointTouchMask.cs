/*
 * Forwards mouse down and mouse up on this object's collider to the OnPress and OnRelease
 * callbacks when they are set.
 */
using System;
using UnityEngine;

public class ColorPointTouchMask : MonoBehaviour
{

	public Action OnPress;
	public Action OnRelease;

	void OnMouseDown()
	{
		if (OnPress != null)
		{
			OnPress();
		}
	}

	void OnMouseUp()
	{
		if (OnRelease != null)
		{
			OnRelease();
		}
	}

}
