/*
 * Calls Profile directly inside the test process. The "in game" collection keeps these tests from
 * running alongside others that share its statics. It checks the unlock rules, which level counts
 * as last, and that values survive another Profile.Init; one test also hands the saved progress to
 * a host launch.
 */
using Xunit;

[Collection("in game")]
public class ProfileTests
{
    [Fact]
    public void CompleteAllAndResetAreSavedForTheNextLaunch()
    {
        var run = new GameRun();
        // InGame.Start points PLAYERPREFS_DIR at a new folder of its own, so the variable is set
        // back to the run's folder afterwards and Profile.Init reloads from there; CompleteAll
        // then writes where the host will read.
        System.Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", run.prefsDir);
        InGame.Start();
        System.Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", run.prefsDir);
        Profile.Init();
        Profile.CompleteAll();
        Assert.All(Profile.preset.levels, l => Assert.Equal(LevelState.Completed, l.state));
        // The host reads what Profile wrote: with every level completed it opens the Lobby, and
        // after Reset it opens the Level scene again.
        Assert.Equal("Lobby", GameRun.FirstScene(run.Launch("wait 1")));

        Profile.Reset();
        Assert.All(Profile.preset.levels, l => Assert.Equal(LevelState.Uncompleted, l.state));
        Assert.Equal("Level", GameRun.FirstScene(run.Launch("wait 1")));
    }

    [Fact]
    public void LevelsUnlockOneAfterAnother()
    {
        // On a fresh profile only level one is open, and each later level opens when the one
        // before it is completed. A skipped level is open even when the level before it is not.
        InGame.Start();
        var levels = Profile.preset.levels;
        Assert.False(Profile.IsLevelLocked(levels[0]));
        Assert.True(Profile.IsLevelLocked(levels[1]));
        levels[0].state = LevelState.Completed;
        Assert.False(Profile.IsLevelLocked(levels[1]));
        Assert.True(Profile.IsLevelLocked(levels[2]));
        levels[4].state = LevelState.Skipped;
        Assert.False(Profile.IsLevelLocked(levels[4]));
        Assert.True(Profile.IsEpisodeLocked(1));
        Assert.False(Profile.IsEpisodeCompleted(0));
    }

    [Fact]
    public void LastLevelIsTheFirstUncompletedOrElseTheFirst()
    {
        // lastLevel is the first level neither completed nor skipped: with levels[0] completed and
        // levels[1] skipped it is levels[2]. When all six are completed it wraps back to
        // levels[0].
        InGame.Start();
        var levels = Profile.preset.levels;
        Assert.Same(levels[0], Profile.lastLevel);
        levels[0].state = LevelState.Completed;
        levels[1].state = LevelState.Skipped;
        Assert.Same(levels[2], Profile.lastLevel);
        Profile.CompleteAll();
        Assert.Same(levels[0], Profile.lastLevel);
        Assert.Equal(6, Profile.GetNumberOfCompletedLevels());
    }

    [Fact]
    public void SkipsAndReviewAnswersAreKept()
    {
        // A fresh profile starts with 3 skips; values set before calling Profile.Init again are
        // still there after it.
        InGame.Start();
        Assert.Equal(3, Profile.skipsCount);
        Profile.skipsCount = 5;
        Profile.reviewNeverShowAgain = true;
        Profile.preset.levels[2].state = LevelState.Skipped;
        Profile.Init();
        Assert.Equal(5, Profile.skipsCount);
        Assert.True(Profile.reviewNeverShowAgain);
        Assert.Equal(LevelState.Skipped, Profile.preset.levels[2].state);
    }
}
