/*
 * Keeps a single persistent instance and runs each scene change as a chain. LoadScene grows the
 * fill from the last touch point. When the fill finishes, open windows are hidden and _LoadScene
 * swaps in an empty scene, frees memory and loads the target. _CompleteLoading then replaces the
 * fill with a same-colored fade and fades it out. Both ScenesFill and ScenesFade report to the
 * same handlers, so a completed show of either starts a load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScenesManager : MonoBehaviour 
{
	
	public Camera camera;

	public ScenesFade fade;
	public ScenesFill fill;

	public static string currentScene { get; private set; }
	public static string previousScene { get; private set; }
	public static Vector3 lastTouchPosition { get; private set; }

	public static Action OnLoadComplete = null;
	public static Color backgroundColor;
	public static Action OnAdditiveLoadComplete;
	public static Action OnFadeInComplete;
	public static Action OnFadeOutComplete;

	public static ScenesManager instance;

	/// <summary>
	/// True from the start of any show until a fade-out finishes.
	/// </summary>
	static bool mFadeShown = false;
	/// <summary>
	/// When set, _LoadScene leaves completion to the additive load.
	/// </summary>
	bool additiveLoadingStarted;

	void Awake()
	{
		// A later copy that arrives with a new scene destroys itself at once. The first instance
		// and its subscriptions stay in place.
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			DestroyImmediate(gameObject);
			return;
		}

		backgroundColor = MyUtils.HexToColor("f2cf91");

		fill.OnShowStart += OnFadeShowStart;
		fill.OnShowComplete += OnFadeShowComplete;
		fill.OnHideStart += OnFadeHideStart;
		fill.OnHideComplete += OnFadeHideComplete;

		fade.OnShowStart += OnFadeShowStart;
		fade.OnShowComplete += OnFadeShowComplete;
		fade.OnHideStart += OnFadeHideStart;
		fade.OnHideComplete += OnFadeHideComplete;

		fade.GetComponent<Image>().color = backgroundColor;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
		{
			// Both press and release update the point, so a transition started on release grows
			// from where the finger lifted.
			lastTouchPosition = camera.ScreenToWorldPoint(Input.mousePosition);
		}
	}

	public static void ResetLastTouchPosition()
	{
		lastTouchPosition = Vector3.zero;
	}

	public static void SetLastTouchPosition(Vector3 pos)
	{
		lastTouchPosition = pos;
	}

	public static void LoadScene(string scene)
	{
		LoadScene(scene, ScenesManager.backgroundColor);
	}

	public static void LoadScene(string scene, Color fillColor)
	{
		// Resets time scale so the next scene does not start paused.
		Time.timeScale = 1;
		previousScene = currentScene;
		currentScene = scene;
		// Show returns early while the fill is already shown. A second call during a transition
		// therefore only overwrites currentScene and previousScene, and the pending load picks up
		// the newer name.
		instance.fill.Show(lastTouchPosition, fillColor);
	}

	public static void LoadSceneAdditive(string sceneName, bool canComplete = true)
	{
		// Set before the coroutine starts, so a _LoadScene still in progress will skip its own
		// completion.
		instance.additiveLoadingStarted = true;
		instance.StartCoroutine(instance._LoadSceneAdditive(sceneName, canComplete));
	}

	public static void CompleteLoading()
	{
		instance._CompleteLoading();
	}

	IEnumerator _LoadScene()
	{
		// Switching to an empty scene first lets the unload and forced collection release the old
		// scene before the target loads.
		SceneManager.LoadScene("Empty");
		Resources.UnloadUnusedAssets();
		System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);

		// The banner is hidden only for the scene named Level and shown for every other scene.
		if (currentScene == "Level")
		{
			AdsManager.HideBanner();
		}
		else
		{
			AdsManager.ShowBanner();
		}

		AsyncOperation operation = SceneManager.LoadSceneAsync(currentScene, LoadSceneMode.Single);
		while (!operation.isDone)
		{
			yield return null;
		}
		yield return operation;

		if (!additiveLoadingStarted)
		{
			_CompleteLoading();
		}
	}
	
	IEnumerator _LoadSceneAdditive(string sceneName, bool canComplete = true)
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		while (!operation.isDone)
		{
			yield return null;
		}
		yield return operation;

		// Cleared before the callback, so a handler can start another additive load, which then
		// keeps this one from completing.
		additiveLoadingStarted = false;

		if (OnAdditiveLoadComplete != null)
		{
			OnAdditiveLoadComplete();
		}

		if (canComplete && !additiveLoadingStarted)
		{
			_CompleteLoading();
		}
	}

	void _CompleteLoading()
	{
		if (OnLoadComplete != null)
		{
			OnLoadComplete();
		}

		if (fill.shown)
		{
			// The fill is swapped for a fade of the same color without a visible change. A fade
			// already shown keeps its color. The fade then runs out.
			fill.HideImmediate();
		}

		if (!fade.shown)
		{
			fade.ShowImmediate(fill.color);
		}

		fade.Hide();
	}

	public static bool isFadeShown
	{
		get { return mFadeShown; }
	}

	void OnFadeShowStart()
	{
		mFadeShown = true;
	}

	void OnFadeShowComplete()
	{
		// Runs once the screen is fully covered, so windows and scenes change out of sight.
		WindowsManager.HideAllWindows(true);

		if (OnFadeOutComplete != null)
		{
			OnFadeOutComplete();
		}

		StartCoroutine("_LoadScene");
	}

	void OnFadeHideStart()
	{
	}

	void OnFadeHideComplete()
	{
		// Clears the flag only after the fade-out, so isFadeShown stays true during the whole
		// transition.
		mFadeShown = false;

		if (OnFadeInComplete != null)
		{
			OnFadeInComplete();
		}
	}

}
