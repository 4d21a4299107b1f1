/*
 * Settings: opens the languages window, and where the ads need consent (an EU country) lets the
 * player answer the consent question again.
 */
using UnityEngine;

public class SettingsWindow : MaskedWindow
{
	[Space]
	public GameObject languageButton = null;
	public GameObject consentButton = null;

	protected override void Start()
	{
		base.Start();
		consentButton.SetActive(AdsManager.euCountry);
	}

	public void OnLanguageButtonClick()
	{
		mask.transform.position = languageButton.transform.position;
		WindowsManager.ShowWindow("LanguagesWindow");
	}

	public void OnConsentButtonClick()
	{
		mask.transform.position = consentButton.transform.position;
		AdsManager.ChangeAppodealGDPR();
	}
}
