/*
 * Drives the whole game through Program.Main with scripted input and checks what it prints: each
 * test feeds typed lines, captures the console, splits the output into screens and reads named
 * lines from them. Play and Shown form the path: Play turns a seed and lines into screens, Shown
 * pulls one value out of a screen. Because Main leaves the engine's static state in place until
 * the next Reset, tests also read Engine.scene, Engine.objects and GameObject.Find after it
 * returns.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is shared: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Screen indexes follow Play's rule, so a click's log shows up at the end of the screen before its
/// own; assertions on logs therefore look one screen earlier than assertions on the table.
/// </summary>
public class GameTests
{
    // Starts the game as `dotnet run --project example` does, from a seeded deck, and plays the typed lines.
    // Returns the screens printed: [0] at the start, [k] after the k-th line, each followed by the next line's log.
    static string[] Play(int seed, params string[] lines)
    {
        // Console.Out is swapped for the whole run, so every screen and every Debug log the game
        // writes lands in this buffer in order.
        var output = new StringWriter();
        Console.SetOut(output);
        // Console.ReadLine on this reader returns null after the last line, which ends Main's
        // loop; with no lines, only the Lobby screen is printed.
        Console.SetIn(new StringReader(string.Join("\n", lines)));
        UnityEngine.Random.InitState(seed);
        Program.Main();
        // Each screen begins with "== " from PrintScreen; the element before the first one holds
        // only text printed before it and is dropped.
        return output.ToString().Split("== ")[1..];
    }

    // What a screen shows for a text, a card, a card box, or "Buttons"; null when it shows nothing of it.
    static string Shown(string screen, string name)
    {
        // Lines are split on '\n' and end with '\r' where the newline is "\r\n"; matching on name
        // plus ": " means only an exact name is taken, and the first match wins.
        string line = screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "));
        // Skips the name and the two characters of ": ", so "Balance Text: $10.00" gives "$10.00".
        return line?.Substring(name.Length + 2).TrimEnd('\r');
    }

    [Fact]
    public void GameOpensOnTheLobby()
    {
        // With no lines, screens[0] is the only screen.
        string[] screens = Play(1);
        Assert.Equal("Lobby", Shown(screens[0], "Game Title Text (TMP)"));
        Assert.Equal("$10.00", Shown(screens[0], "Balance Text"));
        Assert.Equal("High Low, Blackjack, Demo Menu, Exit Demo", Shown(screens[0], "Buttons"));
    }

    [Theory]
    [InlineData("High Low", "HighLow", "High Low")]
    [InlineData("Blackjack", "BlackJack", "Blackjack")]
    public void LobbyLoadsAGameKeepingThePersistentObjects(string button, string scene, string title)
    {
        // screens[1] is the first screen after the click has loaded the new scene.
        string[] screens = Play(1, "click " + button);
        Assert.Equal(scene, Engine.scene);
        Assert.Equal(title, Shown(screens[1], "Game Title Text (TMP)"));
        Assert.Equal("$10.00", Shown(screens[1], "Balance Text"));
        // EndOfFrame destroys every root object not marked kept, so finding these after the scene
        // change shows they outlived it.
        Assert.NotNull(GameObject.Find("GameManager").GetComponent<GameManager>());
        Assert.NotNull(GameObject.Find("Player").GetComponent<Player>());
        Assert.NotNull(GameObject.Find("PersistentObjects"));
    }

    [Fact]
    public void BetDropdownChoosesTheBetSize()
    {
        // Screens 2, 3 and 4 follow the three selects; going from index 2 back to 0 is still a
        // change, so the dropdown reports it.
        string[] screens = Play(1, "click High Low", "select BetDropdown 1", "select BetDropdown 2", "select BetDropdown 0");
        Assert.Equal("$5.00", Shown(screens[2], "Bet Text"));
        Assert.Equal("$10.00", Shown(screens[3], "Bet Text"));
        Assert.Equal("$1.00", Shown(screens[4], "Bet Text"));
    }

    [Theory]
    [InlineData(4, "click High Low", "click Low")] // a wrong guess loses the $10
    [InlineData(32, "click Blackjack", "click Stand", "wait 3.5")] // 19 against the dealer's 20
    public void BetTheBalanceCannotCoverIsRefused(int seed, string game, params string[] losing_round)
    {
        // Bets $10 of the $10 balance, loses it, then bets again; screens[^2] ends with that last
        // Bet's log and screens[^1] is the screen after it.
        string[] screens = Play(seed, new[] { game, "select BetDropdown 2", "click Bet" }.Concat(losing_round).Append("click Bet").ToArray());
        Assert.Contains("Insufficient Funds", screens[^2]);
        Assert.Equal("$0.00", Shown(screens[^2], "Balance Text"));
        Assert.Equal("$0.00", Shown(screens[^1], "Balance Text"));
        // Equal buttons before and after the refused Bet show it changed nothing on the table.
        Assert.Equal(Shown(screens[^2], "Buttons"), Shown(screens[^1], "Buttons"));
    }

    [Fact]
    public void HighLowRoundPaysARightGuessAndClearsTheWinningsOnAWrongOne()
    {
        // The deck starts S4 SK H5: High is right on the 4, then wrong on the K.
        string[] screens = Play(4, "click High Low", "click Bet", "click High", "wait 2", "click High");
        // screens[2] follows the Bet: the default $1 bet is taken from $10.
        Assert.Equal("$9.00", Shown(screens[2], "Balance Text"));
        Assert.Equal("S4", Shown(screens[2], "Player Card"));
        Assert.Equal("Card Back", Shown(screens[2], "Dealer Card"));
        Assert.Equal("Game Info, Paytable, High, Low", Shown(screens[2], "Buttons"));
        Assert.Equal("SK", Shown(screens[3], "Dealer Card"));
        Assert.Equal("Winner", Shown(screens[3], "EventText"));
        // A right High guess on a $1 bet shows $1.10 in winnings.
        Assert.Equal("$1.10", Shown(screens[3], "Winnings Text"));
        Assert.Equal("SK", Shown(screens[4], "Player Card"));
        Assert.Equal("Game Info, Paytable, High, Low, Collect", Shown(screens[4], "Buttons"));
        // The wrong guess clears the $1.10 without touching the balance, which stays at $9.00.
        Assert.Equal("$0.00", Shown(screens[5], "Winnings Text"));
        Assert.Equal("Lobby, Game Info, Paytable, Bet", Shown(screens[5], "Buttons"));
        Assert.Equal("$9.00", Shown(screens[5], "Balance Text"));
    }

    [Fact]
    public void HighLowPaysTheLowMultiplierForARightLowGuess()
    {
        // D5 then D3
        string[] screens = Play(5, "click High Low", "click Bet", "click Low");
        // A right Low guess on a $1 bet shows $2.60, against $1.10 for the High guess above.
        Assert.Equal("$2.60", Shown(screens[3], "Winnings Text"));
    }

    [Fact]
    public void CollectAddsTheWinningsAndResetsTheTable()
    {
        string[] screens = Play(4, "click High Low", "click Bet", "click High", "wait 2", "click Collect");
        // $9.00 after the bet plus the $1.10 collected gives $10.10.
        Assert.Equal("$10.10", Shown(screens[5], "Balance Text"));
        Assert.Equal("$0.00", Shown(screens[5], "Winnings Text"));
        Assert.Null(Shown(screens[5], "Player Card"));
        Assert.Equal("Lobby, Game Info, Paytable, Bet", Shown(screens[5], "Buttons"));
    }

    [Fact]
    public void PaytableShowsAndHides()
    {
        string[] screens = Play(1, "click High Low", "click Paytable", "click Exit Paytable");
        // PrintScreen skips inactive objects, so null means the panel is hidden.
        Assert.Null(Shown(screens[1], "Paytable Panel"));
        Assert.Equal("Paytable", Shown(screens[2], "Paytable Panel"));
        // Paytable is replaced by Exit Paytable while the panel is open.
        Assert.Equal("Lobby, Game Info, Exit Paytable, Bet", Shown(screens[2], "Buttons"));
        Assert.Null(Shown(screens[3], "Paytable Panel"));
        Assert.Equal("Lobby, Game Info, Paytable, Bet", Shown(screens[3], "Buttons"));
    }

    [Fact]
    public void BlackjackDealsTwoCardsEachWithTheDealersFirstFaceDown()
    {
        // D5 D3 C2 H8: the player has 7, the dealer shows 8; no pair, so no Split.
        string[] screens = Play(5, "click Blackjack", "click Bet");
        Assert.Equal("$9.00", Shown(screens[2], "Balance Text"));
        Assert.Equal("D5 C2", Shown(screens[2], "Player Cards"));
        Assert.Equal("Card Back H8", Shown(screens[2], "Dealer Cards"));
        Assert.Equal("7", Shown(screens[2], "Player Total Text"));
        // The dealer total counts only the face-up H8, not the hidden D3.
        Assert.Equal("8", Shown(screens[2], "Dealer Total Text"));
        Assert.Equal("Game Info, Hit, Stand, Double", Shown(screens[2], "Buttons"));
    }

    [Theory]
    [InlineData(11, "PLAYER WIN", "$11.50")] // DQ and CA
    [InlineData(481, "PUSH", "$10.00")] // CA SK against SJ DA
    public void BlackjackNaturalPaysTwoAndAHalfTimesTheBetUnlessTheDealerHasOneToo(int seed, string log, string balance)
    {
        string[] screens = Play(seed, "click Blackjack", "click Bet");
        // screens[1] ends with the Bet's log, which is where the natural's result is written.
        Assert.Contains(log, screens[1]);
        // $10 - $1 + $2.50 gives $11.50 for a natural; a push returns the $1 bet, back to $10.00.
        Assert.Equal(balance, Shown(screens[2], "Balance Text"));
    }

    [Fact]
    public void BlackjackHitOverTwentyOneLosesAndRevealsTheDealersCardAndTwentyOneWins()
    {
        // screens[2] ends with the Hit's log; screens[3] shows the table after it.
        string[] screens = Play(2, "click Blackjack", "click Bet", "click Hit"); // 12, then C10
        Assert.Contains("PLAYER BUSTED", screens[2]);
        Assert.Equal("S2 CJ C10", Shown(screens[3], "Player Cards"));
        Assert.Equal("D9 SK", Shown(screens[3], "Dealer Cards"));
        Assert.Equal("$9.00", Shown(screens[3], "Balance Text"));
        // Only Game Info stays while the round ends.
        Assert.Equal("Game Info", Shown(screens[3], "Buttons"));
        // $10 - $1 + $2 gives $11.00.
        Assert.Equal("$11.00", Shown(Play(8, "click Blackjack", "click Bet", "click Hit")[3], "Balance Text")); // 16, then S5: 21 wins 2 x bet
    }

    [Fact]
    public void BlackjackStandLetsTheDealerDrawUntilItBustsThenClearsTheTable()
    {
        // The player stands on 17; the dealer has 12, draws D3 then CQ.
        string[] screens = Play(51, "click Blackjack", "click Bet", "click Stand", "wait 1.5", "wait 1.5", "wait 3.5");
        Assert.Equal("S2 DQ", Shown(screens[3], "Dealer Cards"));
        Assert.Equal("S2 DQ D3", Shown(screens[4], "Dealer Cards"));
        // The bust is logged during the second wait, so its log sits at the end of screens[4].
        Assert.Contains("DEALER BUSTED", screens[4]);
        // $10 - $1 + $2 gives $11.00.
        Assert.Equal("$11.00", Shown(screens[5], "Balance Text"));
        Assert.Equal("S2 DQ D3 CQ", Shown(screens[5], "Dealer Cards"));
        Assert.Null(Shown(screens[6], "Dealer Cards"));
        Assert.Null(Shown(screens[6], "Player Cards"));
        Assert.Equal("Lobby, Game Info, Bet", Shown(screens[6], "Buttons"));
    }

    [Theory]
    [InlineData(145, "PUSH", "$10.00")] // 19 each after the dealer draws
    [InlineData(32, "PLAYER LOST", "$9.00")] // 19 against 20
    [InlineData(9, "DEALER BLACKJACK", "$9.00")] // 15 against DQ HA
    [InlineData(442, "PLAYER LOST", "$9.00")] // 18 against HA S9: 20, no card drawn
    [InlineData(555, "PLAYER LOST", "$9.00")] // 19 against CA C4, then S3 H6 H7: the ace is 1 again
    public void BlackjackStandEndsInAPushOrALoss(int seed, string log, string balance)
    {
        string[] screens = Play(seed, "click Blackjack", "click Bet", "click Stand", "wait 5");
        // The result's log can come during Stand or during the wait, so all screens are searched
        // together.
        Assert.Contains(log, string.Concat(screens));
        Assert.Equal(balance, Shown(screens[4], "Balance Text"));
    }

    [Fact]
    public void BlackjackDoubleTakesASecondBetAndOneCardThenTheDealerPlays()
    {
        // 6, doubled with SQ; the dealer's 12 draws HJ and busts.
        string[] screens = Play(15, "click Blackjack", "click Bet", "click Double", "wait 1.5");
        // $10 - $1 bet - $1 double gives $8.00, with $2 now on the table.
        Assert.Equal("$8.00", Shown(screens[3], "Balance Text"));
        Assert.Equal("$2.00", Shown(screens[3], "Bet Text"));
        Assert.Equal("H4 D2 SQ", Shown(screens[3], "Player Cards"));
        Assert.Equal("Game Info", Shown(screens[3], "Buttons"));
        // $8.00 plus twice the $2 bet gives $12.00.
        Assert.Equal("$12.00", Shown(screens[4], "Balance Text"));
    }

    [Fact]
    public void BlackjackDoubleToTwentyOnePaysTwiceTheDoubledBetOnce()
    {
        string[] screens = Play(8, "click Blackjack", "click Bet", "click Double", "wait 5"); // 16, then S5
        // $10 - $2 + $4 gives $12.00; any second payout would show more.
        Assert.Equal("$12.00", Shown(screens[4], "Balance Text"));
    }

    [Fact]
    public void BlackjackDoubleIsRefusedWhenTheBalanceCannotCoverIt()
    {
        // Betting $10 leaves $0.00, so the $10 double cannot be covered.
        string[] screens = Play(5, "click Blackjack", "select BetDropdown 2", "click Bet", "click Double");
        Assert.Contains("Insufficient funds to double", screens[3]);
        Assert.Equal("$0.00", Shown(screens[4], "Balance Text"));
        // Double is no longer offered after being refused.
        Assert.Equal("Game Info, Hit, Stand", Shown(screens[4], "Buttons"));
    }

    [Fact]
    public void BlackjackSplitIsOfferedOnAPairAndOnlyLogs()
    {
        string[] screens = Play(52, "click Blackjack", "click Bet", "click Split"); // S8 and C8
        // Split is offered only with a pair; compare the buttons without it in the earlier deal
        // test.
        Assert.Equal("Game Info, Hit, Stand, Double, Split", Shown(screens[2], "Buttons"));
        Assert.Contains("Split Button was Pressed", screens[2]);
    }

    [Fact]
    public void LobbyButtonLoadsTheLobbyAnewWithoutThePersistentObjects()
    {
        // Betting all $10 and guessing Low wrongly leaves $0.00 before returning to the Lobby.
        string[] screens = Play(4, "click High Low", "select BetDropdown 2", "click Bet", "click Low", "click Lobby");
        Assert.Equal("$0.00", Shown(screens[4], "Balance Text"));
        Assert.Equal("Lobby", Engine.scene);
        Assert.Equal("Lobby", Shown(screens[5], "Game Title Text (TMP)"));
        // The Lobby shows $10.00 again after the $0.00 on the game screen.
        Assert.Equal("$10.00", Shown(screens[5], "Balance Text"));
        // Exactly one of each object remains after the Lobby loads again, so none is duplicated.
        Assert.Single(Engine.objects, obj => obj.name == "Player");
        Assert.Single(Engine.objects, obj => obj.name == "GameManager");
        Assert.Single(Engine.objects, obj => obj.name == "PersistentObjects");
    }

    [Fact]
    public void GameInfoAndDemoMenuButtonsLog()
    {
        string[] screens = Play(1, "click Demo Menu", "click Blackjack", "click Game Info");
        // No screen is printed between the Demo Menu click and its log, so the log lands in
        // screens[0].
        Assert.Contains("Demo Menu Button was pressed.", screens[0]);
        Assert.Contains("Game Info Button was pressed.", screens[2]);
    }

    [Fact]
    public void ExitDemoEndsTheProgram()
    {
        // Setting Engine.quit stops Main's loop before "click High Low" is read, so only two
        // screens exist and the scene stays Lobby.
        string[] screens = Play(1, "click Exit Demo", "click High Low");
        Assert.Contains("Exit Demo Button Has Been Clicked", screens[0]);
        Assert.True(Engine.quit);
        Assert.Equal("Lobby", Engine.scene);
        Assert.Equal(2, screens.Length);
    }

    [Fact]
    public void DebugKeysListTheDeckAndTheTotals()
    {
        string[] screens = Play(5, "click Blackjack", "click Bet", "key 1", "key 2");
        // The 52-card deck less the four dealt gives 48.
        Assert.Contains("S10\nCK\nSJ", screens[2]);
        Assert.Contains("Amount of cards in deck: 48", screens[2]);
        Assert.Contains("Player currently has a total of:  7", screens[3]);
        // Unlike the screen's 8, the debug total counts both dealer cards, D3 and H8, for 11.
        Assert.Contains("Dealer currently has a total of: 11", screens[3]);
    }

    [Fact]
    public void UnknownLinesAndButtonsAreSaidSo()
    {
        string[] screens = Play(1, "click Bet", " ", "jump");
        // None of these lines prints a screen, so all three messages land in screens[0]; the blank
        // line splits into no words and is echoed as it was typed.
        Assert.Contains("No active button named \"Bet\"\nUnknown command:  \nUnknown command: jump", screens[0]);
    }
}
