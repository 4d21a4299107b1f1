/*
 * Offers to open a locked level or episode early. It costs the target's index less the last
 * uncompleted level's index, and is possible while the skips reach that cost, the rule the locked
 * items tint by. Without enough skips a rewarded video brings more.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipWindow : MaskedWindow
{
	[Space]
	public Text messageLabel = null;
	public GameObject skipButton = null;
	public GameObject videoButton = null;

	[HideInInspector]
	public LevelProfile skipToLevel;
	[HideInInspector]
	public EpisodeInfo skipToEpisode;

	int targetIndex;
	int cost;

	protected override void Start()
	{
		base.Start();
		string targetId = skipToLevel != null ? skipToLevel.id : skipToEpisode.levels[0].id;
		targetIndex = Info.GetGeneralLevelIndex(targetId);
		cost = targetIndex - Info.GetGeneralLevelIndex(Profile.lastLevel.id);
		Profile.OnSkipsCountChange += OnSkipsCountChange;
		Localizing.OnLanguageChange += OnSkipsCountChange;
		OnSkipsCountChange();
	}

	void OnDestroy()
	{
		Profile.OnSkipsCountChange -= OnSkipsCountChange;
		Localizing.OnLanguageChange -= OnSkipsCountChange;
	}

	bool canSkip
	{
		get { return Profile.skipsCount >= cost; }
	}

	void OnSkipsCountChange()
	{
		messageLabel.text = string.Format((string)Strings.Get("Skip_Message"), cost, Ending(cost), Profile.skipsCount, Ending(Profile.skipsCount));
		skipButton.SetActive(canSkip);
		videoButton.SetActive(!canSkip);
	}

	static string Ending(int count)
	{
		return MyUtils.GetNumericEnding(count, Strings.Get("Skip_One"), Strings.Get("Skip_Two"), Strings.Get("Skip_Five"));
	}

	public void OnSkipButtonClick()
	{
		if (!canSkip)
		{
			return;
		}
		mask.transform.position = skipButton.transform.position;
		for (int i = 0; i < targetIndex; i++)
		{
			LevelProfile level = Profile.preset.GetLevel(Info.GetLevelByGeneralIndex(i).id);
			if (level.state == LevelState.Uncompleted)
			{
				level.state = LevelState.Skipped;
			}
		}
		Profile.skipsCount -= cost;
		Close();

		Profile.currentLevelsList = Profile.preset;
		if (skipToLevel != null)
		{
			Profile.currentLevel = skipToLevel;
			Profile.currentLevelsList.LoadLevelInfo(skipToLevel.id);
			ScenesManager.LoadScene("Level", skipToLevel.info.backgroundColor);
		}
		else
		{
			Profile.currentLevelsList.pageIndex = Info.GetEpisodeIndex(skipToEpisode.id);
			ScenesManager.LoadScene("LevelsList");
		}
	}

	public void OnVideoButtonClick()
	{
		mask.transform.position = videoButton.transform.position;
		AdsManager.ShowRewarded();
	}
}
