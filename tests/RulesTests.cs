/*
 * Unit tests in the test process for Info's level lookups, localized strings, reading a level's
 * shapes file, and the colour, word-form and Hindi text helpers. Tests that touch game data call
 * InGame.Start first; the last two test only the helpers and skip it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("in game")]
public class RulesTests
{
    [Fact]
    public void InfoFindsLevelsAndWrapsAfterTheLast()
    {
        // Six levels make two episodes of three. Index helpers count from zero: level "5" has
        // general index 4, episode "2" has index 1, and level "6" has index 2 within its episode.
        // GetNextLevel wraps from "6" to "1" and gives null for an unknown id.
        InGame.Start();
        Assert.Equal(6, Info.levelsCount);
        Assert.Equal("4", Info.GetNextLevel("3").id);
        Assert.Equal("1", Info.GetNextLevel("6").id);
        Assert.Null(Info.GetNextLevel("nope"));
        Assert.Equal("2", Info.GetEpisodeByLevel("5").id);
        Assert.Equal(1, Info.GetEpisodeIndex("2"));
        Assert.Equal(2, Info.GetLevelIndexInEpisode("6"));
        Assert.Equal(4, Info.GetGeneralLevelIndex("5"));
        Assert.Equal("5", Info.GetLevelByGeneralIndex(4).id);
        Assert.Equal("Levels/Episode2/level5", Info.GetLevelPath("5"));
    }

    [Fact]
    public void LocalizedStringFallsBackToEnglishThenToEmpty()
    {
        InGame.Start();
        var str = new LocalizedString(SimpleJSON.JSON.Parse("{\"key\":\"K\",\"en\":\"Hello\",\"ru\":\"Привет\u00a0мир\"}"));
        Assert.Equal("K", str.key);
        Assert.Equal("Hello", (string)str);
        Localizing.currentLanguage = "ru";
        Assert.Equal("Привет мир", (string)str);
        // "hi" has no entry in this string, so English is used; a default LocalizedString and an
        // unknown key both give an empty string.
        Localizing.currentLanguage = "hi";
        Assert.Equal("Hello", (string)str);
        Assert.Equal(string.Empty, (string)new LocalizedString());
        Assert.Equal(string.Empty, (string)Strings.Get("NoSuchKey"));
    }

    [Fact]
    public void LevelInfoReadsItsShapesFile()
    {
        InGame.Start();
        // Level three has three areas: the first has no fill of its own and is linked to area "2",
        // and the second has 4 fill points and 5 outline points. Points share the colour objects
        // of the colours list rather than copies.
        LevelProfile level = Profile.preset.LoadLevelInfo("3");
        LevelInfo info = level.info;
        Assert.Equal(3, info.areas.Length);
        Assert.False(info.areas[0].hasFill);
        Assert.Null(info.areas[0].fillCoords);
        Assert.Equal(new[] { "2" }, info.areas[0].linkedIds);
        Assert.Equal(4, info.areas[1].fillCoords.Length);
        Assert.Equal(5, info.areas[1].outlineCoords.Length);
        Assert.Equal(new Vector3(1, 2, 0), info.areas[1].fillCoords[0]);
        Assert.Same(info.colors[0], info.points[0].color);

        // An empty line among the shapes, and coordinates that run to the end of the file.
        Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Resources", "Tests"));
        // The file has a blank line between two shapes, and the Line shape's coordinates continue
        // on the next line up to the end of the file. The parser must skip the blank line and keep
        // reading across the break, which makes the third outline point come from the continuation
        // line.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Tests", "shapes.txt"), "Polygon 0 0 352775 0 0 352775 0 0\n\nLine 0 0 352775 0\n0 352775 0 0\n");
        var plain = new LevelInfo("Tests", SimpleJSON.JSON.Parse("{\"b\":\"ffffff\",\"s\":\"shapes\",\"cls\":[{\"id\":\"1\",\"h\":\"ff0000\"}],\"ars\":[{\"id\":\"1\",\"c\":\"1\"}],\"pts\":[]}"));
        Assert.Equal(3, plain.areas[0].fillCoords.Length);
        Assert.Equal(new Vector3(0, 1, 0), plain.areas[0].outlineCoords[2]);
    }

    [Fact]
    public void HexColoursAndWordForms()
    {
        // Each hex pair is a byte divided by 255, so "80" gives 128/255.
        Assert.Equal(new Color(1, 0x80 / 255f, 0), "ff8000".HexToColor());
        string[] forms = { "one", "two", "five" };
        string Form(int n) => MyUtils.GetNumericEnding(n, forms[0], forms[1], forms[2]);
        Assert.Equal("one", Form(1));
        Assert.Equal("one", Form(21));
        Assert.Equal("two", Form(3));
        Assert.Equal("two", Form(24));
        Assert.Equal("five", Form(0));
        // 11 takes the third form even though it ends in 1, since 11 to 14 are treated apart,
        // while 21 and 24 follow their last digit.
        Assert.Equal("five", Form(11));
        Assert.Equal("five", Form(25));
    }

    [Fact]
    public void HindiCorrectorReplacesConjunctsAndMovesTheIVowelSign()
    {
        // A conjunct is replaced by a single private-use character. The i vowel sign, typed after
        // its consonant, is moved in front of it. In the last case the moved sign comes out as a
        // private-use character, and the text after the space is left as it is.
        Assert.Equal("\uF3D1", HindiCorrector.Correct("क्र"));
        Assert.Equal("िप", HindiCorrector.Correct("पि"));
        Assert.Equal("\uF311क ाम", HindiCorrector.Correct("कि ाम"));
    }
}
