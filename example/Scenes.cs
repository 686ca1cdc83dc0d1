// The three scenes, built in code with the objects and names that the scripts look up, where Unity would
// load them from scene files. Each script's [SerializeField] fields are set as Unity's inspector sets them.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each of the three scenes in code when Engine looks it up by name, creating GameObjects
/// (each one adds itself to Engine.objects as it is made), adding the game scripts and wiring
/// buttons to script methods. Inspect fills the scripts' private fields by reflection. BuildTable
/// makes the parts both games share and returns the object that will hold the game script.
/// InspectTable then finds those parts by name, so it has to run after BuildTable, while they are
/// still active.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One Sprite instance is shared by every face-down picture, HighLowGame's cardback field and
    /// the card prefab.
    /// </summary>
    static readonly Sprite card_back = new Sprite { name = "Card Back" }; // blank placeholder art

    /// <summary>
    /// Engine runs the stored builder at the end of the frame in which LoadScene names it, so this
    /// must run before any scene is loaded, or the dictionary lookup throws KeyNotFoundException.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Lobby"] = BuildLobby;
        Engine.scenes["HighLow"] = BuildHighLow;
        Engine.scenes["BlackJack"] = BuildBlackJack;
    }

    static void BuildLobby()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("Player").AddComponent<Player>();
        var persistent = new GameObject("PersistentObjects");
        // Both texts sit under one root, so DontDestroyOnLoad on that root or on either text keeps
        // all three objects through scene loads.
        Text("Game Title Text (TMP)").transform.SetParent(persistent.transform);
        Text("Balance Text").transform.SetParent(persistent.transform);
        var lobby = new GameObject("Lobby");
        Button("High Low", lobby.AddComponent<Lobby>().LoadHighLow);
        // Takes the Lobby script added for the High Low button rather than adding a second one, so
        // both buttons call methods on the same instance.
        Button("Blackjack", lobby.GetComponent<Lobby>().LoadBlackJack);
        Button("Demo Menu", lobby.AddComponent<DemoMenu>().DemoMenuPressed);
        Button("Exit Demo", lobby.AddComponent<ExitDemo>().ExitDemoClicked);
    }

    static void BuildHighLow()
    {
        GameObject game = BuildTable();
        var high_low = game.AddComponent<HighLowGame>();
        var paytable = game.AddComponent<Paytable>();
        Text("EventText");
        // The same button object goes to both Paytable and HighLowGame, so either script can hide
        // or show it.
        GameObject paytable_button = Button("Paytable", paytable.SetPaytableActive);
        // Exit Paytable starts inactive, so GameObject.Find cannot see it; Paytable reaches it
        // only through this field.
        Inspect(paytable, ("paytable_go", Picture("Paytable Panel", new Sprite { name = "Paytable" })),
            ("paytable_button", paytable_button),
            ("exit_paytable_button", Button("Exit Paytable", paytable.SetPaytableInactive, false)));
        Inspect(high_low, ("player_card", Picture("Player Card", card_back)), ("dealer_card", Picture("Dealer Card", card_back)),
            ("highbutton", Button("High", () => high_low.PredictionMade(true))),
            ("lowbutton", Button("Low", () => high_low.PredictionMade(false))),
            ("betbutton", Button("Bet", high_low.BetMade)), ("collectbutton", Button("Collect", high_low.CollectWinnings)),
            ("cardback", card_back), ("paytablebutton", paytable_button));
        InspectTable(high_low);
    }

    static void BuildBlackJack()
    {
        GameObject game = BuildTable();
        var blackjack = game.AddComponent<BlackjackGame>();
        GameObject card_prefab = Picture("Card", card_back);
        // Outside Engine.objects the prefab gets no Start or Update, GameObject.Find skips it, and
        // a scene swap does not destroy it, yet it can still be passed to Instantiate.
        Engine.objects.Remove(card_prefab); // a prefab asset is not in the scene
        Inspect(blackjack, ("dealer_card_val_text", Text("Dealer Total Text")), ("dealer_card_box", new GameObject("Dealer Cards")),
            ("player_card_val_text", Text("Player Total Text")), ("player_card_box", new GameObject("Player Cards")),
            ("betbutton", Button("Bet", blackjack.BetMade)), ("hitbutton", Button("Hit", blackjack.PlayerHit)),
            ("staybutton", Button("Stand", blackjack.PlayerStand)), ("doublebutton", Button("Double", blackjack.PlayerDouble)),
            ("splitbutton", Button("Split", blackjack.PlayerSplit)), ("cardPrefab", card_prefab));
        InspectTable(blackjack);
    }

    // What both games' tables hold: the dealer, the deck, the bet and the way back to the lobby.
    static GameObject BuildTable()
    {
        new GameObject("Dealer").AddComponent<Dealer>();
        var deck = new GameObject("Deck").AddComponent<Deck>();
        foreach (var (suit, field) in new[] { ("C", "clubs_sprites"), ("D", "diamonds_sprites"), ("H", "hearts_sprites"), ("S", "spades_sprites") })
        {
            // Fills one field per suit with 13 sprites, ace first, so that index 0 is the ace and
            // index 12 the king; for example "H" and "Q" give a sprite named "HQ" at index 11.
            Inspect(deck, (field, Array.ConvertAll(new[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" },
                value => new Sprite { name = suit + value })));
        }
        var dropdown = new GameObject("BetDropdown").AddComponent<TMP_Dropdown>();
        // The dropdown starts on index 0, "$1"; setting it to that same index raises no event.
        dropdown.options.AddRange(new[] { new TMP_Dropdown.OptionData("$1"), new TMP_Dropdown.OptionData("$5"), new TMP_Dropdown.OptionData("$10") });
        var bet_controller = dropdown.gameObject.AddComponent<BetController>();
        // The index is dropped, so BetValueChanged gets no argument.
        dropdown.onValueChanged.AddListener(index => bet_controller.BetValueChanged());
        Text("Bet Text");
        Text("Winnings Text");
        var game = new GameObject("Game");
        // These scripts go on the object that BuildTable returns, which is the one the caller then
        // gives its game script.
        Button("Lobby", game.AddComponent<LobbyButton>().GoToLobby);
        Button("Game Info", game.AddComponent<GameInfo>().GameInfoButtonPressed);
        return game;
    }

    /// <summary>
    /// GameObject.Find returns the first active object with the name, so these four names must not
    /// be used by any other active object.
    /// </summary>
    static void InspectTable(MonoBehaviour game)
    {
        Inspect(game, ("bet_text", GameObject.Find("Bet Text").GetComponent<TMP_Text>()),
            ("winnings_text", GameObject.Find("Winnings Text").GetComponent<TMP_Text>()),
            ("lobbybutton", GameObject.Find("Lobby")), ("gameinfobutton", GameObject.Find("Game Info")));
    }

    /// <summary>
    /// GetField with these flags finds only non-public instance fields declared on the script's
    /// runtime class, so a misspelt, public or inherited field name gives null and SetValue then
    /// throws NullReferenceException; a value of the wrong type throws ArgumentException.
    /// </summary>
    static void Inspect(MonoBehaviour script, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
        }
    }

    static TMP_Text Text(string name) => new GameObject(name).AddComponent<TMP_Text>();

    static GameObject Picture(string name, Sprite sprite)
    {
        var picture = new GameObject(name);
        picture.AddComponent<SpriteRenderer>().sprite = sprite;
        return picture;
    }

    /// <summary>
    /// A button made inactive here gets no Start or Update from Engine, and Find cannot see it
    /// until SetActive(true).
    /// </summary>
    static GameObject Button(string name, Action click, bool active = true)
    {
        var button = new GameObject(name);
        button.AddComponent<Button>().onClick.AddListener(click);
        button.SetActive(active);
        return button;
    }
}
