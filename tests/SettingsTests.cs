/*
 * Checks language choice, ad behaviour and the ad consent question through host launches. GameRun
 * points http_proxy at local port 9 by default, so the country lookup gets no answer;
 * LookupAnswering replaces that with a local server that answers with a chosen country code, which
 * drives the consent path. Ad calls are printed as "ads:" lines, and the tests check where they
 * fall among the scene and window lines.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class SettingsTests
{
    /// <summary>Answers every request on a local port with the country lookup's JSON; the host reaches it as its HTTP proxy.</summary>
    static string LookupAnswering(string countryCode)
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint. The
        // thread serves one connection at a time without end, and because it is a background
        // thread it does not keep the process alive.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                using TcpClient client = listener.AcceptTcpClient();
                NetworkStream stream = client.GetStream();
                // The request is read once and never parsed; every connection gets the same reply.
                stream.Read(new byte[4096], 0, 4096);
                string body = "{\"countryCode\":\"" + countryCode + "\"}";
                // Content-Length uses the string length, which equals the byte count because the
                // body is ASCII; Connection: close and disposing the client end each exchange.
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
            }
        }) { IsBackground = true }.Start();
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    [Fact]
    public void AChosenLanguageChangesEveryTextAtOnceAndIsKept()
    {
        var run = new GameRun();
        // Button1 picks Russian. shows[2] shows the window closed and the level title, the
        // tutorial text and the settings label all changed without a reload, and the last launch
        // on the same folder shows that the choice was saved.
        string output = run.Launch("wait 2; click PauseButton; wait 0.5; click SettingsButton; wait 0.5; click LanguageButton; wait 0.5; show; click Button1; wait 1; show");
        string[] shows = output.Split("App\n");
        Assert.Equal("Label \"English\" #ffffff", GameRun.Line(shows[1], "Label", "Button0"));
        Assert.Equal("Label \"Русский\" #ffffff", GameRun.Line(shows[1], "Label", "Button1"));
        Assert.NotNull(GameRun.Line(shows[1], "Button2"));
        Assert.Null(GameRun.Line(shows[2], "LanguagesWindow"));
        Assert.Equal("Title \"Первая точка\" #bbb6ac", GameRun.Line(shows[2], "Title", "Level"));
        Assert.Equal("Message \"Перетащите точку в фигуру её цвета\" #ffffff", GameRun.Line(shows[2], "Message"));
        Assert.Equal("Label \"Настройки\" #ffffff", GameRun.Line(shows[2], "Label", "SettingsButton"));
        Assert.Equal("Title \"Первая точка\" #bbb6ac", GameRun.Line(run.Launch("wait 2; show"), "Title", "Level"));
    }

    [Fact]
    public void FirstLaunchTakesTheMachinesLanguageWhereTheGameHasIt()
    {
        var run = new GameRun();
        // LANG stands in for the machine language: Russian is one of the game's languages and is
        // used, while German is not, so English is used.
        run.environment["LANG"] = "ru_RU.UTF-8";
        Assert.Equal("Title \"Первая точка\" #bbb6ac", GameRun.Line(run.Launch("wait 2; show"), "Title", "Level"));
        run = new GameRun();
        run.environment["LANG"] = "de_DE.UTF-8";
        Assert.Equal("Title \"First dot\" #bbb6ac", GameRun.Line(run.Launch("wait 2; show"), "Title", "Level"));
    }

    [Fact]
    public void BannerShowsOutsideLevelsOnly()
    {
        // Nothing before the pause window mentions the banner, so none shows in the level. The
        // banner is shown before the Lobby loads and hidden just before the Level scene loads from
        // the list.
        string output = new GameRun().Launch("wait 2; click PauseButton; wait 0.5; click HomeButton; wait 2; click PlayButton; wait 1; click EpisodeItem0; wait 1; click LevelItem0; wait 1");
        string[] parts = output.Split("window: PauseWindow");
        Assert.DoesNotContain("BANNER_BOTTOM", parts[0]);
        Assert.Contains("ads: show BANNER_BOTTOM", parts[1].Split("scene: Lobby")[0]);
        Assert.Contains("ads: hide BANNER_BOTTOM\nscene: Level", parts[1].Split("scene: LevelsList")[1]);
    }

    [Fact]
    public void InterstitialShowsAtASceneLoadOnceEvery180Seconds()
    {
        // Splitting on scene lines gives one piece per scene: Lobby at launch, About at 100 s,
        // Lobby, About again at about 181 s, then Lobby. The ad is cached in between, shown only
        // at the load after 180 s have passed, and not shown again on the next load.
        string output = GameRun.WithCompleted(1).Launch("wait 100; click AboutButton; wait 1; click BackButton; wait 80; click AboutButton; wait 1; click BackButton; wait 1");
        string[] scenes = output.Split("scene: ");
        Assert.DoesNotContain("INTERSTITIAL", scenes[1] + scenes[2]);
        Assert.Contains("ads: cache INTERSTITIAL", scenes[2] + scenes[3]);
        Assert.Contains("ads: show INTERSTITIAL", scenes[4]);
        Assert.DoesNotContain("INTERSTITIAL", scenes[5]);
    }

    [Fact]
    public void WithoutACountryAnswerAdsStartWithConsent()
    {
        string output = GameRun.WithCompleted(1).Launch("wait 2; show");
        Assert.Contains("ads: initialize BANNER|INTERSTITIAL|REWARDED_VIDEO consent=True", output);
        Assert.DoesNotContain("AppodealWindow", output);
    }

    [Fact]
    public void AnEUCountryIsAskedOnceAndTheAnswerIsKept()
    {
        var run = GameRun.WithCompleted(1);
        run.environment["http_proxy"] = LookupAnswering("DE");
        // A German answer opens the consent window over the Lobby; NoButton starts ads with
        // consent=False and saves 0 at the top level of prefs.json, so the quotes are not escaped.
        // On the next launch the saved answer starts ads before any window opens, and the settings
        // ConsentButton lets YesButton change the answer to 1.
        string output = run.Launch("wait 1; click Background; wait 0.5; show; click NoButton; wait 1; show");
        string[] shows = output.Split("App\n");
        Assert.Contains("scene: Lobby\nwindow: AppodealWindow", shows[0]);
        Assert.Equal("Message \"May we show you personalised ads?\" #ffffff", GameRun.Line(shows[1], "Message"));
        Assert.Contains("ads: initialize BANNER|INTERSTITIAL|REWARDED_VIDEO consent=False", shows[1]);
        Assert.Equal("Message \"You will see non-personalised ads.\" #ffffff", GameRun.Line(shows[2], "Message"));
        Assert.Contains("\"AppodealGDPR\":0", File.ReadAllText(run.PrefsFile));

        output = run.Launch("wait 2; click SettingsButton; wait 0.5; click ConsentButton; wait 0.5; click YesButton; wait 1; show");
        Assert.Contains("ads: initialize BANNER|INTERSTITIAL|REWARDED_VIDEO consent=False", output.Split("window: AppodealWindow")[0]);
        Assert.Equal("Message \"Thank you! You will see personalised ads.\" #ffffff", GameRun.Line(output, "Message"));
        Assert.Contains("\"AppodealGDPR\":1", File.ReadAllText(run.PrefsFile));
    }

    [Fact]
    public void TheConsentButtonShowsOnlyInTheEUAndItsQuestionClosesOnAnOutsideClick()
    {
        // With a saved answer but no country answer, settings has no ConsentButton. With a French
        // answer it appears, and clicking Background closes the question while the settings window
        // stays open.
        var run = GameRun.WithCompleted(1, ",\"AppodealGDPR\":1");
        Assert.Null(GameRun.Line(run.Launch("wait 2; click SettingsButton; wait 0.5; show"), "ConsentButton"));
        run.environment["http_proxy"] = LookupAnswering("FR");
        string output = run.Launch("wait 2; click SettingsButton; wait 0.5; click ConsentButton; wait 0.5; click Background; wait 1; show");
        Assert.Contains("window: AppodealWindow", output);
        Assert.Null(GameRun.Line(output.Split("App\n")[1], "AppodealWindow"));
        Assert.NotNull(GameRun.Line(output.Split("App\n")[1], "SettingsWindow"));
    }
}
