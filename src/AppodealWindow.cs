/*
 * Yes/No consent question. Each button moves the mask to itself, closes the window and then calls
 * OnNo or OnYes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AppodealWindow : MaskedWindow
{
	[Space]
	public Text message = null;
	[Space]
	public GameObject noButton = null;
	public GameObject yesButton = null;

	public Action OnNo = null;
	public Action OnYes = null;

	[HideInInspector]
	public bool openFromSettings = false;

	protected override void Start()
	{
		base.Start();
		minScale = 3.0f;
		mask.transform.position = message.transform.position;
	}

	/// <summary>
	/// Clicking outside closes the window only when it was opened from settings; otherwise the
	/// click is ignored.
	/// </summary>
	public override void OnOutsideClick()
	{
		if (openFromSettings)
		{
			base.OnOutsideClick();
		}
	}

	/// <summary>
	/// Opens an external information page in the browser.
	/// </summary>
	public void OnLearnMoreLinkClick()
	{
		Application.OpenURL("https://gdpr-info.eu/");
	}

	public void OnNoButtonClick()
	{
		mask.transform.position = noButton.transform.position;
		Close();
		OnNo?.Invoke();
	}

	public void OnYesButtonClick()
	{
		mask.transform.position = yesButton.transform.position;
		Close();
		OnYes?.Invoke();
	}
}
