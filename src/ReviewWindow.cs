/*
 * Asks for a rating. Rate opens the store page and never asks again; the No button stops the
 * asking; Later only closes.
 */
using UnityEngine;

public class ReviewWindow : MaskedWindow
{
	[Space]
	public GameObject noButton = null;
	public GameObject rateButton = null;
	public GameObject laterButton = null;

	public void OnRateButtonClick()
	{
		mask.transform.position = rateButton.transform.position;
		Profile.reviewNeverShowAgain = true;
		Application.OpenURL(Settings.googlePlayUrl);
		Close();
	}

	public void OnNoButtonClick()
	{
		mask.transform.position = noButton.transform.position;
		Profile.reviewNeverShowAgain = true;
		Close();
	}

	public void OnLaterButtonClick()
	{
		mask.transform.position = laterButton.transform.position;
		Close();
	}
}
