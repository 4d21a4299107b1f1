/*
 * Static player state: the preset level list, the current level and list, and three counters saved
 * as a small JSON string in PlayerPrefs. Init must run first, because most members read preset. It
 * builds the preset, picks the furthest unlocked episode as the starting page and restores the
 * counters. Setters save only when the value actually changes, and the skip setter also raises
 * OnSkipsCountChange. Lock and completion queries walk preset levels in Info's episode order.
 */
using UnityEngine;

public class Profile {
	private const string PREFIX = "Profile";
	private const string INFO_VAR_NAME = "Info";

	public static System.Action OnSkipsCountChange;

	/// <summary>
	/// Three is the default skip count, which Init and Reset also restore.
	/// </summary>
	private static int _skipsCount = 3;
	/// <summary>
	/// The value is stored before the event fires, so listeners read the new count.
	/// </summary>
	public static int skipsCount { get { return _skipsCount; } set { if (_skipsCount != value) { _skipsCount = value; Save(); if (OnSkipsCountChange != null) OnSkipsCountChange(); } } }

	private static bool _reviewNeverShowAgain;
	public static bool reviewNeverShowAgain { get { return _reviewNeverShowAgain; } set { if (_reviewNeverShowAgain != value) { _reviewNeverShowAgain = value; Save(); } } }
	private static int _reviewShownForLevels;
	public static int reviewShownForLevels { get { return _reviewShownForLevels; } set { if (_reviewShownForLevels != value) { _reviewShownForLevels = value; Save(); } } }

	public static LevelProfile currentLevel;
	public static LevelsListProfile currentLevelsList;
	public static PresetLevelsProfile preset;

	/// <summary>
	/// Requires currentLevel to be set, and maps Info's next level id back to the preset profile.
	/// </summary>
	public static LevelProfile nextLevel {
		get {
			return preset.GetLevel(Info.GetNextLevel(currentLevel.id).id);
		}
	}

	/// <summary>
	/// Returns the first uncompleted level in episode order, passing over skipped ones. When no
	/// level is uncompleted, it falls back to the very first level.
	/// </summary>
	public static LevelProfile lastLevel {
		get {
			LevelProfile level = null;
			for (int e = 0; e < Info.episodes.Length; e++) {
				for (int l = 0; l < Info.episodes[e].levels.Length; l++) {
					LevelProfile lvl = preset.GetLevel(Info.episodes[e].levels[l].id);
					if (lvl.state == LevelState.Uncompleted) {
						level = lvl;
						break;
					}
				}
				if (level != null) break;
			}
			if (level == null) {
				level = preset.GetLevel(Info.episodes[0].levels[0].id);
			}
			return level;
		}
	}

	public static void Init() {
		preset = new PresetLevelsProfile("Preset");
		currentLevelsList = preset;
		// Scans from the last episode down, so the page starts at the furthest unlocked episode.
		// Episode 0's first level is index 0 in preset, which is never locked, so the scan always
		// sets a page.
		for (int e = Info.episodes.Length - 1; e >= 0; e--) {
			if (!IsEpisodeLocked(e)) {
				preset.pageIndex = e;
				break;
			}
		}

		_skipsCount = 3;
		_reviewNeverShowAgain = false;
		_reviewShownForLevels = 0;
		string infoVarName = PREFIX + "." + INFO_VAR_NAME;
		if (PlayerPrefs.HasKey(infoVarName)) {
			string json = PlayerPrefs.GetString(infoVarName);
			SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(json);
			// Each key is optional, so keys missing from the string keep the defaults set just
			// above.
			if (root["sc"] != null) _skipsCount = root["sc"].AsInt;
			if (root["rv"] != null) _reviewNeverShowAgain = (root["rv"].AsInt == 1);
			if (root["rl"] != null) _reviewShownForLevels = (root["rl"].AsInt);
		}
	}

	public static void Save() {
		string json = "{";
		json += "\"sc\":" + _skipsCount + ",";
		json += "\"rv\":" + (_reviewNeverShowAgain ? "1" : "0") + ",";
		json += "\"rl\":" + _reviewShownForLevels;
		json += "}";
		PlayerPrefs.SetString(PREFIX + "." + INFO_VAR_NAME, json);
	}

	public static void Reset() {
		_skipsCount = 3;
		_reviewNeverShowAgain = false;
		_reviewShownForLevels = 0;

		// preset.Reset saves the level list itself, and the counters are saved separately below.
		preset.Reset();
		preset.pageIndex = 0;
		Save();
	}

	public static void CompleteAll() {
		// Unlike Reset, this leaves the counters alone and does not call Save here.
		preset.CompleteAll();
		preset.pageIndex = 0;
	}

	public static int GetNumberOfCompletedLevels() {
		int n = 0;
		for (int e = 0; e < Info.episodes.Length; e++) {
			EpisodeInfo ep = Info.episodes[e];
			for (int l = 0; l < ep.levels.Length; l++) {
				LevelProfile lvl = preset.GetLevel(ep.levels[l].id);
				if (lvl.state == LevelState.Completed) n++;
			}
		}
		return n;
	}

	public static int GetNumberOfCompletedLevelsInEpisode(int episodeIndex) {
		EpisodeInfo ep = Info.episodes[episodeIndex];
		int n = 0;
		for (int l = 0; l < ep.levels.Length; l++) {
			LevelProfile lvl = preset.GetLevel(ep.levels[l].id);
			if (lvl.state == LevelState.Completed) n++;
		}
		return n;
	}

	/// <summary>
	/// A level is open if it is first in the preset list, skipped or completed, or if the level
	/// before it is anything but uncompleted. Example: Completed, Uncompleted, Uncompleted leaves
	/// the second level open and the third locked.
	/// </summary>
	public static bool IsLevelLocked(LevelProfile level) {
		int index = preset.levels.IndexOf(level);
		if (index == 0) return false;
		if (level.state == LevelState.Skipped || level.state == LevelState.Completed) return false;
		index--;
		return (preset.levels[index].state == LevelState.Uncompleted);
	}

	public static bool IsEpisodeLocked(int episodeIndex) {
		// An episode is locked exactly when its first level is.
		LevelProfile level = preset.GetLevel(Info.episodes[episodeIndex].levels[0].id);
		return IsLevelLocked(level);
	}

	public static bool IsEpisodeCompleted(int episodeIndex) {
		bool completed = true;
		for (int l = 0; l < Info.episodes[episodeIndex].levels.Length; l++) {
			LevelProfile lvl = preset.GetLevel(Info.episodes[episodeIndex].levels[l].id);
			// Skipped levels count as not completed, so an episode with any skip is not completed.
			if (lvl.state != LevelState.Completed) {
				completed = false;
				break;
			}
		}

		return completed;
	}
}
