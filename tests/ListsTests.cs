/*
 * Checks the episode and level lists by opening them in host launches and reading `show` dumps.
 * Run seeds level states together with a Profile.Info skip count, because skips are what open
 * locked levels. Item cuts one object's block out of a dump: its own line plus each following line
 * indented deeper, matched through the backreference to its indent. Progress reads the saved file
 * back for checks on states and skip counts.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class ListsTests
{
    /// <summary>A run whose levels have these states in order ('1' completed, '2' skipped), with that many skips.</summary>
    static GameRun Run(string states, int skips, string more = "") =>
        GameRun.WithStates(states, ",\"Profile.Info\":\"{\\\"sc\\\":" + skips + "}\"" + more);

    /// <summary>What `show` printed for the named object and everything below it.</summary>
    static string Item(string show, string name) => Regex.Match(show, @"^( *)" + name + @"( .*)?\n(\1 .*\n)*", RegexOptions.Multiline).Value;

    /// <summary>
    /// The profile is stored as an escaped JSON string, so replacing \" with ' lets expectations
    /// such as {'id':'2','s':2} be written inline.
    /// </summary>
    static string Progress(GameRun run) => File.ReadAllText(run.PrefsFile).Replace("\\\"", "'");

    [Fact]
    public void EpisodesShowDoneAndCurrentAndOpenTheirLevels()
    {
        // Three completed levels finish episode one and make episode two current. EpisodeItem1
        // opens that episode's level list, and the two BackButton clicks go back through
        // EpisodesList to the Lobby, which the final EndsWith checks.
        string output = Run("111", 3).Launch("wait 1; click PlayButton; wait 24; show; click EpisodeItem1; wait 1; show; click BackButton; wait 1; click BackButton; wait 1");
        string[] shows = output.Split("App\n");
        Assert.Equal("Title \"Episodes\" #ffffff", GameRun.Line(shows[1], "Title", "Panel"));
        string done = Item(shows[1], "EpisodeItem0"), current = Item(shows[1], "EpisodeItem1");
        Assert.Contains("Title \"BEGINNINGS\"", done);
        Assert.Contains("Back image #eef3f7", done);
        // A finished episode shows its areas as Fills, while the current one shows Outlines with a
        // blinker; the patterns also check the order of the child lines.
        Assert.Matches(@"Fills\n *Area2\n *Area3\n", done);
        Assert.Contains("EpisodeLabel \"Episode 2\"", current);
        Assert.Matches(@"Outlines\n *Area1\n *Area2\n *Blinker\n *BlinkImage", current);
        Assert.Equal("EpisodeLabel \"Episode 2\" #ffffff", GameRun.Line(shows[2], "EpisodeLabel"));
        Assert.Contains("scene: LevelsList", shows[1]);
        Assert.EndsWith("scene: EpisodesList\nscene: Lobby\n", output);
    }

    [Fact]
    public void LevelsShowTheirStateInTheCurrentLanguageAndOpen()
    {
        // The saved Russian language sets every label. With level one done, LevelItem0 shows fills
        // and LevelItem1 shows outlines. LevelItem2 is locked: clicking it opens SkipWindow,
        // Background closes it, and LevelItem1 then loads the Level scene.
        string output = Run("1", 3, ",\"Language\":\"ru\"").Launch("wait 1; click PlayButton; wait 1; click EpisodeItem0; wait 1; show; click LevelItem2; wait 0.5; click Background; wait 0.5; click LevelItem1; wait 1");
        string show = output.Split("App\n")[1];
        Assert.Equal("EpisodeLabel \"Эпизод 1\" #ffffff", GameRun.Line(show, "EpisodeLabel"));
        Assert.Equal("Title \"НАЧАЛО\" #ffffff", GameRun.Line(show, "Title", "Panel"));
        Assert.DoesNotContain("JsonButton", show);
        Assert.DoesNotContain("SwitchButton", show);
        Assert.Matches(@"Back image #f4f1ea\n *Fills\n *Area1\n", Item(show, "LevelItem0"));
        Assert.Contains("Outlines", Item(show, "LevelItem1"));
        Assert.Contains("Icon image", Item(show, "LevelItem2"));
        Assert.Contains("window: SkipWindow", output);
        Assert.Contains("scene: Level\n", output);
    }

    [Fact]
    public void SkippedLevelsOpenWithoutBlinkingAndOnlyTheLastUncompletedBlinks()
    {
        // With states "102", level two is the last uncompleted level and blinks, while skipped
        // level three shows outlines without blinking. In the episode list, episode one holds the
        // blinker and episode two does not.
        string output = Run("102", 3).Launch("wait 1; click PlayButton; wait 24; show; click EpisodeItem0; wait 24; show");
        string[] shows = output.Split("App\n");
        Assert.Contains("BlinkImage", Item(shows[1], "EpisodeItem0"));
        Assert.Contains("Outlines", Item(shows[1], "EpisodeItem1"));
        Assert.DoesNotContain("BlinkImage", Item(shows[1], "EpisodeItem1"));
        Assert.Contains("Fills", Item(shows[2], "LevelItem0"));
        Assert.Contains("BlinkImage", Item(shows[2], "LevelItem1"));
        Assert.Contains("Outlines", Item(shows[2], "LevelItem2"));
        Assert.DoesNotContain("BlinkImage", Item(shows[2], "LevelItem2"));
    }

    [Fact]
    public void SkipsMustReachTheTargetAndCostItsDistanceFromTheLastUncompletedLevel()
    {
        var run = Run("102", 3);
        // With level two the uncompleted one, level six (LevelItem2) costs 6 − 2 = 4 skips and
        // level five costs 5 − 2 = 3. Only 3 skips are held, so level six gets no SkipButton and a
        // different background, while level five can be bought. Skipping marks levels two to four
        // as skipped, leaves level five at 0 and opens it, and the count drops from 3 to 0.
        string output = run.Launch("wait 1; click PlayButton; wait 1; click EpisodeItem1; wait 1; show; click LevelItem2; wait 0.5; show; click Background; wait 0.5; click LevelItem1; wait 0.5; show; click SkipButton; wait 1");
        string[] shows = output.Split("App\n");
        Assert.Contains("Background image #f2cf91", Item(shows[1], "LevelItem1"));
        Assert.Contains("Background image #526271", Item(shows[1], "LevelItem2"));
        Assert.Equal("Message \"Skip to this level for 4 skips? You have 3 skips.\" #ffffff", GameRun.Line(shows[2], "Message"));
        Assert.DoesNotContain("SkipButton", shows[2]);
        Assert.Equal("Message \"Skip to this level for 3 skips? You have 3 skips.\" #ffffff", GameRun.Line(shows[3], "Message"));
        Assert.Contains("scene: Level\n", shows[3]);
        Assert.Contains("{'id':'2','s':2},{'id':'3','s':2},{'id':'4','s':2},{'id':'5','s':0}", Progress(run));
        Assert.Contains("'sc':0,", Progress(run));
    }

    [Fact]
    public void AVideoBringsSkipsSaysHowManyInTheRightWordFormAndRetintsLockedItems()
    {
        // Level one is done and no skips are held; ADS_REWARD_AMOUNT makes the video grant 21.
        // Episode two starts at level four, which costs 4 − 2 = 2 skips. The Russian forms follow
        // the count: 0 takes the third form, 2 the second and 21 the first.
        var run = Run("1", 0, ",\"Language\":\"ru\"");
        run.environment["ADS_REWARD_AMOUNT"] = "21";
        string output = run.Launch("wait 1; click PlayButton; wait 1; show; click EpisodeItem1; wait 0.5; show; click VideoButton; wait 0.5; show; click Background; wait 0.5; show; click SkipButton; wait 1; show");
        string[] shows = output.Split("App\n");
        Assert.Contains("Background image #526271", Item(shows[1], "EpisodeItem1"));
        Assert.Equal("Message \"Перейти к этому уровню за 2 пропуска? У вас 0 пропусков.\" #ffffff", GameRun.Line(shows[2], "Message"));
        Assert.DoesNotContain("SkipButton", shows[2]);
        Assert.Contains("window: GotSkipsDialog", shows[2]);
        Assert.Equal("Message \"Вы получили 21 пропуск!\" #ffffff", GameRun.Line(shows[3], "Message", "GotSkipsDialog"));
        Assert.Equal("Message \"Перейти к этому уровню за 2 пропуска? У вас 21 пропуск.\" #ffffff", GameRun.Line(shows[3], "Message", "SkipWindow"));
        Assert.Contains("Background image #f2cf91", Item(shows[3], "EpisodeItem1"));
        // Once the dialog's block is removed, shows[4] must start like shows[3], so the Background
        // click closes only the dialog and leaves the skip window and the list untouched.
        Assert.StartsWith(shows[3].Replace(Item(shows[3], "GotSkipsDialog"), ""), shows[4]);
        Assert.Equal("EpisodeLabel \"Эпизод 2\" #ffffff", GameRun.Line(shows[5], "EpisodeLabel"));
        Assert.Contains("{'id':'2','s':2},{'id':'3','s':2},{'id':'4','s':0}", Progress(run));
        // Skipping to level four marks levels two and three as skipped and spends 2 of the 21
        // skips, leaving 19.
        Assert.Contains("'sc':19,", Progress(run));
    }
}
