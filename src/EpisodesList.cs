/*
 * Builds the episode menu by cloning one of three hidden template items per episode, chosen by the
 * episode's state. It then routes clicks: an open episode opens the levels list at its page, and a
 * locked one opens the skip window aimed at that episode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EpisodesList : MonoBehaviour {
	public GameObject sourceCompletedEpisodeItem;
	public GameObject sourceUncompletedEpisodeItem;
	public GameObject sourceLockedEpisodeItem;

	private List<EpisodeItem> episodeItems;

	private void Start() {
		sourceCompletedEpisodeItem.SetActive(false);
		sourceUncompletedEpisodeItem.SetActive(false);
		sourceLockedEpisodeItem.SetActive(false);

		episodeItems = new List<EpisodeItem>();
		for (int i = 0; i < Info.episodes.Length; i++) {
			AddEpisodeItem(i);
		}
	}

	private void AddEpisodeItem(int index) {
		// Locked is checked before completed, and uncompleted is the fallback, so an episode shows
		// as completed only when it is not locked and all its levels are completed.
		GameObject sourceEpisodeItem = sourceUncompletedEpisodeItem;
		if (Profile.IsEpisodeLocked(index)) sourceEpisodeItem = sourceLockedEpisodeItem;
		else if (Profile.IsEpisodeCompleted(index)) sourceEpisodeItem = sourceCompletedEpisodeItem;

		GameObject episodeItem = Instantiate(sourceEpisodeItem);
		episodeItem.name = "EpisodeItem" + index;
		episodeItem.transform.SetParent(sourceEpisodeItem.transform.parent, false);
		episodeItem.SetActive(true);

		// Start on the clone runs later than this method, so the index set here is already in
		// place when EpisodeItem.Start reads it.
		EpisodeItem ei = episodeItem.GetComponent<EpisodeItem>();
		ei.index = index;
		ei.OnSelect += OnEpisodeSelect;
		episodeItems.Add(ei);
	}

	private void OnEpisodeSelect(EpisodeItem episodeItem) {
		if (!Profile.IsEpisodeLocked(episodeItem.index)) {
			Profile.currentLevelsList = Profile.preset;
			// Items are added in episode order, so an item's list position equals its episode
			// index.
			Profile.currentLevelsList.pageIndex = episodeItems.IndexOf(episodeItem);
			ScenesManager.LoadScene("LevelsList");
		}
		else {
			SkipWindow skipWindow = (SkipWindow)WindowsManager.ShowWindow("SkipWindow", false);
			skipWindow.skipToEpisode = episodeItem.episodeInfo;
		}
	}
}
