/*
 * Base of every window. WindowsManager shows and hides it; subclasses animate ShowWindow and
 * HideWindow and call the Complete methods, which raise the window's events. A click outside the
 * window closes it.
 */
using System;
using UnityEngine;

public class Window : MonoBehaviour
{
	public Action<Window> OnShowStart;
	public Action<Window> OnShowComplete;
	public Action<Window> OnHideStart;
	public Action<Window> OnHideComplete;

	[HideInInspector]
	public bool showComplete;

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	public void Show(bool immediate = false)
	{
		ShowWindow(immediate);
	}

	public void Hide(bool immediate = false)
	{
		HideWindow(immediate);
	}

	public void Close()
	{
		Hide(false);
	}

	public virtual void OnOutsideClick()
	{
		Close();
	}

	protected virtual void ShowWindow(bool immediate = false)
	{
		DispatchOnShowStart();
		ShowWindowComplete();
	}

	protected virtual void ShowWindowComplete()
	{
		showComplete = true;
		DispatchOnShowComplete();
	}

	protected virtual void HideWindow(bool immediate = false)
	{
		showComplete = false;
		DispatchOnHideStart();
		HideWindowComplete();
	}

	protected virtual void HideWindowComplete()
	{
		DispatchOnHideComplete();
		WindowsManager.DestroyWindow(this);
	}

	protected void DispatchOnShowStart()
	{
		OnShowStart?.Invoke(this);
	}

	protected void DispatchOnShowComplete()
	{
		OnShowComplete?.Invoke(this);
	}

	protected void DispatchOnHideStart()
	{
		OnHideStart?.Invoke(this);
	}

	protected void DispatchOnHideComplete()
	{
		OnHideComplete?.Invoke(this);
	}
}
