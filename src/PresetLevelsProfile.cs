/*
 * Level list for the built-in episodes. It creates one profile per level in episode order,
 * restores their saved state from a JSON string stored in PlayerPrefs under the prefix plus Info,
 * and rewrites the whole string whenever any level reports a change. Level content is loaded from
 * Resources only when LoadLevelInfo asks for it.
 */
using UnityEngine;

public class PresetLevelsProfile : LevelsListProfile {
	public PresetLevelsProfile(string prefix) : base(prefix) {
		for (int e = 0; e < Info.episodes.Length; e++) {
			for (int l = 0; l < Info.episodes[e].levels.Length; l++) {
				LevelProfile level = new LevelProfile(Info.episodes[e].levels[l].id);
				level.OnChanged += OnLevelChanged;
				levels.Add(level);
			}
		}

		string infoVarName = prefix + "." + INFO_VAR_NAME;
		if (PlayerPrefs.HasKey(infoVarName)) {
			string json = PlayerPrefs.GetString(infoVarName);
			SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(json);
			for (int i = 0; i < root["lvs"].Count; i++) {
				// Saved entries whose id matches no current level are ignored.
				LevelProfile level = GetLevel(root["lvs"][i]["id"]);
				if (level != null) level.UpdateFromJSON(root["lvs"][i]);
			}
		}
	}

	public override LevelProfile LoadLevelInfo(string id) {
		/********* LOADED FROM ASSETS DINAMICALLY ******/
		LevelProfile level = GetLevel(id);
		if (level != null) {
			string episodePath = Info.GetEpisodeByLevel(id).path;
			string levelPath = Info.GetLevelPath(id);
			TextAsset text = Resources.Load<TextAsset>(levelPath);
			// If the resource is missing, the level is returned with its previous info left
			// unchanged.
			if (text != null) {
				SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(text.ToString());
				level.info = new LevelInfo(episodePath, root);
			}
		}
		return level;
	}

	private void OnLevelChanged(LevelProfile level) {
		Save();
	}

	public override void Save() {
		// Builds the JSON by hand as an lvs array of each level's own JSON, with commas only
		// between entries.
		string json = "{";
		json += "\"lvs\":[";
		for (int i = 0; i < levels.Count; i++) {
			json += levels[i].GetJSON();
			if (i < levels.Count - 1) json += ",";
		}
		json += "]";
		json += "}";
		PlayerPrefs.SetString(prefix + "." + INFO_VAR_NAME, json);
	}

	/// <summary>
	/// Resets every level, then writes the list once.
	/// </summary>
	public override void Reset() {
		for (int i = 0; i < levels.Count; i++) {
			levels[i].Reset();
		}
		Save();
	}

	public override void CompleteAll() {
		for (int i = 0; i < levels.Count; i++) {
			levels[i].Complete();
		}
		Save();
	}
}
