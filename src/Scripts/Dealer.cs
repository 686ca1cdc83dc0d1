/*
 * Keeps the current game's shuffled deck and deals from its front. GenerateDeck must run before
 * DrawCard; each draw removes one card, lowers the Deck's counter and lets the Deck set the sprite
 * and return the card's value.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dealer : MonoBehaviour
{
    List<string> deck;
    [SerializeField] private Deck deck_ref;

    // Start is called before the first frame update
    void Start()
    {
        CheckDependencies();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            deck_ref.ListOutDeck(deck);
        }
    }

    internal void DealerShuffle()
    {
        Deck.ShuffleDeck(deck);
    }

    internal void GenerateDeck()
    {
        deck = deck_ref.InitializeDeck();
        DealerShuffle();
    }

    internal int DrawCard(SpriteRenderer card_sprite)
    {
        // An emptied deck throws here; GenerateDeck refills it with 52 cards.
        string card_drawn = deck[0];
        Debug.Log("Current Card Drawn is " + card_drawn);
        deck.RemoveAt(0);
        deck_ref.cardsInDeck -= 1;
        return deck_ref.DisplayCard(card_drawn, card_sprite);
    }

    private void CheckDependencies()
    {
        if (deck_ref == null)
        {
            deck_ref = GameObject.Find("Deck").GetComponent<Deck>();
        }
    }
}
