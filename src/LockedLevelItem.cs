/*
 * Shows a locked level and swaps its background and icon colors when the level is within reach of
 * the player's skips. Reach is recomputed whenever Profile reports a change in the skip count.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedLevelItem : LevelItem
{
    public Image background;
    public Image icon;
    private Color backColor;
    private Color iconColor;

    protected override void Start()
    {
        base.Start();
        if (index < 0)
        {
            return;
        }

        Profile.currentLevelsList.LoadLevelInfo(level.id);
        title.text = string.Empty;

        // The original colors are captured once so that the swap can be undone.
        backColor = background.color;
        iconColor = icon.color;
        Profile.OnSkipsCountChange += OnSkipsCountChange;
        OnSkipsCountChange();
    }

    private void OnDestroy()
    {
        Profile.OnSkipsCountChange -= OnSkipsCountChange;
    }

    private void OnSkipsCountChange()
    {
        int lastIndex = Info.GetGeneralLevelIndex(Profile.lastLevel.id);
        int thisIndex = Info.GetGeneralLevelIndex(level.id);
        // A level is in reach when the last level's global index plus the skip count is at least
        // its own. For example, last level at 10 with 2 skips reaches up to 12: level 12 shows
        // swapped colors and level 13 keeps the originals.
        if (lastIndex + Profile.skipsCount >= thisIndex)
        {
            background.color = iconColor;
            icon.color = backColor;
        }
        else
        {
            background.color = backColor;
            icon.color = iconColor;
        }
    }
}
