/*
 * Runs the app's scenes under xUnit through the same stub engine and button map the host uses.
 * xUnit makes a new instance for each test, so the constructor resets the stored preferences,
 * points the version check at a closed port, registers the scenes and loads the Menu with one
 * frame before every test. Click presses each named button, failing the test when no active button
 * has that name, and runs one frame after each, as the host does after each input line; StartGame
 * chains those clicks through the setup steps.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, as Unity's is, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job clicked through the scenes as the start builds them.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Expected image colours: orange marks the chosen trump, blue a card dealt to me, red a card
    /// given to an opponent.
    /// </summary>
    static readonly Color orange = new Color(1f, 0.681f, 0.319f, 1f);
    static readonly Color blue = new Color(0.5518868f, 0.7419104f, 1, 1), red = new Color(1, 0.3335339f, 0.2783019f, 1);

    public JobTests()
    {
        File.Delete("PlayerPrefs.txt");
        // Nothing listens here, so the Menu's version check fails at once.
        Environment.SetEnvironmentVariable("VERSION_URL", "http://127.0.0.1:1/ver.json");
        Scenes.Register();
        Screen.SetResolution(1920, 1080, false);
        Load("Menu");
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // The frame runs Start on the new scene's behaviours.
        Player.Frame();
    }

    static void Click(params string[] names)
    {
        foreach (string name in names)
        {
            Assert.True(Scenes.Click(name), name);
            Player.Frame();
        }
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static Image ImageOf(string name) => Find(name).GetComponent<Image>();
    static RectTransform RectOf(string name) => Find(name).GetComponent<RectTransform>();
    /// <summary>
    /// Children follow the order objects were created in, so clones appear in the order their cards
    /// were clicked.
    /// </summary>
    static string[] ChildrenOf(string name) => Enumerable.Range(0, Find(name).transform.childCount).Select(i => Find(name).transform.GetChild(i).name).ToArray();

    static Cards StartGame(params string[] dealt)
    {
        // Play, then Next past the trump and deck steps without choosing, 4 on the players step
        // (three opponents) and Next onto the cards step.
        Click("Play", "Next", "Next", "4", "Next");
        Click(dealt);
        Click("Next");
        return Find("Screen").GetComponent<Cards>();
    }

    [Fact]
    public void PlayLoadsPlayAndExitBringsTheMenuBack()
    {
        Click("Play");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Find("PanelGame"));
        Click("Exit");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void InfoOpensThePanelAndCloseInfoClosesIt()
    {
        Click("Info");
        Assert.NotNull(Find("InfoPanel"));
        Click("CloseInfo");
        Assert.Null(Find("InfoPanel"));
    }

    [Fact]
    public void ExitInTheMenuQuits()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Click("Exit");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    /// <summary>
    /// Clicks the button and returns what it opened through Application.OpenURL.
    /// </summary>
    static string Opened(string button)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        Click(button);
        Console.SetOut(console);
        return output.ToString().Trim();
    }

    [Fact]
    public void SiteAndDonateOpenTheirPages()
    {
        Assert.Equal("OpenURL https://cardhelper.example/pomoshhnik-v-duraka#comment", Opened("Site"));
        Assert.Equal("OpenURL https://yoomoney.ru/fundraise/FUNDRAISE_ID", Opened("Donate"));
    }

    [Fact]
    public void RatingPromptShowsUntilAccepted()
    {
        // With no stored rating the prompt stays hidden; with Rating at 1 it shows on the next
        // load and RatingNo hides it, and after RatingYes and Rating set to 1 again the next load
        // shows none.
        Assert.Null(Find("RatingPrompt"));
        PlayerPrefs.SetInt("Rating", 1);
        Load("Menu");
        Click("RatingNo");
        Assert.Null(Find("RatingPrompt"));

        Load("Menu");
        Assert.Equal("OpenURL market://details?id=com.example.cardhelper", Opened("RatingYes"));
        PlayerPrefs.SetInt("Rating", 1);
        Load("Menu");
        Assert.Null(Find("RatingPrompt"));
    }

    [Fact]
    public void LayoutFollowsTheScreen()
    {
        // A width of 100 scaled by height over width: 100 × 1080 / 1920 = 56.25, then 100 × 1280 /
        // 720 ≈ 177.78 in portrait.
        Assert.Equal(100 * 1080 / 1920f, RectOf("Logo").sizeDelta.x, 2);
        Screen.SetResolution(720, 1280, false);
        Player.Frame();
        Assert.Equal(100 * 1280 / 720f, RectOf("Logo").sizeDelta.x, 2);

        Click("Play");
        // Portrait cards are 720 / 13 ≈ 55.38 wide with grid cells 55.38 / 1.2 ≈ 46.15; landscape
        // cards are 1080 / 3 / 4 / 1.7 ≈ 52.94 with cells of the same width.
        AssertLayout(720, 1280, 720 / 13f, 1.2f);
        Screen.SetResolution(1920, 1080, false);
        Player.Frame();
        AssertLayout(1920, 1080, 1080 / 3f / 4 / 1.7f, 1);
    }

    static void AssertLayout(float width, float height, float cardWidth, float cellDivisor)
    {
        // For 1920 × 1080: the button panel is 1920 / 7.32 ≈ 262.3 high and the game panel 360
        // high.
        Assert.Equal(width / 7.32f, RectOf("PanelButtons").rect.height, 2);
        Assert.Equal(height / 3, RectOf("PanelGame").rect.height, 2);
        Assert.Equal(cardWidth, RectOf("AS").rect.width, 2);
        Assert.Equal(cardWidth / cellDivisor, Find("Opponent1Cards").GetComponent<GridLayoutGroup>().cellSize.x, 2);
    }

    [Fact]
    public void SetupStepsKeepTheChoices()
    {
        Click("Play", "Back");
        Assert.NotNull(Find("TrumpStep"));
        Click("Hearts", "Spades");
        Assert.Equal(orange, ImageOf("Spades").color);
        Assert.Equal(Color.white, ImageOf("Hearts").color);

        Click("Next", "36");
        Card[] cards = Find("Screen").GetComponent<Cards>().cards;
        // A 36-card deck hides 4 ranks, 2 to 5, in each of the 4 rows: 16 cards turn transparent,
        // so 5D goes and 6D stays.
        Assert.Equal(16, cards.Count(card => card.GetComponent<Image>().color.a == 0));
        Assert.Equal(0, ImageOf("5D").color.a);
        Assert.Equal(Color.white, ImageOf("6D").color);

        Click("Next", "4");
        Assert.Equal(3, Find("Screen").GetComponent<Cards>().countPlayer);
        // The second Next does not leave CardsStep while no card has been dealt.
        Click("Next", "Next");
        Assert.NotNull(Find("CardsStep"));
    }

    [Fact]
    public void GameStartsOnlyWithSixCardsDealt()
    {
        StartGame("6H", "7H", "8H", "9H", "10H");
        Assert.NotNull(Find("StartPanel"));
        // AS is the sixth card; only then does Next close the setup.
        Click("AS", "Next");
        Assert.Null(Find("StartPanel"));
        Assert.Equal(new[] { "6H(Clone)", "7H(Clone)", "8H(Clone)", "9H(Clone)", "10H(Clone)", "AS(Clone)" }, ChildrenOf("MyCards"));
        Assert.Equal(blue, ImageOf("AS").color);
        Assert.Equal(Color.white, ImageOf("KS").color);
        // With three opponents, the fourth opponent button and the fourth player block are hidden.
        Assert.NotNull(Find("Opponent3"));
        Assert.Null(Find("Opponent4"));
        Assert.Null(Find("Player4"));
    }

    [Fact]
    public void CardsGivenToAnOpponentMoveIntoItsPanel()
    {
        StartGame("6H", "7H", "8H", "9H", "10H", "AS");
        // Selecting AS and KD then Opponent2 moves their copies into that panel; AS leaves
        // MyCards, so six become five.
        Click("AS", "KD", "Opponent2");
        Assert.Equal(new[] { "AS(Clone)", "KD(Clone)" }, ChildrenOf("Opponent2Cards"));
        Assert.Equal(5, Find("MyCards").transform.childCount);
        Assert.Equal(red, ImageOf("AS").color);
        Assert.Equal(red, ImageOf("KD").color);
    }

    [Fact]
    public void ClosedCardsShowTheShirtAndTakeNoClicks()
    {
        StartGame("6H", "7H", "8H", "9H", "10H", "AS");
        // The second click on the closed AS does nothing.
        Click("AS", "Close", "AS");
        Assert.Equal("shirt", ImageOf("AS").sprite.name);
        Assert.Equal(Color.white, ImageOf("AS").color);
        Assert.Null(Find("AS(Clone)"));
        Assert.Equal("6H", ImageOf("6H").sprite.name);
    }

    [Fact]
    public void RestartAsksThenLoadsAFreshGame()
    {
        StartGame("6H", "7H", "8H", "9H", "10H", "AS");
        // No only hides the panel; Yes brings back an empty setup.
        Click("Restart", "No");
        Assert.Null(Find("RestartPanel"));
        Click("Restart", "Yes");
        Assert.NotNull(Find("StartPanel"));
        Assert.Empty(ChildrenOf("MyCards"));
    }

    [Fact]
    public void VersionCheckComparesTheWholeBuildNumber()
    {
        // Binding port 0 makes the system pick a free port, which is read, released and handed to
        // the HttpListener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        HttpListener site = new HttpListener();
        site.Prefixes.Add(url);
        site.Start();
        Task.Run(() =>
        {
            while (site.IsListening)
            {
                HttpListenerResponse response = site.GetContext().Response;
                response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"version\": 12}"));
                response.Close();
            }
        });
        // Every request now gets build 12, so a build of 12 is current and 11 is older.
        Environment.SetEnvironmentVariable("VERSION_URL", url + "ver.json");

        Assert.Equal("Это свежая версия!", CheckVersion(12));
        Assert.Null(Find("Download"));
        Assert.Equal("Есть новая версия!", CheckVersion(11));
        // The Download button appears only after the reply arrives, so it is polled for up to five
        // seconds.
        Assert.True(SpinWait.SpinUntil(() => Find("Download"), 5000));
        Assert.EndsWith("/programms/DurakHelper.exe", Opened("Download"));

        site.Stop();
        // With the server stopped the check fails, and the title shows the current-build text even
        // for 11.
        Assert.Equal("Это свежая версия!", CheckVersion(11));
    }

    static string CheckVersion(int build)
    {
        // Loading without a frame lets the build number be overwritten before any Start runs; the
        // frame then starts the check, and the title is polled for up to ten seconds.
        SceneManager.LoadScene("Menu");
        Scenes.Wire(Find("Version").GetComponent<Version>(), "version", build);
        Player.Frame();
        Text title = Find("Title").GetComponent<Text>();
        Assert.True(SpinWait.SpinUntil(() => title.text != "", 10000));
        return title.text;
    }
}
