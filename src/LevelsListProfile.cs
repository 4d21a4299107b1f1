/*
 * Holds a named list of level profiles with a page index for each list. The storage-facing methods
 * here do nothing and return null, so PresetLevelsProfile supplies loading and saving. GetLevel
 * does a linear lookup by id.
 */
using System.Collections.Generic;

public class LevelsListProfile {
	protected const string INFO_VAR_NAME = "Info";
	protected const string LEVEL_VAR_NAME = "Level";

	public List<LevelProfile> levels;
	public int pageIndex;
	protected string prefix;

	public LevelsListProfile(string prefix) {
		this.prefix = prefix;
		levels = new List<LevelProfile>();
	}

	public virtual LevelProfile AddLevel() {
		return null;
	}

	public virtual LevelProfile AddLevel(LevelInfo info) {
		return null;
	}

	public virtual LevelProfile LoadLevelInfo(string id) {
		return null;
	}

	public virtual LevelProfile RemoveLevel(string id) {
		return null;
	}

	public virtual LevelProfile SaveLevel(string id) {
		return null;
	}

	public virtual void Save() {}
	public virtual void Reset() {}
	public virtual void CompleteAll() {}

	/// <summary>
	/// Returns the first level whose id matches, or null when none does.
	/// </summary>
	public LevelProfile GetLevel(string id) {
		for (int i = 0; i < levels.Count; i++) {
			if (levels[i].id == id) return levels[i];
		}
		return null;
	}
}
