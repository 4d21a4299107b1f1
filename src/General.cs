/*
 * Holds shared constants: store links opened from menus, sound effect keys kept as strings, and a
 * plain record pairing a music number and name with a localized title.
 */
using UnityEngine;


#region Settings

public class Settings
{
	public static string googlePlayUrl = "https://play.google.com/store/apps/details?id=com.example.colorama.color.puzzle";

	public static string moreGamesUrl = "https://play.google.com/store/apps/developer?id=ExampleStudio";
}

public class SoundFX
{
	public const string None = "none";

	public const string ButtonTap = "button_tap";
	public const string FillArea = "fill_area";
	public const string Win = "win";
}

public class MusicInfo
{
    public int num;
	public string name;
	public LocalizedString title;
}

#endregion
