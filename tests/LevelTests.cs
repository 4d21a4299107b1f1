/*
 * Plays the levels end to end through GameRun: each test seeds a progress folder, feeds a command
 * script to a fresh host process and splits the printed text on "App\n". Each `show` dump starts
 * with the root line App, so shows[0] holds the events before the first `show` and shows[n] holds
 * the nth dump plus the events printed after it. Assertions pick single lines with GameRun.Line or
 * count markers such as "sound: win" in the raw output. Drag targets are world positions from each
 * level's layout, so they must change if a level's shapes or dots move.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Solves level one. The first wait lets the level open before the drag, dropping Point1 at (0,
    /// 1) fills its area, and the five-second wait lets the win sequence finish so that a following
    /// TouchMask click moves on.
    /// </summary>
    const string FillLevel1 = "wait 2; drag Point1 0 1; wait 5";

    [Fact]
    public void FirstLaunchOpensLevelOneWithItsColourAndHand()
    {
        // Two dumps taken 1.5 s apart catch the tutorial hand at two points of its path, which
        // shows that it moves and not just that it exists; shows[0] holds only the scene line
        // printed before the first dump.
        string[] shows = new GameRun().Launch("wait 2; show; wait 1.5; show").Split("App\n");
        Assert.Equal("Level", GameRun.FirstScene(shows[0]));
        Assert.Equal("Camera camera #f4f1ea", GameRun.Line(shows[1], "Camera"));
        Assert.Equal("Hand at (-1.99, 0.98, 0)", GameRun.Line(shows[1], "Hand"));
        // The expected text copies the host's formatting exactly, including the "-0" it prints.
        Assert.Equal("Hand at (-0, -2.99, 0)", GameRun.Line(shows[2], "Hand"));
        Assert.Equal("Message \"Drag the dot into the shape of its colour\" #ffffff", GameRun.Line(shows[1], "Message"));
    }

    [Fact]
    public void DraggingADotOntoItsOutlineFillsTheAreaAndRemovesTheDot()
    {
        string output = new GameRun().Launch("wait 2; drag Point1 0 1; wait 0.2; show");
        Assert.Contains("sound: fill_area", output);
        Assert.Equal("Area1 filled", GameRun.Line(output, "Area1"));
        // Only shows[1] is searched so that earlier event lines cannot match; Line returns null
        // when no line starts with the name, so null here means the dot has left the scene tree.
        Assert.Null(GameRun.Line(output.Split("App\n")[1], "Point1"));
    }

    [Fact]
    public void ADotOfAnotherColourFillsNothing()
    {
        // With no level completed, the launch opens level one, which FillLevel1 solves; the
        // TouchMask click opens level two, where Point1 is dropped on an area of another colour.
        string output = GameRun.WithCompleted(0).Launch(FillLevel1 + "; click TouchMask; wait 2; drag Point1 2.3 1.2; wait 0.5; show");
        // Split gives one more piece than there are matches, so subtracting 1 counts the fill
        // sounds; a count of exactly one means only level one's fill played.
        Assert.Equal(1, output.Split("fill_area").Length - 1);
        Assert.Equal("Area2 unfilled", GameRun.Line(output, "Area2"));
        // The dot stays where it was dropped instead of filling the area or vanishing.
        Assert.Equal("Point1 at (2.3, 1.2, 0)", GameRun.Line(output, "Point1"));
    }

    [Fact]
    public void WinningSavesTheLevelAndATapOpensTheNext()
    {
        var run = new GameRun();
        // shows[0] holds the win events, shows[1] is taken right after the win, and shows[2] is
        // taken after the tap, in the next level.
        string output = run.Launch(FillLevel1 + "; show; click TouchMask; wait 2; show");
        string[] shows = output.Split("App\n");
        Assert.Contains("sound: win", shows[0]);
        Assert.Equal("Buttons alpha 0", GameRun.Line(shows[1], "Buttons"));
        // The prefix "0." accepts any fractional alpha, because the content is still fading in
        // when the dump is taken.
        Assert.StartsWith("Content alpha 0.", GameRun.Line(shows[1], "Content"));
        // The scene line falls after the dump in shows[1] because the TouchMask click that loads
        // the next level comes after that show.
        Assert.Contains("scene: Level", shows[1]);
        Assert.Equal("Title \"Two colours\" #3e5470", GameRun.Line(shows[2], "Title"));
        // A second launch on the same folder opens the Lobby, so the win was saved before the
        // first process ended.
        Assert.Equal("Lobby", GameRun.FirstScene(run.Launch("wait 1")));
    }

    [Fact]
    public void TheFifthCompletedLevelAsksForAReviewFirst()
    {
        // Level one is uncompleted and levels two to five are completed, so winning level one
        // makes the fifth completed level.
        var run = GameRun.WithStates("01111");
        string output = run.Launch(FillLevel1 + "; show; click RateButton; wait 2; show");
        string[] shows = output.Split("App\n");
        Assert.Contains("window: ReviewWindow", output);
        Assert.NotNull(GameRun.Line(shows[1], "RateButton"));
        Assert.Null(GameRun.Line(shows[1], "NoButton"));
        // While the review window is open, the win content is held at alpha 0; after RateButton it
        // starts fading in, as shows[2] checks.
        Assert.StartsWith("Content alpha 0 at", GameRun.Line(shows[1], "Content"));
        Assert.Contains("url: https://play.google.com/store/apps/details?id=com.example.colorama.color.puzzle", output);
        Assert.StartsWith("Content alpha 0.", GameRun.Line(shows[2], "Content"));
        // prefs.json holds the profile as a JSON string nested inside JSON, so its keys are
        // matched with escaped quotes.
        Assert.Contains("\\\"rv\\\":1", File.ReadAllText(run.PrefsFile));
    }

    [Fact]
    public void LaterClosesTheReviewAndItIsNotAskedAgainForTheSameCount()
    {
        // The first run already carries rv 0 and rl 5, so reaching five completed levels again
        // opens no window. The second run has no such record: the window opens, and LaterButton
        // closes it without printing a url and saves rv 0 with rl 5.
        var run = GameRun.WithStates("01111", ",\"Profile.Info\":\"{\\\"sc\\\":3,\\\"rv\\\":0,\\\"rl\\\":5}\"");
        Assert.DoesNotContain("ReviewWindow", run.Launch(FillLevel1));
        run = GameRun.WithStates("01111");
        string output = run.Launch(FillLevel1 + "; click LaterButton; wait 1; show");
        Assert.DoesNotContain("url:", output);
        Assert.Null(GameRun.Line(output.Split("App\n")[1], "ReviewWindow"));
        Assert.Contains("\\\"rv\\\":0,\\\"rl\\\":5", File.ReadAllText(run.PrefsFile));
    }

    [Fact]
    public void PauseWindowContinuesOrLeaves()
    {
        var run = GameRun.WithCompleted(0);
        // Pause, continue, pause again, then go home. shows[1] has the window open and shows[2]
        // has it closed. The Lobby scene line lands in shows[2] because no dump follows the
        // HomeButton click. The second launch on the same folder takes the LevelsButton path
        // instead.
        string output = run.Launch("wait 2; click PauseButton; wait 0.5; show; click ContinueButton; wait 0.5; show; click PauseButton; wait 0.5; click HomeButton; wait 1");
        string[] shows = output.Split("App\n");
        Assert.Contains("window: PauseWindow", shows[0]);
        Assert.NotNull(GameRun.Line(shows[1], "PauseWindow"));
        Assert.Null(GameRun.Line(shows[2], "PauseWindow"));
        Assert.Contains("scene: Lobby", shows[2]);
        Assert.Contains("scene: LevelsList", run.Launch("wait 2; click PauseButton; wait 0.5; click LevelsButton; wait 1"));
    }

    [Fact]
    public void ReplayRestartsTheLevelAndEscapeOnAWonLevelGoesOn()
    {
        // Point1 is dropped low, away from its area, and ReplayButton reloads the level, so two
        // scene lines are printed and Point1 is back at its start.
        string output = new GameRun().Launch("wait 2; drag Point1 0 -6; click ReplayButton; wait 2; show");
        Assert.Equal(2, output.Split("scene: Level").Length - 1);
        Assert.Equal("Point1 at (0, -3, 0)", GameRun.Line(output, "Point1"));
        // Escape after a win acts like the tap and opens level two, whose title is checked.
        output = new GameRun().Launch(FillLevel1 + "; key Escape; wait 2; show");
        Assert.Equal("Title \"Two colours\" #3e5470", GameRun.Line(output, "Title"));
    }

    [Fact]
    public void HandAndMessageHideWhileADotIsHeldAndComeBackAtTheTopWhenItIsLow()
    {
        // The first dump is taken right after the drop, while the hint is hidden. After one second
        // the container is back and placed at the top (y 6), because the dot was left low on the
        // screen.
        string[] shows = new GameRun().Launch("wait 2; drag Point1 0 -6; show; wait 1; show").Split("App\n");
        Assert.Null(GameRun.Line(shows[1], "TutorialMessageWindow"));
        Assert.Null(GameRun.Line(shows[1], "Hand"));
        Assert.Equal("Container alpha 1 at (0, 6, 0)", GameRun.Line(shows[2], "Container"));
        Assert.NotNull(GameRun.Line(shows[2], "Hand"));
    }

    [Fact]
    public void SecondLevelShowsItsStartMessage()
    {
        // Completing level one and tapping on leads to level two, whose tutorial text and start
        // chapter are checked in the dump.
        string output = GameRun.WithCompleted(0).Launch(FillLevel1 + "; click TouchMask; wait 2; show");
        Assert.Equal("Message \"A dot fills only the shape of its own colour\" #ffffff", GameRun.Line(output.Split("App\n")[1], "Message"));
        Assert.NotNull(GameRun.Line(output, "StartMessageChapter"));
    }

    /// <summary>Opens a level from the lists, with every level before it completed.</summary>
    static string Open(int level) =>
        "wait 1; click PlayButton; wait 1; click EpisodeItem" + (level - 1) / 3 + "; wait 1; click LevelItem" + (level - 1) % 3 + "; wait 2";

    [Fact]
    public void LinkedAreasFillTogetherDotsInsideAFilledAreaBurstAndTheLastAreaWinsOnce()
    {
        // Levels come in episodes of three, so Open(3) clicks EpisodeItem0 and then LevelItem2.
        // Escape on a level that is not won opens the pause window instead of moving on, and
        // Continue closes it. Area2's colour is read from its own Fill child, because several
        // areas have a child with that name.
        string output = GameRun.WithCompleted(2).Launch(Open(3) + "; key Escape; wait 0.5; click ContinueButton; wait 0.5; drag Point1 -2.5 2; wait 0.1; show; drag Point2 1.5 -3; wait 0.1; show; wait 2; show");
        string[] shows = output.Split("App\n");
        Assert.Contains("window: PauseWindow", shows[0]);
        Assert.Equal("Area2 filled", GameRun.Line(shows[1], "Area2"));
        Assert.Equal("Fill mesh #e5533d", GameRun.Line(shows[1], "Fill", "Area2"));
        Assert.Equal("Area3 unfilled", GameRun.Line(shows[1], "Area3"));
        // No win sound may play before the last area is filled.
        Assert.DoesNotContain("sound: win", shows[0] + shows[1]);
        Assert.NotNull(GameRun.Line(shows[2], "Point3"));
        Assert.Null(GameRun.Line(shows[3], "Point3"));
        // Counting over the whole output makes sure the win fires once, not once for each area
        // filled.
        Assert.Single(Regex.Matches(output, "sound: win"));
    }

    [Fact]
    public void DotsTouchingEachOtherInsideAFilledAreaBothBurst()
    {
        // Point1 is dropped inside Area3; once Point2 fills that area, both Point1 and Point3 are
        // gone.
        string output = GameRun.WithCompleted(2).Launch(Open(3) + "; drag Point1 0.4 -1.2; wait 1; drag Point2 1.5 -3; wait 3; show");
        Assert.Equal("Area3 filled", GameRun.Line(output, "Area3"));
        Assert.Null(GameRun.Line(output, "Point1"));
        Assert.Null(GameRun.Line(output, "Point3"));
    }

    [Fact]
    public void DoubleTapSpreadsTheGroupAndEndsItsHint()
    {
        // shows[1] is taken before the taps, while the hint and the DoubleTap marker are up and
        // Point2 is not yet in the tree. shows[2] follows the double tap, and shows[3] follows
        // dragging Point2.
        string output = GameRun.WithCompleted(3).Launch(Open(4) + "; show; tap Point1; tap Point1; wait 2; show; drag Point2 0 -6; wait 2; show");
        string[] shows = output.Split("App\n");
        Assert.Equal("Message \"Double tap the dot\" #ffffff", GameRun.Line(shows[1], "Message"));
        Assert.NotNull(GameRun.Line(shows[1], "DoubleTap"));
        Assert.Null(GameRun.Line(shows[1], "Point2"));
        Assert.Null(GameRun.Line(shows[2], "DoubleTap"));
        Assert.Null(GameRun.Line(shows[2], "TutorialMessageWindow"));
        // Only the text after " at " is compared, so the check is on positions, since the names
        // differ.
        Assert.NotEqual(GameRun.Line(shows[2], "Point2").Split(" at ")[1], GameRun.Line(shows[2], "Point3").Split(" at ")[1]);
        Assert.Null(GameRun.Line(shows[3], "TutorialMessageWindow"));
    }

    [Fact]
    public void ByOrderDotsAppearOneAfterAnother()
    {
        // In level five the dots come one at a time: only Point1 exists at first, and placing it
        // brings out Point2 at (0, -4) while Point3 still waits.
        string output = GameRun.WithCompleted(4).Launch(Open(5) + "; show; drag Point1 -2.9 1.6; wait 1; show");
        string[] shows = output.Split("App\n");
        Assert.NotNull(GameRun.Line(shows[1], "Point1"));
        Assert.Null(GameRun.Line(shows[1], "Point2"));
        Assert.Equal("Point2 at (0, -4, 0)", GameRun.Line(shows[2], "Point2"));
        Assert.Null(GameRun.Line(shows[2], "Point3"));
    }

    [Fact]
    public void ANestedDotComesOutOfItsParentAndAfterTheLastLevelTheFirstFollows()
    {
        // Indentation shows nesting: Point2 is printed six spaces deep, under Point1, until Point1
        // is placed, and four spaces deep afterwards. Level six is the last, so the tap after the
        // win opens level one; its title is looked up under Level to skip other Title lines.
        string output = GameRun.WithCompleted(5).Launch(Open(6) + "; show; drag Point1 -2.3 1.6; wait 1; show; drag Point2 2.3 1.6; wait 5; click TouchMask; wait 2; show");
        string[] shows = output.Split("App\n");
        Assert.Matches(@"\n      Point2 at \(0, -3.4, -0.15\)", shows[1]);
        Assert.Matches(@"\n    Point2 at ", shows[2]);
        Assert.Contains("sound: win", shows[2]);
        Assert.Equal("Title \"First dot\" #bbb6ac", GameRun.Line(shows[3], "Title", "Level"));
    }
}
