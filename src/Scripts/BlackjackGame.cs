using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Runs one blackjack round: bet, deal, player actions, dealer drawing, settlement, then a delayed
/// reset.
/// </summary>
public class BlackjackGame : MonoBehaviour
{
    [SerializeField] private GameManager game_manager_ref;
    [SerializeField] private Dealer dealer_ref;
    /// <summary>
    /// Cards hold blackjack values from Deck.DisplayCard: aces are 1, and 10, J, Q and K are all
    /// 10.
    /// </summary>
    List<int> dealer_card_vals = new List<int>(); //Represents dealer's hand
    List<int> player_card_vals = new List<int>(); //Represents player's hand
    public enum Person
    {
        Player,
        Dealer
    }

    /// <summary>
    /// The running total counts aces as 1 until CheckAces adds 10.
    /// </summary>
    int dealer_card_val_total = 0;
    [SerializeField] private TMP_Text dealer_card_val_text;
    bool dealer_has_ace = false;

    [SerializeField] private GameObject dealer_card_box;

    [SerializeField] private Player player_ref;

    int player_card_val_total = 0;
    [SerializeField] private TMP_Text player_card_val_text;
    bool player_has_ace = false;

    [SerializeField] private GameObject player_card_box;

    [SerializeField] private BetController betcontrol_ref;
    float betsize; //Player's bet
    /// <summary>
    /// Set from BetCheck in BetMade and cleared only by ResetGame.
    /// </summary>
    bool betflag = false; //Use-case flag to allow for panic clicking without doubling or further bets

    //UI Components
    [SerializeField] private GameObject betbutton; //Bet button
    [SerializeField] private GameObject hitbutton; //Hit button
    [SerializeField] private GameObject staybutton; //Stay button
    [SerializeField] private GameObject doublebutton; //Double button
    [SerializeField] private GameObject splitbutton; //Split button
    GameObject lastcard_dealt;//Reference for the last card dealt
    GameObject dealer_tempcard; //Reference for the dealer's last card drawn
    Sprite dealer_tempcard_sprite; //Sprite for the dealer's last card drawn

    [SerializeField] private TMP_Text winnings_text; //Text for amount won.
    [SerializeField] private TMP_Text bet_text; //Text for amount bet.
    [SerializeField] private GameObject betdropdown; //Reference for bet dropdown to access the script components.
    private float total_winnings; //Amount won from bet.

    //For the dealer & player card box to spawn in the sprites
    [SerializeField] private GameObject cardPrefab;

    //Lobby and High Low buttons are grouped together in this script for now
    [SerializeField] private GameObject lobbybutton; //Lobby button
    [SerializeField] private GameObject paytablebutton; //Payouts button
    [SerializeField] private GameObject gameinfobutton; //Game Rules button

    //Start of Asyncronous Methods

    /*
   * The following are for the asynchronous coroutines that allow for delays in code, SPECIFICALLY to draw in the dealer.
   * */

    IEnumerator DealerContinues()
    {
        // The hidden card is shown first, so its value appears before any extra dealer draws.
        RevealDealerFaceDown();

        

        // A dealer 21 ends the round through StopGame with no payout, so the stake already taken
        // stays lost.
        if(!CheckBlackJack(Person.Dealer))
        {
            CheckAces(Person.Dealer); //Count the ace in the first two cards as 11 when that does not bust the hand.
            // The dealer only draws while below the player's total. A tie stops drawing: player 18
            // against dealer 18 pushes.
            while (dealer_card_val_total < player_card_val_total && !CheckBust(dealer_card_val_total))
            {                
                // 1.5 seconds between dealer draws so each card is visible.
                yield return new WaitForSeconds(1.5f);
                DrawCard(Person.Dealer);
                Debug.Log("Dealer continues to deal");
                // Recomputed after each draw because the new card may make an 11-valued ace bust
                // the hand.
                CheckAces(Person.Dealer);
            }
            EvaluateCards();
        }
    }

    //Checks and destroys the card prefabs and updates UI 
    IEnumerator DelayDestroyCards()
    {
        float delay = 3f;
        float delay2 = 0.5f;
        

        // The finished hands stay on screen for 3 seconds before the cleanup.
        yield return new WaitForSeconds(delay);
        //Update the UI first
        UpdateWinText();
        UpdateDealerTotalText();
        UpdatePlayerTotalText();
        //Then destroy the card boxes' children

        for (int i = 0; i < dealer_card_box.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed and every
            // index in this loop stays valid.
            Destroy(dealer_card_box.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < player_card_box.transform.childCount; i++)
        {
            Destroy(player_card_box.transform.GetChild(i).gameObject);
        }

        yield return new WaitForSeconds(delay2);
        
        // Betting comes back half a second after the cards are removed.
        betbutton.SetActive(true);
        betdropdown.SetActive(true);
        lobbybutton.SetActive(true);
    }
   
    //Start the game - Initializes the UI 
    void Start()
    {
        CheckDependencies();
        // This must run before any draw: Deck.DisplayCard picks blackjack card values only in this
        // state.
        game_manager_ref.ChangeState(GameManager.State.BlackJack);
        betbutton.SetActive(true);
        betdropdown.SetActive(true);

        ActivateGameButtons(false);
        UpdateDealerTotalText();
        UpdatePlayerTotalText();
        
        
    }
    
    //Debug function just to spit out current card values
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            ShowCardTotal();
        }
    }

    //Function used to draw cards in either the player or dealer's deck, showing both their respective value adjustments and potential bust.
    private void DrawCard(Person person)
    {
        //First: Create the sprite
        SpriteRenderer card_sprite_render;
        GameObject card_sprite;
        int card_val_drawn = 0;
        card_sprite = Instantiate(cardPrefab);
        card_sprite_render = card_sprite.GetComponent<SpriteRenderer>();

        if (person == Person.Player)
        {
            //Set to card box and in proper position inside box
            card_sprite.transform.SetParent(player_card_box.transform);
            // SetParent keeps the world transform by default, so the local scale is set back to 1
            // inside the box.
            card_sprite.transform.localScale = new Vector3(1f, 1f);
            //Add card and value drawn to corresponding lists
            
            player_card_vals.Add(dealer_ref.DrawCard(card_sprite_render));
            // The value just added is the last in the list.
            card_val_drawn = player_card_vals[player_card_vals.Count - 1];

            //Calculate total amount and reveal if dealt card is an ace or not.
            player_card_val_total += card_val_drawn;
            if (card_val_drawn == 1)
            {
                // Stays true until ResetGame, even if later cards are drawn.
                player_has_ace = true;
            }
            // The player branch ends by refreshing the total text and the card layering.
            UpdatePlayerTotalText();
            RelayerCards(Person.Player);
        }
        else if (person == Person.Dealer)
        {
            //Same thing as player but for dealer
            card_sprite.transform.SetParent(dealer_card_box.transform);
            card_sprite.transform.localScale = new Vector3(1f, 1f);

            
            dealer_card_vals.Add(dealer_ref.DrawCard(card_sprite_render));
            card_val_drawn = dealer_card_vals[dealer_card_vals.Count -1];

            dealer_card_val_total += card_val_drawn;
            if (card_val_drawn == 1)
            {
                dealer_has_ace = true;
            }
            UpdateDealerTotalText();
            RelayerCards(Person.Dealer);
        }
        //String error check
        else
        {
            Debug.LogError("String passed to DrawCard() was not either player or dealer.");
            // The card is removed, and the drawn value stays 0.
            Destroy(card_sprite);
        }

        //Debug statement of type of card drawn.

        Debug.Log(string.Format("{0} just drew a {1}", person, card_val_drawn));
        
        //Update reference to last card drawn
        
        lastcard_dealt = card_sprite;
    }

    //When player presses BET MADE button, this function is called.
    public void BetMade() 
    {
        Debug.Log("Bet Button was Pressed");
        betflag = betcontrol_ref.BetCheck();

        //First check if player has enough balance for current bet.
        if (betflag)
        {
            lobbybutton.SetActive(false);
            betdropdown.SetActive(false);
            // A fresh shuffled 52-card deck is made for every round.
            dealer_ref.GenerateDeck();
            SubtractBet();
            DrawCard(Person.Player);
            DrawCard(Person.Dealer);

            //Note: do not update ace if-statement here - this is not the section to decide player/dealer ace-ness.

            //Store a copy of the dealt sprite and sprite renderer component for later mention.

            dealer_tempcard_sprite = lastcard_dealt.GetComponent<SpriteRenderer>().sprite;
            dealer_tempcard = lastcard_dealt;

            //Now set sprite to card back
            lastcard_dealt.GetComponent<SpriteRenderer>().sprite = cardPrefab.GetComponent<SpriteRenderer>().sprite;

            DrawCard(Person.Player);
            DrawCard(Person.Dealer);


            //Update dealer total text if first face up card is an ace.
            if (dealer_card_vals[1] == 1)
            {
                dealer_card_val_text.text = $"{dealer_card_vals[1]}/{dealer_card_vals[1] + 10}";
            }
            else
            {
                dealer_card_val_text.text = dealer_card_vals[1].ToString();
            }
            
            //Activate all game buttons. Use-case: initial blackjack check that immediately declares victory for player (a push if the dealer has one too).

            if(!CheckBlackJack(Person.Player))
            {
                ActivateGameButtons(true);
                // Compares card values, so a 10 and a K (both 10) keep split available.
                if (player_card_vals[0] != player_card_vals[1])
                {
                    splitbutton.SetActive(false);
                }
            }
            
            
        } //Insufficient funds, UI is updated accordingly.
        else
        {
            Debug.Log("Cannot make a prediction due to insufficient funds");
        }
        
    }

    //Subtracts player bet.
    private void SubtractBet()
    {
        // The stake is read from the dropdown at the moment it is taken.
        betsize = betcontrol_ref.CurrentBetSize;
        player_ref.BalanceChanged(-betsize);
        betbutton.SetActive(false);
    }

    //Activate/deactivate game buttons (hit, stand, double, split)
    private void ActivateGameButtons(bool status)
    {
        hitbutton.SetActive(status);
        staybutton.SetActive(status);
        doublebutton.SetActive(status);
        splitbutton.SetActive(status);
    }

    //Player wishes to draw a card. Disable double and split buttons after this and check if player busts or not.
    public void PlayerHit()
    {
        Debug.Log("Hit Button was Pressed");
        splitbutton.SetActive(false);
        doublebutton.SetActive(false);
        DrawCard(Person.Player);
        // On a bust the stake is not returned. StopGame resets the totals to 0 before the check
        // below runs.
        if(CheckBust(player_card_val_total))
        {
            RevealDealerFaceDown();
            Debug.Log("PLAYER BUSTED");
            StopGame();
            
        }
        // 21 reached by hitting pays twice the bet in CheckBlackJack.
        CheckBlackJack(Person.Player);
    }

    //Player ends player's turn.
    public void PlayerStand()
    {
        Debug.Log("Stand Button was Pressed");

        // Must run once per hand. The player branch adds 10 to the running total rather than
        // recomputing it.
        CheckAces(Person.Player); //Incase player has two aces to show in UI text.
        Debug.Log(string.Format("Players final value: {0}", player_card_val_total));
        StartCoroutine(DealerContinues()); //Start coroutine for dealer to continue to draw cards
        ActivateGameButtons(false); 
    }

    //Player doubles bet and draws an extra card.
    public void PlayerDouble()
    {
        Debug.Log("Double Button was Pressed");
        // BetCheck compares the balance with the dropdown bet, which equals the stake because the
        // dropdown is hidden during the round.
        if(betcontrol_ref.BetCheck())
        {
            SubtractBet();
            // SubtractBet reset betsize to the dropdown bet, so a bet of 5 takes 5 more and
            // becomes 10.
            betsize += betsize; //Effectively doubling the bet size.
            UpdateBetText();
            DrawCard(Person.Player);
            ActivateGameButtons(false);
            // Turns an ace to 11 first, so A, 5 and a drawn 5 reach 21 and win.
            CheckAces(Person.Player);
            // CheckBlackJack has already paid and reset the round on 21.
            if (CheckBlackJack(Person.Player)) return;
            if (CheckBust(player_card_val_total))
            {
                Debug.Log("PLAYER BUSTED");
                RevealDealerFaceDown();
                StopGame();
                
            }
            else
            {
                Debug.Log(string.Format("Players final value: {0}", player_card_val_total));
                StartCoroutine(DealerContinues()); 
            }
        }
        else
        {
            Debug.Log("Insufficient funds to double");
            doublebutton.SetActive(false);
        }
        
    }
    //Split is not available in this game; only logs the button press.
    public void PlayerSplit()
    {
        Debug.Log("Split Button was Pressed");
    }

    //Self-explanatory - reveals facedown card when player busts or dealer stands.
    private void RevealDealerFaceDown()
    {

        // Only valid after BetMade has stored dealer_tempcard.
        dealer_tempcard.GetComponent<SpriteRenderer>().sprite = dealer_tempcard_sprite;
        UpdateDealerTotalText();
    }

    /// <summary>
    /// Returns true when the hand makes 21 counting an ace as 1 or 11. A player 21 is paid and the
    /// round reset here.
    /// </summary>
    private bool CheckBlackJack(Person person)
    {
        int possible_card_val_total = 0;
        //Player's hand
        if(person == Person.Player)
        {
            if (player_has_ace)
            {
                possible_card_val_total = player_card_val_total + 10;
            }
            if (player_card_val_total == 21 || possible_card_val_total == 21)
            {
                // Payouts include the returned stake. A bet of 10 gets 25 for two cards and 20
                // after a hit or a double.
                float winnings = (betsize * 1.5f) + betsize; //A natural blackjack pays 3:2.
                if (player_card_vals.Count > 2) winnings = betsize * 2; //21 after a hit or a double is an ordinary win.
                else if (dealer_has_ace && dealer_card_val_total == 11) { winnings = betsize; RevealDealerFaceDown(); } //Dealer's natural blackjack pushes.
                PlayerWon(winnings);
                Debug.Log("PLAYER BLACKJACK");
                player_card_val_text.text = "21";
                StopGame();
                return true;
            }
        }
        //Dealer's
        else if (person == Person.Dealer)
        {
            if (dealer_has_ace)
            {
                possible_card_val_total = dealer_card_val_total + 10;
            }
            if (dealer_card_val_total == 21 || possible_card_val_total == 21)
            {
                Debug.Log("DEALER BLACKJACK");
                dealer_card_val_text.text = "21";
                // No payout on a dealer 21, so the player only loses the stake.
                StopGame();
                return true;
            }
        }
        else
        {
            Debug.LogError("CheckBlackJack() parameter invalid. Please correct.");
            return false;
        }

        return false;
        
    }

    //Check bust.
    private bool CheckBust(int card_total)
    {
        // Exactly 21 is not a bust.
        if(card_total > 21)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    //Counts an ace as 11 when that does not bust the hand, and shows both totals.
    private void CheckAces(Person person)
    {
        if (person == Person.Dealer)
        {
            if (dealer_has_ace)
            {
                // Rebuilt from the card list each call, since a previous call may already have
                // added 10. A, 6 gives 7, then 17.
                dealer_card_val_total = dealer_card_vals.Sum(); //Ace counted as 1 again, as a new card may have been drawn.
                int ace_high_total = dealer_card_val_total + 10;
                Debug.Log($"Dealer first choice for total: {dealer_card_val_total}");
                Debug.Log($"Dealer second choice for total: {ace_high_total}");
                if (ace_high_total <= 21)
                {
                    Debug.Log($"Dealer choosing {ace_high_total} over {dealer_card_val_total}");
                    dealer_card_val_total = ace_high_total;
                }
                dealer_card_val_text.text = $"{dealer_card_val_total}/{ace_high_total}";
            }
        }
        else if (person == Person.Player)
        {
            if (player_has_ace)
            {
                // Unlike the dealer branch, this adds to the running total rather than recomputing
                // from the list.
                int ace_high_total = player_card_val_total + 10;
                Debug.Log($"Player first choice for total: {player_card_val_total}");
                Debug.Log($"Player second choice for total: {ace_high_total}");
                if (ace_high_total <= 21)
                {
                    Debug.Log($"Player choosing {ace_high_total} over {player_card_val_total}");
                    player_card_val_total = ace_high_total;
                }
                player_card_val_text.text = $"{player_card_val_total}/{ace_high_total}";
            }
        }
        else
        {
            Debug.LogError("CheckAces() parameter invalid. Please correct.");
        }
    }

    //Final set of evaluations. Helper function.
    private void EvaluateCards()
    {
        // A win returns the stake plus an equal amount: a bet of 5 pays 10. A tie returns only the
        // 5.
        float winnings = betsize * 2;

        if(CheckBust(dealer_card_val_total))
        {
            Debug.Log("DEALER BUSTED");
            PlayerWon(winnings);
        }
        else if (player_card_val_total > dealer_card_val_total)
        {
            PlayerWon(winnings);
        }
        else if(player_card_val_total < dealer_card_val_total)
        {
            Debug.Log("PLAYER LOST - Try Again.");
            // On a loss nothing is paid, since the stake was taken when the bet was made.
            StopGame();
        }
        else if(player_card_val_total == dealer_card_val_total)
        {
            PlayerWon(betsize);
        }
        
        
    }

    //Player's victory only has two use cases - pushing (tie) or actually winning.
    private void PlayerWon(float potential_winnings)
    {
        total_winnings = potential_winnings;
        // A push is detected by amount alone: any payout equal to the stake logs as PUSH.
        if(potential_winnings == betsize)
        {
            Debug.Log("PUSH");
        }
        else
        {
            Debug.Log("PLAYER WIN");
        }
        Debug.Log(string.Format("Player won: ${0}", potential_winnings));
        UpdateWinText();
        // Adds the full payout. The stake was subtracted earlier in SubtractBet.
        player_ref.BalanceChanged(potential_winnings);
        StopGame();
    }

    //For when player loses, busts, or game is ended in some capacity.
    private void StopGame()
    {
        ActivateGameButtons(false);
        ResetGame(); 
    }

    //Updates the UI displayed text
    private void UpdateWinText()
    {
        string total_win_toString = total_winnings.ToString("F2");
        winnings_text.text = $"${total_win_toString}";
    }
    private void UpdateBetText()
    {
        string current_bet_toString = betsize.ToString("F2");
        bet_text.text = $"${current_bet_toString}";
    }

    //Resets all components to original state. CRITICAL FOR CORRECT FUNCTIONAL GAMEPLAY LOOP.
    private void ResetGame()
    {
        total_winnings = 0;
        // After a double this puts the bet text back to the dropdown bet.
        betsize = betcontrol_ref.CurrentBetSize;
        UpdateBetText();
        betflag = false;
        // New lists and zeroed totals take effect at once. The card sprites are only removed later
        // by DelayDestroyCards.
        dealer_card_vals = new List<int>();
        player_card_vals = new List<int>();
        dealer_card_val_total = 0;
        player_card_val_total = 0;
        dealer_has_ace = false;
        player_has_ace = false;
        StartCoroutine(DelayDestroyCards());
        
        
        
    }

    //Debug function to show total of each player's hand.
    private void ShowCardTotal()
    {
        Debug.Log($"Player currently has a total of:  {player_card_val_total}");
        Debug.Log($"Dealer currently has a total of: {dealer_card_val_total}");
    }

    //Sets the sorting order of the card sprites in a card box.
    private void RelayerCards(Person person)
    {
        int child_count = 0;
        if(person == Person.Player)
        {
            child_count = player_card_box.transform.childCount;
            Debug.Log($"Player has {child_count} children");
            for (int i = 0; i <= child_count - 1; i++)
            {
                // Earlier player cards draw on top: 3 cards get orders 3, 2 and 1.
                player_card_box.transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = child_count - i;
            }
        }
       else if(person == Person.Dealer)
        {
            child_count = dealer_card_box.transform.childCount;
            Debug.Log($"Dealer has {child_count} children");
            for (int i = 0; i <= child_count - 1; i++)
            {
                // Later dealer cards draw on top: 3 cards get orders 0, 1 and 2.
                dealer_card_box.transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = i;
            }
        }
        else
        {
            Debug.LogError("String given to function RelayerCards() is not valid. Please review.");
        }
    }

    //Updates player total text accordingly to wheter ace has been dealt or not.
    private void UpdatePlayerTotalText()
    {
        if (player_has_ace)
        {
            // Shows the low and high totals, so A and 6 shows "7/17".
            player_card_val_text.text = $"{player_card_val_total}/{player_card_val_total + 10}";
        }
        else
        {
            player_card_val_text.text = player_card_val_total.ToString();
        }
    }

    //Updates dealer total text accordingly to wheter ace has been dealt or not.
    private void UpdateDealerTotalText()
    {
        if (dealer_has_ace)
        {
            dealer_card_val_text.text = $"{dealer_card_val_total}/{dealer_card_val_total + 10}";
        }
        else
        {
            dealer_card_val_text.text = dealer_card_val_total.ToString();
        }
    }

    //Get all components preemptively if none are already given.
    private void CheckDependencies()
    {
        if (game_manager_ref == null)
        {
            game_manager_ref = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        if (player_ref == null)
        {
            player_ref = GameObject.Find("Player").GetComponent<Player>();
        }
        if (betdropdown == null)
        {
            betdropdown = GameObject.Find("BetDropdown");
        }
        if (betcontrol_ref == null)
        {
            // BetController must sit on the BetDropdown object, and betdropdown must be resolved
            // first.
            betcontrol_ref = betdropdown.GetComponent<BetController>();
        }
        if(dealer_ref == null)
        {
            dealer_ref = GameObject.Find("Dealer").GetComponent<Dealer>();
        }
    }
}
