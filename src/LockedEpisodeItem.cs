/*
 * Tile for a locked episode. It swaps its background and icon colours when the remaining skips are
 * enough to reach the episode, and it recomputes whenever the skip count changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedEpisodeItem : EpisodeItem {
	public Image background;
	public Image icon;

	Color backColor;
	Color iconColor;

	protected override void Start() {
		base.Start();
		if (index < 0) return;

		// The original colours are captured once so that either branch can restore or swap them.
		backColor = background.color;
		iconColor = icon.color;

		Profile.OnSkipsCountChange += OnSkipsCountChange;
		OnSkipsCountChange();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		Profile.OnSkipsCountChange -= OnSkipsCountChange;
	}

	private void OnSkipsCountChange() {
		int lastLevelIndex = Info.GetGeneralLevelIndex(Profile.lastLevel.id);
		int firstLevelEpisodeIndex = Info.GetGeneralLevelIndex(episodeInfo.levels[0].id);
		// Example: if the first uncompleted level sits at general index 10 and 3 skips remain, an
		// episode starting at index 13 or lower gets the swapped colours.
		if (lastLevelIndex + Profile.skipsCount >= firstLevelEpisodeIndex) {
			background.color = iconColor;
			icon.color = backColor;
		}
		else {
			background.color = backColor;
			icon.color = iconColor;
		}
	}
}
