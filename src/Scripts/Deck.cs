/*
 * Builds a 52-card deck of suit-then-rank string codes, shuffles it in place, and turns a drawn
 * code into a sprite and a numeric value. The value depends on the GameManager state: in HighLow
 * ranks count 1 to 13, while in BlackJack face cards count 10 but still select their own sprite.
 * cardsInDeck counts the cards left and is decremented by the Dealer on each draw.
 */
using System.Collections.Generic;
using UnityEngine;

public class Deck : MonoBehaviour
{
    static string[] suits = { "C", "D", "H", "S" };
    static string[] values = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
    [SerializeField] private Sprite[] clubs_sprites = new Sprite[13];
    [SerializeField] private Sprite[] diamonds_sprites = new Sprite[13];
    [SerializeField] private Sprite[] hearts_sprites = new Sprite[13];
    [SerializeField] private Sprite[] spades_sprites = new Sprite[13];
    [SerializeField] private GameManager game_manager_ref;
    /// <summary>
    /// Set to 52 by InitializeDeck and lowered by one per Dealer.DrawCard; ListOutDeck reads it for
    /// logging.
    /// </summary>
    internal int cardsInDeck;

    // Start is called before the first frame update
    void Start()
    {
        CheckDependencies();
    }

    internal void ListOutDeck(List<string> deck)
    {
        foreach (string card in deck)
        {
            print(card);
        }
        Debug.Log("Amount of cards in deck: " + cardsInDeck);
    }

    internal List<string> InitializeDeck()
    {
        List<string> deck = new List<string>();
        foreach (string suit in suits)
        {
            foreach (string value in values)
            {
                // Codes look like "H10" or "SK"; DisplayCard reads only the first two characters,
                // so a ten is recognised by its leading '1'.
                deck.Add($"{suit}{value}");
            }
        }
        cardsInDeck = deck.Count;
        return deck;
    }

    internal static void ShuffleDeck(List<string> deck)
    {
        for(int i = 0; i < deck.Count; i++)
        {
            string temp = deck[i];
            // The int overload excludes the upper bound, so each slot swaps with a random card
            // from itself to the end, a Fisher–Yates shuffle.
            int random_num = Random.Range(i, deck.Count);
            deck[i] = deck[random_num];
            deck[random_num] = temp;
        }
    }

    internal int DisplayCard(string card, SpriteRenderer card_sprite)
    {
        //First letter is suit
        char card_suit = card[0];
        //Second letter is value
        char card_value = card[1];
        int card_value_real = 0;
        Sprite[] suit_sprites = new Sprite[13];

        switch (card_suit)
        {
            case ('C'):
                suit_sprites = clubs_sprites;
                break;
            case ('D'):
                suit_sprites = diamonds_sprites;
                break;
            case ('H'):
                suit_sprites = hearts_sprites;
                break;
            case ('S'):
                suit_sprites = spades_sprites;
                break;

        }

        if (game_manager_ref.Game_State == GameManager.State.HighLow)
        {
            if (char.IsDigit(card_value))
            {
                if (card_value == '1')
                {
                    card_value_real = 10;
                }
                else
                {
                    // Subtracting '0' converts a digit character to its number, e.g. '7' - '0'
                    // gives 7.
                    card_value_real = card_value - '0';
                }
            }
            else
            {
                card_value_real = card_value switch
                {
                    'A' => 1
                    , 'J' => 11
                    , 'Q' => 12
                    , 'K' => 13
                    , _ => 0
                    , //Error value given
                };
            }
            // Each suit array runs from ace at index 0 to king at 12, so a value of 13 selects
            // index 12.
            card_sprite.sprite = suit_sprites[card_value_real - 1];

        }

        else if(game_manager_ref.Game_State == GameManager.State.BlackJack)
        {
            // Separates the returned blackjack value from the rank used to pick the sprite: a
            // queen returns 10 but shows sprite index 11.
            int card_value_letter = 0;

            if(char.IsDigit(card_value))
            {
                if (card_value == '1')
                {
                    card_value_real = 10;
                    card_value_letter = card_value_real;
                }
                else
                {
                    card_value_real = card_value - '0';
                    card_value_letter = card_value_real;
                }
            }
            else
            {
                
                card_value_real = card_value switch
                {
                    'A' => 1,
                    'J' => 10,
                    'Q' => 10,
                    'K' => 10,
                    _ => 0,
                    //Error value given
                };
                card_value_letter = card_value switch
                {
                    'A' => 1,
                    'J' => 11,
                    'Q' => 12,
                    'K' => 13,
                    _ => 0,
                    //Error value given
                };
            }
            card_sprite.sprite = suit_sprites[card_value_letter - 1];
        }

        
        // Stays 0, with the sprite untouched, in any state other than HighLow or BlackJack.
        return card_value_real;
    }

    private void CheckDependencies()
    {
        // Runs unconditionally, replacing any reference assigned in the Inspector.
        game_manager_ref = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
}
