/*
 * Yes/No dialog. The caller sets message, the close flags and the callbacks before Start, which
 * writes the text. Each button moves the mask to itself, closes the dialog unless its flag is
 * false, then runs its callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDialog : MaskedWindow
{
	[Space]
	public Text messageLabel = null;
	[Space]
	public GameObject noButton = null;
	public GameObject yesButton = null;

	[HideInInspector]
	public string message;
	[HideInInspector]
	public bool closeOnNo = true;
	[HideInInspector]
	public bool closeOnYes = true;

	public Action OnNo = null;
	public Action OnYes = null;

	protected override void Start()
	{
		base.Start();
		mask.transform.position = messageLabel.transform.position;
		messageLabel.text = message;
	}

	protected override void ShowWindowComplete()
	{
		base.ShowWindowComplete();
		mask.transform.position = noButton.transform.position;
	}

	public void OnNoButtonClick()
	{
		mask.transform.position = noButton.transform.position;
		// With closeOnNo false the dialog stays open and the callback decides what happens next.
		if (closeOnNo)
		{
			Close();
		}
		OnNo?.Invoke();
	}

	public void OnYesButtonClick()
	{
		mask.transform.position = yesButton.transform.position;
		if (closeOnYes)
		{
			Close();
		}
		OnYes?.Invoke();
	}
}
