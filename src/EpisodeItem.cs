/*
 * Base tile for one episode. Once EpisodesList sets its index, Start reads the episode info,
 * subscribes to language changes and fills in the episode number and the upper-cased title. Clicks
 * are forwarded to OnSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class EpisodeItem : MonoBehaviour {
	public System.Action<EpisodeItem> OnSelect;

	public Text episodeLabel;
	public Text stateLabel;
	public Text title;

	[HideInInspector] public EpisodeInfo episodeInfo;
	[HideInInspector] public int index = -1;

	protected virtual void Start() {
		if (index < 0) return;

		episodeInfo = Info.episodes[index];
		Localizing.OnLanguageChange += OnLanguageChange;
		OnLanguageChange();
	}

	/// <summary>
	/// The event is static, so without unsubscribing it would keep calling this destroyed item.
	/// </summary>
	protected virtual void OnDestroy() {
		Localizing.OnLanguageChange -= OnLanguageChange;
	}

	protected virtual void OnLanguageChange() {
		episodeLabel.text = string.Format(Strings.Get("EpisodesList_Episode"), episodeInfo.id);
		string s = episodeInfo.title;
		title.text = s.ToUpper();
	}

	public void OnButtonClick() {
		if (OnSelect != null) OnSelect(this);
	}
}
