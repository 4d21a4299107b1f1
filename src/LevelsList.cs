/*
 * Builds one episode page of level buttons and routes clicks on them. Start picks the episode from
 * the current page index, clones a completed, uncompleted or locked template for each level and
 * subscribes to each item's OnSelect. Normally a click opens the level, or a skip window if the
 * level is locked. In switch mode, two clicks swap two items in levelItems and reorder their
 * transforms, and the JSON button logs the resulting order. The switch and JSON buttons start
 * hidden.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelsList : MonoBehaviour
{
    public Text episodeLabel;
    public Text title;
    [Space]
    public GameObject sourceCompletedLevelItem;
    public GameObject sourceUncompletedLevelItem;
    public GameObject sourceLockedLevelItem;
    [Space]
    public GameObject jsonButton;
    public GameObject switchButton;
    public Text switchLabel;
    private EpisodeInfo episodeInfo;
    private List<LevelItem> levelItems;
    private bool switchMode = false;
    private LevelItem selectedItem = null;

    void Start()
    {
        jsonButton.SetActive(false);
        switchButton.SetActive(false);

        // The templates stay hidden; only their clones, placed under the same parent, are shown.
        sourceCompletedLevelItem.SetActive(false);
        sourceUncompletedLevelItem.SetActive(false);
        sourceLockedLevelItem.SetActive(false);

        episodeInfo = Info.episodes[Profile.currentLevelsList.pageIndex];
        levelItems = new List<LevelItem>();
        for (int i = 0; i < episodeInfo.levels.Length; i++)
        {
            LevelProfile level = Profile.currentLevelsList.GetLevel(episodeInfo.levels[i].id);
            AddLevelItem(i, level);
        }

        Localizing.OnLanguageChange += OnLanguageChange;
        // Called once directly so the labels are filled before any language change fires.
        OnLanguageChange();
    }

    protected virtual void OnDestroy()
    {
        Localizing.OnLanguageChange -= OnLanguageChange;
    }

    protected virtual void OnLanguageChange()
    {
        episodeLabel.text = string.Format(Strings.Get("LevelsList_Episode"), episodeInfo.id);
        string title = episodeInfo.title;
        this.title.text = title.ToUpper();
    }

    private void AddLevelItem(int index, LevelProfile level)
    {
        // Locked takes priority over the level's state. Uncompleted and skipped levels share one
        // template, and every other state uses the completed one.
        GameObject source = sourceCompletedLevelItem;
        if (Profile.IsLevelLocked(level))
        {
            source = sourceLockedLevelItem;
        }
        else if (level.state == LevelState.Uncompleted || level.state == LevelState.Skipped)
        {
            source = sourceUncompletedLevelItem;
        }
        GameObject levelItemObject = Instantiate(source);
        levelItemObject.name = "LevelItem" + index;
        levelItemObject.transform.SetParent(source.transform.parent, false);
        levelItemObject.SetActive(true);
        LevelItem item = levelItemObject.GetComponent<LevelItem>();
        item.index = index;
        item.level = level;
        item.OnSelect += OnLevelSelect;
        levelItems.Add(item);
    }

    private void OnLevelSelect(LevelItem levelItem)
    {
        if (switchMode)
        {
            if (selectedItem == null)
            {
                selectedItem = levelItem;
                selectedItem.frame.color = Color.red;
            }
            else if (selectedItem == levelItem)
            {
                selectedItem.frame.color = Color.white;
                selectedItem = null;
            }
            else
            {
                // Both items are removed, then put back in ascending index order so the first
                // insertion does not shift the second. For example, with selected at 1 and clicked
                // at 4 in [a,b,c,d,e,f]: removal leaves [a,c,d,f], then e goes in at 1 and b at 4,
                // giving [a,e,c,d,b,f].
                int firstIndex = levelItems.IndexOf(selectedItem);
                int secondIndex = levelItems.IndexOf(levelItem);
                levelItems.Remove(selectedItem);
                levelItems.Remove(levelItem);
                if(firstIndex < secondIndex)
                {
                    levelItems.Insert(firstIndex, levelItem);
                    levelItems.Insert(secondIndex, selectedItem);
                }
                else
                {
                    levelItems.Insert(secondIndex, selectedItem);
                    levelItems.Insert(firstIndex, levelItem);
                }
                // Moving every item to the end, in list order, makes the transforms' sibling order
                // match levelItems.
                for (int i = 0; i < levelItems.Count; i++)
                {
                    levelItems[i].transform.SetAsLastSibling();
                }
                selectedItem.frame.color = Color.white;
                selectedItem = null;
            }
        }
        else
        {
            // Outside switch mode, an unlocked level becomes Profile.currentLevel before the scene
            // loads; a locked one opens SkipWindow aimed at that level instead.
            if (!Profile.IsLevelLocked(levelItem.level))
            {
                Profile.currentLevel = levelItem.level;
                ScenesManager.LoadScene("Level", levelItem.level.info.backgroundColor);
            }
            else
            {
                SkipWindow skipWindow = (SkipWindow)WindowsManager.ShowWindow("SkipWindow", false);
                skipWindow.skipToLevel = levelItem.level;
            }
        }
    }

    public void OnSwitchButtonClick()
    {
        switchMode = !switchMode;
        switchLabel.text = switchMode ? "Switch ON" : "Switch OFF";
        // Turning switch mode off drops a pending selection so that its red frame does not stay.
        if (!switchMode && selectedItem != null)
        {
            selectedItem.frame.color = Color.white;
            selectedItem = null;
        }
    }

    public void OnJsonButtonClick()
    {
        string json = GetJSON();
        Debug.Log(json);
    }

    /// <summary>
    /// Builds a "lvs" key with an array of id and path objects in the current item order, with no
    /// enclosing braces. Every entry but the last is followed by a comma. An empty list yields just
    /// the key, "[" and "]".
    /// </summary>
    private string GetJSON()
    {
        string json = "\"lvs\":[\n";
        for (int i = 0; i < levelItems.Count; i++)
        {
            LevelIdInfo infoLevel = Info.GetLevel(levelItems[i].level.id);
            json += "{\"id\":\"" + levelItems[i].level.id + "\",\"p\":\"" + infoLevel.path + "\"}";
            if (i == levelItems.Count - 1)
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
}
