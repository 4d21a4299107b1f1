/*
 * Builds the animated title screen. It loads a level description from a resource and clones a
 * hidden template into one colored area per entry. It fills the fillable areas one by one with
 * short pauses, then fades the slogan and company texts in. Buttons switch scenes through
 * ScenesManager, and Escape asks to quit when no window is open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Lobby : MonoBehaviour 
{
	public Camera backCamera;

	public GameObject sourceArea;

	public TextMesh slogan;
	public TextMesh company;
	[Space]
	public GameObject playButton;
	public GameObject aboutButton;

	[HideInInspector] public List<ColorArea> areas;

	/// <summary>
	/// Shared alpha for both texts: 0 is invisible, 1 is fully shown.
	/// </summary>
	float sloganFactor = 0;

#region MonoBehaviour

	void Start()
	{
		sourceArea.SetActive(false);

		company.text = Strings.Get("Company");
		slogan.text = Strings.Get("Slogan");

		// Starting at zero keeps both texts invisible until ShowSlogan tweens the factor up to
		// one.
		sloganFactor = 0;
		UpdateSlogan();

		LevelProfile profile = new LevelProfile(string.Empty);
		var levelFile = Resources.Load<TextAsset>("Levels/Logo/logo");
		if (levelFile != null)
		{
			var levelNode = SimpleJSON.JSON.Parse(levelFile.ToString());
			profile.info = new LevelInfo("Levels/Logo", levelNode);
		}
		// The logo is stored as the current level, and the loop below reads its areas back through
		// Profile.currentLevel.
		Profile.currentLevel = profile;

		backCamera.backgroundColor = Profile.currentLevel.info.backgroundColor;
    	areas = new List<ColorArea>();
        for (int i = 0; i < profile.info.areas.Length; i++)
        {
			AddArea(Profile.currentLevel.info.areas[i]);
		}

		StartCoroutine(FillAreas());
	}

    void OnDestroy()
    {
    	StopAllCoroutines();
		// Killing the tween stops its update callback from writing to text meshes that are being
		// destroyed.
		if (sloganTween != null)
		{
			sloganTween.Kill();
		}
    }

#endregion

	ColorArea AddArea(AreaInfo info)
	{
		GameObject areaObj = Instantiate(sourceArea);
		areaObj.name = "Area" + info.id;
		// Passing false keeps the clone's local position, rotation and scale, so each area sits
		// where the template would under the same parent.
		areaObj.transform.SetParent(sourceArea.transform.parent, false);
		areaObj.SetActive(true);

		ColorArea area = areaObj.GetComponent<ColorArea>();
		area.info = info;
		areas.Add(area);
		return area;
	}

	IEnumerator FillAreas()
	{
		// All waits here use real time, so the sequence still runs when Time.timeScale is zero.
		yield return new WaitForSecondsRealtime(0.75f);

		for (int i = 0; i < areas.Count; i++)
		{
			if (areas[i].info.hasFill)
			{
				// With int bounds, Random.Range excludes the upper bound, so any index of
				// fillCoords can be picked. With three coords the index is 0, 1 or 2.
				Vector3 pos = areas[i].info.fillCoords[Random.Range(0, areas[i].info.fillCoords.Length)];
				areas[i].fillDurationFactor = 1f;
				areas[i].ShowFill(pos);
				areas[i].ShowParticles(pos);
				// Only areas that actually fill cause a pause, so areas without a fill add no
				// delay.
				yield return new WaitForSecondsRealtime(0.15f);
			}
		}

		yield return new WaitForSecondsRealtime(0.5f);
		ShowSlogan();
	}

#region Slogan

	Tween sloganTween;

	void ShowSlogan()
	{
		// Tweens sloganFactor from its current value to 1 over one second, ignoring time scale.
		// Each step copies the factor into the alpha of both texts.
		sloganTween = DOTween.To(() => sloganFactor, x => sloganFactor = x, 1f, 1)
			.SetUpdate(true)
			.OnUpdate(UpdateSlogan)
			.OnComplete(ShowSloganComplete);
	}

	void UpdateSlogan()
	{
		Color color = slogan.color;
		color.a = sloganFactor;
		slogan.color = color;
		company.color = color;
	}

	void ShowSloganComplete()
	{
		sloganTween = null;
	}

	public void OnPlayButtonClick()
	{
		Profile.currentLevelsList = Profile.preset;
		ScenesManager.LoadScene("EpisodesList");
	}

	public void OnAboutButtonClick()
	{
		// Moves the transition's start point to the button, so the fill for the About scene grows
		// from there rather than from the last touch.
		ScenesManager.SetLastTouchPosition(aboutButton.transform.position);
		ScenesManager.LoadScene("About");
	}

	public void OnOurGamesButtonClick()
	{
		Application.OpenURL(Settings.moreGamesUrl);
	}

	public void OnPlayServicesButtonClick()
	{
	}

#endregion

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// The quit prompt appears only when no other window is open.
			if (WindowsManager.openedWindowsCount == 0)
			{
				ConfirmDialog window = (ConfirmDialog)WindowsManager.ShowWindow("ConfirmDialog", false);
				window.message = Strings.Get("QuitGame_Message");
				window.closeOnYes = false;
				window.OnYes += delegate(){ Application.Quit(); };
			}
		}
	}

}
