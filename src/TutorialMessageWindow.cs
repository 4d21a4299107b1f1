/*
 * Shows the current level's tutorial message, at the top of the screen when isTopPosition is set
 * (the tutorial's dot or target lies low) and at the bottom otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMessageWindow : CenterWindow
{
	public static bool isTopPosition = false;

	public Text message = null;
	public Transform topPosition = null;
	public Transform bottomPosition = null;

	protected override void Start()
	{
		base.Start();
		container.transform.position = isTopPosition ? topPosition.position : bottomPosition.position;
		Localizing.OnLanguageChange += OnLanguageChange;
		OnLanguageChange();
	}

	void OnDestroy()
	{
		Localizing.OnLanguageChange -= OnLanguageChange;
	}

	void OnLanguageChange()
	{
		message.text = Profile.currentLevel.info.tutorial.message;
	}
}
