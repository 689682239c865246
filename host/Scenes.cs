/*
 * Builds each scene in code and drives its buttons by name. Register hands SceneManager the two
 * builders in build order, so LoadScene("Menu") or LoadScene(1) clears the objects and runs Menu
 * or Play. Each builder empties the name-to-handler map, creates the objects, attaches components,
 * sets their private fields through Wire and records the handler every button calls. Click then
 * finds an active object by name and runs the handler stored under that name, so the map always
 * belongs to the scene built last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the Menu and Play scenes as their scene files would: the objects, their components, the
/// serialized fields and the handler that each button is bound to.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The build number that the Menu's Version is given.
    /// </summary>
    public const int build = 12;
    /// <summary>
    /// Keyed by object name, so a later button of the same name replaces the earlier handler; the
    /// Back and Next buttons of all four steps end up sharing the last registered pair, which calls
    /// the same Transition anyway.
    /// </summary>
    static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();

    public static void Register()
    {
        Application.identifier = "com.example.cardhelper";
        // Array order is the build index: Menu is 0 and Play is 1.
        SceneManager.scenesInBuild = new (string, Action)[] { ("Menu", Menu), ("Play", Play) };
    }

    /// <summary>
    /// Clicks the active button of that name; false when there is none.
    /// </summary>
    public static bool Click(string name)
    {
        // GameObject.Find only sees objects active in the whole hierarchy, so a button under a
        // hidden panel, such as CloseInfo while InfoPanel is off, reports false even though its
        // handler is stored.
        if (!GameObject.Find(name) || !buttons.TryGetValue(name, out Action handler))
        {
            return false;
        }
        handler();
        return true;
    }

    /// <summary>
    /// Sets serialized fields, each name followed by its value, as the inspector does.
    /// </summary>
    public static void Wire(object target, params object[] fields)
    {
        // Fields come as name, value pairs; a name with no such field makes GetField return null
        // and SetValue throw.
        for (int i = 0; i < fields.Length; i += 2)
        {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        }
    }

    static GameObject New(string name, GameObject parent, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        // False keeps the local position at zero under the parent; a null parent makes a root.
        gameObject.transform.SetParent(parent?.transform, false);
        // An inactive object is neither found by Click nor started or updated by Player.Frame.
        gameObject.SetActive(active);
        return gameObject;
    }

    static Button AddButton(string name, GameObject parent, Action click)
    {
        GameObject gameObject = New(name, parent);
        gameObject.AddComponent<Image>();
        buttons[name] = click;
        return gameObject.AddComponent<Button>();
    }

    /// <summary>
    /// Buttons whose handler is given the clicked button itself.
    /// </summary>
    static Button[] Choices(GameObject parent, Action<Button> click, params string[] names) =>
        names.Select(name =>
        {
            // The null handler is replaced on the next line by one that passes this very button,
            // which the lambda captures.
            Button button = AddButton(name, parent, null);
            buttons[name] = () => click(button);
            return button;
        }).ToArray();

    static void Menu()
    {
        // Loading a scene reruns this builder, so handlers of the previous scene's objects must
        // not survive.
        buttons.Clear();
        GameObject menu = New("Menu", null);
        menu.AddComponent<Canvas>();
        MenuInfo info = menu.AddComponent<MenuInfo>();
        // Starts hidden, so CloseInfo cannot be clicked until the panel is shown.
        GameObject infoPanel = New("InfoPanel", menu, false);
        Wire(info, "infoPanel", infoPanel);
        AddButton("Play", menu, info.Play);
        AddButton("Info", menu, info.OpenPanel);
        AddButton("Site", menu, info.Site);
        AddButton("Donate", menu, info.Donate);
        AddButton("Exit", menu, info.Exit);
        AddButton("CloseInfo", infoPanel, info.ClosePanel);

        Version version = New("Version", menu).AddComponent<Version>();
        Button download = AddButton("Download", version.gameObject, version.ButtonSaveFile);
        // Hidden from the start; Download only becomes clickable once Version activates it.
        download.gameObject.SetActive(false);
        Wire(version, "version", build, "title", New("Title", version.gameObject).AddComponent<Text>(), "bt", download);
        // Without the variable, the url field keeps whatever Version itself gives it.
        if (Environment.GetEnvironmentVariable("VERSION_URL") is string url)
        {
            Wire(version, "url", url);
        }

        Rating rating = New("Rating", menu).AddComponent<Rating>();
        GameObject prompt = New("RatingPrompt", rating.gameObject, false);
        Wire(rating, "blockRating", prompt);
        AddButton("RatingYes", prompt, rating.RatingYes);
        AddButton("RatingNo", prompt, rating.RatingNo);

        // The logo's 100 by 50 size goes to SizeObject, which the layout test expects to scale
        // with the screen.
        Wire(New("Logo", menu).AddComponent<SizeObject>(), "w", 100f, "h", 50f);
    }

    static void Play()
    {
        buttons.Clear();
        GameObject screen = New("Screen", null);
        screen.AddComponent<Canvas>();
        Adaptive adaptive = screen.AddComponent<Adaptive>();
        Cards cards = screen.AddComponent<Cards>();
        StartPanel startPanel = screen.AddComponent<StartPanel>();

        GameObject players = New("Players", screen);
        // Player1 to Player5, each holding an Opponent1Cards to Opponent5Cards panel with a grid
        // and a canvas; those canvases become opponentsPanel and Cards.opponent.
        GameObject[] blocks = Enumerable.Range(1, 5).Select(i => New("Player" + i, players)).ToArray();
        Canvas[] opponents = blocks.Select((block, i) =>
        {
            GameObject panel = New("Opponent" + (i + 1) + "Cards", block);
            panel.AddComponent<GridLayoutGroup>();
            return panel.AddComponent<Canvas>();
        }).ToArray();

        // A row a suit, each in rank order; a card is named rank then suit letter.
        GameObject panelGame = New("PanelGame", screen);
        Sprite shirt = new Sprite("shirt");
        GameObject[] rows = Enumerable.Range(1, 4).Select(i => New("Row" + i, panelGame)).ToArray();
        List<Card> deck = new List<Card>();
        for (int i = 0; i < rows.Length; i++)
        {
            foreach (string rank in new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" })
            {
                // The row index picks the suit letter, e.g. rank 10 in row 2 is 10C.
                string name = rank + "HDCS"[i];
                Card card = AddButton(name, rows[i], null).gameObject.AddComponent<Card>();
                card.GetComponent<Image>().sprite = new Sprite(name);
                Wire(card, "shirt", shirt);
                buttons[name] = card.CLick;
                deck.Add(card);
            }
        }

        GameObject panelButtons = New("PanelButtons", screen);
        Wire(adaptive, "cards", cards, "players", players, "panelButtons", panelButtons, "panelGame", panelGame, "opponentsPanel", opponents, "panelsCards", rows);
        Canvas my = New("MyCards", panelButtons).AddComponent<Canvas>();
        AddButton("My", panelButtons, cards.My);
        // Range gives each lambda its own i, so Opponent3 calls cards.Opponent(3).
        GameObject[] buttonOpponents = Enumerable.Range(1, 5).Select(i => AddButton("Opponent" + i, panelButtons, () => cards.Opponent(i)).gameObject).ToArray();
        AddButton("Close", panelButtons, cards.Close);
        AddButton("Restart", panelButtons, cards.Restart);
        AddButton("Exit", panelButtons, cards.Exit);

        GameObject start = New("StartPanel", screen);
        // Only TrumpStep starts active, so only one step's Back and Next can be found at a time.
        GameObject[] steps = { New("TrumpStep", start), New("DeckStep", start, false), New("PlayersStep", start, false), New("CardsStep", start, false) };
        Wire(startPanel, "adaptive", adaptive, "cards", cards, "startPanel", start, "noClickPanel", New("NoClick", start), "error", New("Error", start, false),
            "countCardsText", New("CountCards", start).AddComponent<Text>(), "transitionPanel", steps,
            "kozury", Choices(steps[0], startPanel.Kozur, "Hearts", "Diamonds", "Clubs", "Spades"),
            "opponentsValue", Choices(steps[2], startPanel.Players, "2", "3", "4", "5", "6"));
        // A deck of 24, 36 or 52 takes 7, 4 or 0 cards off each row.
        Choices(steps[1], button => startPanel.Coloda((52 - int.Parse(button.name)) / 4), "24", "36", "52");
        foreach (GameObject step in steps)
        {
            AddButton("Back", step, () => startPanel.Transition("Back"));
            AddButton("Next", step, () => startPanel.Transition("Next"));
        }

        GameObject restart = New("RestartPanel", screen, false);
        // Yes and No sit under the hidden RestartPanel, so they are not clickable until it is
        // shown.
        Wire(cards, "cards", deck.ToArray(), "adaptive", adaptive, "opponent", opponents, "my", my, "restart", restart,
            "yes", AddButton("Yes", restart, cards.YesRestart).gameObject, "no", AddButton("No", restart, cards.NoRestart).gameObject,
            "buttonOpponents", buttonOpponents, "players", blocks);
    }
}
