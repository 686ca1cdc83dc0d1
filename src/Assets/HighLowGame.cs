using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Runs one high-low round at a time. Winnings compound on each correct prediction and are lost on
/// the first wrong one. The stake leaves the balance when the bet is placed, and only
/// CollectWinnings credits anything back.
/// </summary>
public class HighLowGame : MonoBehaviour
{
    // Class to implement high-low game logic

    // Enum to store the high-low prediction for the current round
    private enum PlayerPrediction { High, Low }

    [SerializeField] private GameManager game_manager_ref;
    [SerializeField] private Dealer dealer_ref;
    [SerializeField] private Player player_ref;
    [SerializeField] private BetController betcontrol_ref;
    [SerializeField] GameObject player_card; // Parent GameObject which contains player's card
    private SpriteRenderer player_card_sprite;
    private int player_card_val;
    [SerializeField] GameObject dealer_card; // Parent GameObject which contains dealer's card
    private SpriteRenderer dealer_card_sprite;
    private int dealer_card_val;
    [SerializeField] GameObject highbutton; // Button to press when player thinks next dealer card will be 'higher'
    [SerializeField] GameObject lowbutton; // Button to press when player thinks next dealer card will be 'lower'
    [SerializeField] GameObject betbutton; // Button to press to place the bet and start a round
    [SerializeField] GameObject collectbutton;
    [SerializeField] Sprite cardback; // The sprite of the back of the player cards/dealer cards
    [SerializeField] TMP_Text winnings_text; // Current value of player's winnings in the current round
    float total_winnings;
    bool betflag; // Flag that determines whether a player has sufficient funds
    [SerializeField] TMP_Text bet_text; // Current value of player's initial bet in the current round
    [SerializeField] GameObject betdropdown; // Dropdown used to choose the bet size
    private float betsize;
    [SerializeField] GameObject lobbybutton;
    [SerializeField] GameObject paytablebutton;
    [SerializeField] GameObject gameinfobutton;
    [SerializeField] GameObject event_message_text;

    private PlayerPrediction prediction;

    void Start()
    {
        // Must run first, because every later line uses these references. GameObject.Find returns
        // null for a missing or inactive object, and the GetComponent chained onto it would then
        // throw.
        CheckDependencies();

        game_manager_ref.ChangeState(GameManager.State.HighLow);

        // The sprite renderers must be cached before ResetGame, which writes to them.
        player_card_sprite = player_card.GetComponent<SpriteRenderer>();
        dealer_card_sprite = dealer_card.GetComponent<SpriteRenderer>();

        // Set the default configuration for the start of a high-low game
        ResetGame();
    }


    private void DrawPlayerCard()
    {
        player_card_val = dealer_ref.DrawCard(player_card_sprite);
    }


    // Called when the 'Bet' button is clicked
    public void BetMade() // Bet button click event
    {
        Debug.Log("Bet Button was Pressed");
        // Check if player has enough funds to make the bet
        betflag = betcontrol_ref.BetCheck();
        // Hides the previous round's dealer card even when the bet is refused.
        dealer_card_sprite.sprite = cardback;
        event_message_text.SetActive(false);
        if (betflag)
        {
            lobbybutton.SetActive(false);
            betdropdown.SetActive(false);

            // Generate a new deck of cards, which will completely replace the existing 'cards' list in dealer class
            dealer_ref.GenerateDeck();

            // Remove the current bet from player funds
            SubtractBet();

            // Set the player's card active
            player_card.SetActive(true);

            // Draw a card
            DrawPlayerCard();

            // Set the dealer's card active
            dealer_card.SetActive(true);

            // Set high-low buttons active
            SetHighLowButtons(true);
        }
        else
        {
            Debug.Log("Cannot make a prediction due to insufficient funds");
        }
    }


    // Functions used for predicting the future dealer card
    public void PredictionMade(bool pred) // High-low button click event (true = high, false = low)
    {
        if (pred == false)
        {
            prediction = PlayerPrediction.Low;
        }
        else if (pred == true)
        {
            prediction = PlayerPrediction.High;
        }
        Debug.Log(string.Format("Player made a {0} prediction", prediction));
        // Hidden while the dealer card is resolved. ShiftCards re-enables it only after a win.
        collectbutton.SetActive(false);
        // Draw a card from the deck for the dealer to draw
        dealer_card.SetActive(true);
        DrawDealerCard();

        // Check the new card value
        PredictionCheck();
    }
    private void PredictionCheck()
    {
        switch (prediction)
        {
            // Player has predicted the next dealer's card will be higher
            case PlayerPrediction.High:
                // Get the multiplier from paytable and the payout
                float high_multiplier = Paytable.highpay_table[player_card_val - 1];
                // Check if the player prediction is correct
                if (dealer_card_val > player_card_val)
                {
                    StartCoroutine(DisplayWin()); //waits for win animation
                    Debug.Log(string.Format("Player Has Won: ${0}", high_multiplier));
                    // Update the winnings text here
                    total_winnings = high_multiplier * betsize;
                    betsize = total_winnings;
                    UpdateWinText();
                    UpdateBetText();
                    // Shift the dealer card to the player's card
                    StartCoroutine(ShiftCards());
                }
                else // Prediction was incorrect, so player lost all their winnings so far
                {
                    Debug.Log("Try Again!");
                    SetHighLowButtons(false);
                    // Zero here means the very first prediction of the bet was lost. The stake was
                    // already subtracted in SubtractBet, so nothing is refunded.
                    if (total_winnings == 0)
                    {
                        // Player has lost their whole bet and decides not to play any more rounds
                        collectbutton.SetActive(false);
                        ResetBetText();
                        betbutton.SetActive(true);
                    }
                    else
                    {
                        // Accumulated winnings are forfeited, not added to the balance.
                        total_winnings = 0;
                        UpdateWinText();
                        collectbutton.SetActive(false);
                        // Sets betsize back to the dropdown's bet for display only. SubtractBet
                        // reads it again on the next bet.
                        ResetBetText();
                        betbutton.SetActive(true);
                    }
                    betdropdown.SetActive(true);
                    lobbybutton.SetActive(true);
                }
                break;
            case PlayerPrediction.Low:
                // Get the multiplier from paytable and the payout
                float low_multiplier = Paytable.lowpay_table[player_card_val - 1];
                // Strictly less, so a tie counts as a loss.
                if (dealer_card_val < player_card_val)
                {
                    StartCoroutine(DisplayWin()); //waits for win animation
                    Debug.Log(string.Format("Player Has Won: ${0}", low_multiplier));
                    // Update the winnings text here
                    total_winnings = low_multiplier * betsize;
                    betsize = total_winnings;
                    UpdateWinText();
                    UpdateBetText();
                    // Shift the dealer card to the player's card
                    StartCoroutine(ShiftCards());
                }
                else
                {
                    Debug.Log("Try Again!");
                    SetHighLowButtons(false);
                    if (total_winnings == 0)
                    {
                        // Player has lost their whole bet and decides not to play any more rounds
                        collectbutton.SetActive(false);
                        ResetBetText();
                        betbutton.SetActive(true);
                    }
                    else
                    {
                        total_winnings = 0;
                        UpdateWinText();
                        collectbutton.SetActive(false);
                        ResetBetText();
                        betbutton.SetActive(true);
                    }
                    betdropdown.SetActive(true);
                    lobbybutton.SetActive(true);
                }
                break;
        }
    }


    void UpdatePlayerCard()
    {
        // Copy the contents of the dealer card into the player's card
        player_card_sprite.sprite = dealer_card_sprite.sprite;
        player_card_val = dealer_card_val;

        // Reset the dealer's card back to original
        dealer_card_sprite.sprite = cardback;
        // Zero marks the slot as having no card until the next dealer draw.
        dealer_card_val = 0;
    }
    private void SetHighLowButtons(bool status)
    {
        highbutton.SetActive(status);
        lowbutton.SetActive(status);
    }

    /// <summary>
    /// Keeps the prediction buttons off for the whole two seconds. A click before UpdatePlayerCard
    /// would compare against the old player card.
    /// </summary>
    private IEnumerator ShiftCards()
    {
        float wait_time = 1f;
        // Make the high-low buttons inactive
        SetHighLowButtons(false);
        // Wait one second before shifting the card
        yield return new WaitForSeconds(wait_time);

        // Update the player's card
        UpdatePlayerCard();

        // Wait one second again
        yield return new WaitForSeconds(wait_time);

        // Make the high-low buttons active
        SetHighLowButtons(true);

        // Make the collect button active
        collectbutton.SetActive(true);
    }
    void SubtractBet()
    {
        // Read the current bet from the BetController class
        betsize = betcontrol_ref.CurrentBetSize;
        // Update the bet_text here
        UpdateBetText();
        // Player funds is +(-X) (i.e., subtract the betsize from total player funds)
        player_ref.BalanceChanged(-betsize);
        // Disable the bet button. It gets reenabled after player decides to take their winnings
        betbutton.SetActive(false);
    }
    void UpdateWinText()
    {
        string win_as_string = total_winnings.ToString("F2");
        winnings_text.text = "$" + win_as_string;
    }
    public void CollectWinnings()
    {
        Debug.Log(string.Format("Player Collected: {0}", total_winnings));
        // Add the total winnings to player funds
        player_ref.BalanceChanged(total_winnings);

        ResetGame();
        ResetBetText();
    }
    void ResetGame()
    {
        total_winnings = 0;
        betsize = 0;
        // Update the winnings text here
        UpdateWinText();

        player_card_val = 0;
        // 0 is never used as a Paytable index here. A prediction is only possible after
        // DrawPlayerCard has replaced it.
        dealer_card_val = 0; // Default value for dealer card, so that when its 0 we don't consider it a valid card

        // Set the high-low buttons to inactive
        highbutton.SetActive(false);
        lowbutton.SetActive(false);

        // Set the collect button to inactive
        collectbutton.SetActive(false);

        // Set the bet button to active
        betbutton.SetActive(true);
        betdropdown.SetActive(true);

        player_card.SetActive(false);
        player_card_sprite.sprite = cardback;

        dealer_card.SetActive(false);
        dealer_card_sprite.sprite = cardback;

        lobbybutton.SetActive(true);
        event_message_text.SetActive(false);
    }
    void UpdateBetText()
    {
        string bet_as_string = betsize.ToString("F2");
        bet_text.text = "$" + bet_as_string;
    }
    void ResetBetText()
    {
        betsize = betcontrol_ref.CurrentBetSize;
        UpdateBetText();
    }
    private void DrawDealerCard()
    {
        dealer_card_val = dealer_ref.DrawCard(dealer_card_sprite);
    }

    /// <summary>
    /// Runs for two seconds in parallel with ShiftCards, which also spans two seconds.
    /// </summary>
    private IEnumerator DisplayWin()
    {
        float wait_time = 2f;
        event_message_text.GetComponent<TMP_Text>().text = "Winner";
        event_message_text.SetActive(true);
        yield return new WaitForSeconds(wait_time);
        event_message_text.SetActive(false);
    }

    private void CheckDependencies()
    {
        if (game_manager_ref == null) { game_manager_ref = GameObject.Find("GameManager").GetComponent<GameManager>(); }

        if (player_ref == null) { player_ref = GameObject.Find("Player").GetComponent<Player>(); }

        if (betdropdown == null) { betdropdown = GameObject.Find("BetDropdown"); }
        // Must come after the dropdown lookup, because the controller is read from that object.
        if (betcontrol_ref == null) { betcontrol_ref = betdropdown.GetComponent<BetController>(); }

        if (dealer_ref == null) { dealer_ref = GameObject.Find("Dealer").GetComponent<Dealer>(); }

        if (event_message_text == null) { event_message_text = GameObject.Find("EventText"); }
    }
}
