/*
 * Checks the Lobby. A run with level one completed opens it at launch rather than a level, so
 * every test here seeds that state. The tests cover the logo animation timing, where the buttons
 * lead, the quit confirmation and the About credits, all read from `show` dumps and printed event
 * lines.
 */
using System.IO;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void LaterLaunchOpensTheLobby()
    {
        string output = GameRun.WithCompleted(1).Launch("wait 1");
        Assert.Equal("Lobby", GameRun.FirstScene(output));
    }

    [Fact]
    public void LogoFillsOneAreaAfterAnotherThenTheSloganFadesIn()
    {
        // Splitting a dump on an area name keeps the lines before or after that area. At 1.35 s an
        // area before Area2 is already filled while none after Area4 is; two seconds later those
        // are filled too and the texts are shown.
        string output = GameRun.WithCompleted(1).Launch("wait 1.35; show; wait 2; show");
        string[] shows = output.Split("App\n");
        Assert.Contains("Fill mesh", shows[1].Split("Area2")[0]);
        Assert.DoesNotContain("Fill mesh", shows[1].Split("Area4")[1]);
        Assert.Contains("Fill mesh", shows[2].Split("Area4")[1]);
        Assert.Equal("Slogan \"Fill the world with colour\" #ffffff", GameRun.Line(shows[2], "Slogan"));
        Assert.Equal("Company \"Lantern Hill Team\" #ffffff", GameRun.Line(shows[2], "Company"));
    }

    [Fact]
    public void LobbyButtonsLeadOn()
    {
        var run = GameRun.WithCompleted(1);
        Assert.Contains("scene: EpisodesList", run.Launch("wait 1; click PlayButton; wait 1"));
        Assert.Contains("scene: About", run.Launch("wait 1; click AboutButton; wait 1"));
        Assert.Contains("url: https://play.google.com/store/apps/developer?id=ExampleStudio", run.Launch("wait 1; click OurGamesButton"));
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        var run = GameRun.WithCompleted(1);
        string output = run.Launch("wait 1; key Escape; wait 0.5; show; click NoButton; wait 0.5; show");
        string[] shows = output.Split("App\n");
        Assert.Contains("window: ConfirmDialog", output);
        Assert.Equal("Message \"Quit the game?\" #ffffff", GameRun.Line(shows[1], "Message"));
        Assert.DoesNotContain("ConfirmDialog", shows[2]);
        // After YesButton the process ends, and the trailing show prints nothing, so "quit" is the
        // last line.
        output = run.Launch("wait 1; key Escape; wait 0.5; click YesButton; wait 1; show");
        Assert.EndsWith("quit\n", output);
    }

    [Fact]
    public void AboutListsEveryCreditInTheCurrentLanguage()
    {
        var run = GameRun.WithCompleted(1, ",\"Language\":\"ru\"");
        string output = run.Launch("wait 1; click AboutButton; wait 1; show; click BackButton; wait 1");
        // Item6 exists and Item7 does not, so the list has seven credits; the Lobby scene line
        // after the About one shows that BackButton returns.
        Assert.Equal("Item0 \"Геймдизайн\" #ffffff", GameRun.Line(output, "Item0"));
        Assert.NotNull(GameRun.Line(output, "Item6"));
        Assert.Null(GameRun.Line(output, "Item7"));
        Assert.Contains("scene: Lobby", output.Split("scene: About")[1]);
    }
}
