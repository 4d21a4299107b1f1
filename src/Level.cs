/*
 * Builds the level scene from Profile.currentLevel by cloning inactive area and point templates,
 * and publishes itself through a static instance. Standard levels spawn every point in Start and
 * link inner points to their parents. ByOrder levels spawn one point 0.5 s in and another after
 * each point is destroyed. Point callbacks drive area flashing and the static take, drop and blow
 * events, and each destruction runs the win check. A win fades the buttons, slides the bounds
 * outward and plays the win animation, followed by an optional review window and a tap mask that
 * loads the next level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Level : MonoBehaviour
{

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. ColorPoint.Ungroup reads the point list through it.
	/// </summary>
	public static Level instance;

	public Camera backCamera;

	public GameObject sourceArea;
	public GameObject sourcePoint;

	[Space]
	public CanvasGroup buttons;
	public GameObject touchMask;
	public TouchMessage touchMessage;
	public Text title;

	[Space]
	public Transform leftBound;
	public Transform rightBound;

	[Space]
	public GameObject jsonButton;
	public GameObject fpsCounter;

	[Space]
	public WinAnimation winAnimation;

	[HideInInspector]
	public List<ColorArea> areas;

	[HideInInspector]
	public List<ColorPoint> points;

	[HideInInspector]
	public bool completed;

	/// <summary>
	/// Index of the last requested ByOrder point. It starts at -1, so the first request is index 0.
	/// </summary>
	private int pointOrder;
	/// <summary>
	/// Makes sure the next level is loaded only once, even if the tap and Escape both fire.
	/// </summary>
	private bool touchMaskClicked;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		this.jsonButton.SetActive(false);
		this.fpsCounter.SetActive(false);
		this.backCamera.backgroundColor = Profile.currentLevel.info.backgroundColor;

		this.touchMask.SetActive(false);
		this.sourceArea.SetActive(false);
		this.sourcePoint.SetActive(false);

		this.areas = new List<ColorArea>();
		for (int i = 0; i < Profile.currentLevel.info.areas.Length; i++)
		{
			this.AddArea(Profile.currentLevel.info.areas[i]);
		}

		this.points = new List<ColorPoint>();
		if (Profile.currentLevel.info.kind == LevelKind.Standard)
		{
			for (int i = 0; i < Profile.currentLevel.info.points.Length; i++)
			{
				this.AddPoint(Profile.currentLevel.info.points[i]);
			}
		}
		else if (Profile.currentLevel.info.kind == LevelKind.ByOrder)
		{
			this.pointOrder = -1;
			StartCoroutine(AddNextPoint());
		}

		// Each parentId must match a point created above, because GetPoint returns null otherwise.
		// The parent is scaled to 1.5, the child keeps its world position under it, and the parent
		// remembers it as innerPoint.
		for (int i = 0; i < points.Count; i++)
		{
			ColorPoint point = this.points[i];
			if (string.IsNullOrEmpty(point.info.parentId))
			{
				continue;
			}
			ColorPoint parent = GetPoint(point.info.parentId);
			parent.transform.localScale = Vector3.one * 1.5f;
			point.transform.SetParent(parent.transform, true);
			parent.innerPoint = point;
		}

		// Scaled time runs four times faster. The tweens and waits shown here use SetUpdate(true)
		// or WaitForSecondsRealtime, so they are unaffected.
		Time.timeScale = 4f;

		// Subscribes first, then calls the handler once to set the initial title.
		Localizing.OnLanguageChange += OnLanguageChange;
		OnLanguageChange();
	}

	void OnDestroy()
	{
		Level.instance = null;
		StopAllCoroutines();
		Localizing.OnLanguageChange -= OnLanguageChange;
	}

	protected virtual void OnLanguageChange()
	{
		LevelIdInfo levelInfo = Info.GetLevel(Profile.currentLevel.id);
		this.title.text = levelInfo.title;
	}

	#region Areas

	ColorArea AddArea(AreaInfo info)
	{
		GameObject gameObject = Instantiate(this.sourceArea);
		// ColorPoint recognises areas by this "Area" prefix.
		gameObject.name = "Area" + info.id;
		gameObject.transform.SetParent(this.sourceArea.transform.parent, false);
		gameObject.SetActive(true);
		var area = gameObject.GetComponent<ColorArea>();
		area.info = info;
		this.areas.Add(area);
		return area;
	}

	public ColorArea GetArea(string id)
	{
		for (int i = 0; i < this.areas.Count; i++)
		{
			if (this.areas[i].info.id == id)
			{
				return this.areas[i];
			}
		}
		return null;
	}

	public List<ColorArea> GetAreasByColor(string colorId)
	{
		List<ColorArea> result = new List<ColorArea>();
		for (int i = 0; i < this.areas.Count; i++)
		{
			if (this.areas[i].info.colorId == colorId)
			{
				result.Add(this.areas[i]);
			}
		}
		return result;
	}

	#endregion Areas

	#region Points

	/// <summary>
	/// Waits 0.5 s of real time and then requests the next order index. A null result from
	/// GetPointByOrder ends the sequence.
	/// </summary>
	IEnumerator AddNextPoint()
	{
		yield return new WaitForSecondsRealtime(0.5f);
		this.pointOrder++;
		PointInfo pointInfo = Profile.currentLevel.info.GetPointByOrder(this.pointOrder);
		if (pointInfo != null)
		{
			this.AddPoint(pointInfo);
		}
	}

	ColorPoint AddPoint(PointInfo info)
	{
		GameObject gameObject = Instantiate(this.sourcePoint);
		// The name is set before activation, so the point's Awake derives its helper names from
		// it.
		gameObject.name = "Point" + info.id;
		gameObject.transform.SetParent(this.sourcePoint.transform.parent, false);
		gameObject.SetActive(true);
		var point = gameObject.GetComponent<ColorPoint>();
		point.info = info;
		point.OnStartDrag += OnPointStartDrag;
		point.OnStopDrag += OnPointStopDrag;
		point.OnUngroup += OnPointUngroup;
		point.OnPointDestroy += OnPointDestroy;
		this.points.Add(point);
		return point;
	}

	public ColorPoint GetPoint(string id)
	{
		for (int i = 0; i < this.points.Count; i++)
		{
			if (this.points[i].info.id == id)
			{
				return this.points[i];
			}
		}
		return null;
	}

	#endregion Points

	void OnPointStartDrag(ColorPoint point)
	{
		if (Level.OnPointTake != null)
		{
			Level.OnPointTake(point);
		}
		// Only the areas sharing the point's colour id flash.
		List<ColorArea> areas = this.GetAreasByColor(point.info.colorId);
		for (int i = 0; i < areas.Count; i++)
		{
			ColorArea area = areas[i];
			area.StartFlash();
		}
	}

	void OnPointStopDrag(ColorPoint point)
	{
		if (Level.OnPointDrop != null)
		{
			Level.OnPointDrop(point);
		}
		// All areas stop flashing, not just the ones that matched.
		for (int i = 0; i < this.areas.Count; i++)
		{
			this.areas[i].StopFlash();
		}
	}

	void OnPointUngroup(ColorPoint point)
	{
		if (Level.OnPointBlow != null)
		{
			Level.OnPointBlow(point);
		}
	}

	void OnPointDestroy(ColorPoint point)
	{
		// Removes and unsubscribes the point, spawns the next one in ByOrder levels, and then
		// checks for a win.
		this.points.Remove(point);
		point.OnStartDrag -= OnPointStartDrag;
		point.OnStopDrag -= OnPointStopDrag;
		point.OnUngroup -= OnPointUngroup;
		point.OnPointDestroy -= OnPointDestroy;

		if (Profile.currentLevel.info.kind == LevelKind.ByOrder)
		{
			StartCoroutine(AddNextPoint());
		}

		this.CheckWin();
	}

	void CheckWin()
	{
		// completed stays true only if every area is filled, and once it is true later calls
		// return at once. With no areas at all, the first check wins.
		if (this.completed)
		{
			return;
		}
		this.completed = true;

		for (int i = 0; i < this.areas.Count; i++)
		{
			if (!this.areas[i].filled)
			{
				this.completed = false;
				break;
			}
		}

		if (this.completed)
		{
			Profile.currentLevel.state = LevelState.Completed;
			this.buttons.interactable = false;
			this.buttons.DOFade(0f, 0.4f).SetUpdate(true).SetEase(Ease.OutCubic);

			// After 0.5 s both bounds move 2 units outward over 1 s.
			this.leftBound.DOMoveX(this.leftBound.position.x - 2f, 1f).SetDelay(0.5f).SetEase(Ease.OutCubic).SetUpdate(true);
			this.rightBound.DOMoveX(this.rightBound.position.x + 2f, 1f).SetDelay(0.5f).SetEase(Ease.OutCubic).SetUpdate(true);

			this.winAnimation.Show();
			this.winAnimation.OnComplete += this.WinAnimationComplete;
		}
	}

	void WinAnimationComplete()
	{
		int completedLevels = Profile.GetNumberOfCompletedLevels();
		// The review prompt appears when the player has not opted out, the count exceeds the last
		// prompted count, and the count is 5 or a multiple of 10. For example, 20 completed with
		// 10 last prompted shows the prompt, and otherwise the tap mask appears.
		if (!Profile.reviewNeverShowAgain &&
		    completedLevels > Profile.reviewShownForLevels &&
		    (
		    	completedLevels == 5 ||
		    	completedLevels % 10 == 0
		    ))
		{
			Profile.reviewShownForLevels = completedLevels;
			StartCoroutine(ShowReviewWindow(completedLevels));
		}
		else
		{
			this.touchMask.SetActive(true);
			this.touchMessage.Show();
		}
	}

	IEnumerator ShowReviewWindow(int completedLevels)
	{
		yield return new WaitForSecondsRealtime(0.5f);
		var reviewWindow = (ReviewWindow) WindowsManager.ShowWindow("ReviewWindow");
		// The "no" button is hidden at 5 and 10 completed levels and shown from 20 on.
		reviewWindow.noButton.SetActive(!(completedLevels == 5 || completedLevels == 10));
		reviewWindow.OnHideComplete += this.OnReviewHideComplete;
	}

	void OnReviewHideComplete(Window window)
	{
		window.OnHideComplete -= this.OnReviewHideComplete;
		this.touchMask.SetActive(true);
		this.touchMessage.Show();
	}

	/// <summary>
	/// Makes the next level current, loads its info, points the level list page at its episode, and
	/// reloads the Level scene.
	/// </summary>
	public void OnTouchMaskClick()
	{
		if (touchMaskClicked)
		{
			return;
		}
		touchMaskClicked = true;
		Profile.currentLevel = Profile.nextLevel;
		Profile.currentLevelsList.LoadLevelInfo(Profile.currentLevel.id);
		Profile.currentLevelsList.pageIndex =
			Info.GetEpisodeIndex(Info.GetEpisodeByLevel(Profile.currentLevel.id).id);
		ScenesManager.LoadScene("Level", Profile.currentLevel.info.backgroundColor);
	}

	#region Json

	public void OnJsonButtonClick()
	{
		string json = this.GetJSON();
		Debug.Log(json);
	}

	string GetJSON()
	{
		// Produces only a "pts" array fragment, not a full object, with one point per line and
		// commas between them.
		string json = "\"pts\":[\n";

		for (int i = 0; i < this.points.Count; i++)
		{
			json += this.points[i].GetJSON();
			if (i == this.points.Count - 1)
			{
				json += "\n";
			}
			else
			{
				json += ",\n";
			}
		}

		json += "]\n";

		return json;
	}

	#endregion Json

	#region Windows

	void Update()
	{
		// With no window open, Escape continues to the next level after a win and opens the pause
		// window otherwise.
		if (WindowsManager.isAllWindowsClosed && Input.GetKeyDown(KeyCode.Escape))
		{
			ScenesManager.ResetLastTouchPosition();
			if (this.completed)
			{
				OnTouchMaskClick();
			}
			else
			{
				OnPauseButtonClick();
			}
		}
	}

	public void OnPauseButtonClick()
	{
		WindowsManager.ShowWindow("PauseWindow");
	}

	public void OnReplayButtonClick()
	{
		ScenesManager.SetLastTouchPosition(Vector3.zero);
		ScenesManager.LoadScene("Level", Profile.currentLevel.info.backgroundColor);
	}

	#endregion Windows

	/// <summary>
	/// Raised by the point handlers above and passed the point involved.
	/// </summary>
	public static Action<ColorPoint> OnPointTake;
	public static Action<ColorPoint> OnPointDrop;
	public static Action<ColorPoint> OnPointBlow;

}
