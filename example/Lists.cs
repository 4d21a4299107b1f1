/*
 * The EpisodesList and LevelsList scenes, and the SkipWindow and GotSkipsDialog prefabs.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class Lists
{
    public static void RegisterWindows()
    {
    }

    public static void EpisodesList()
    {
    }

    public static void LevelsList()
    {
    }
}
