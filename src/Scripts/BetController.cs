using TMPro;
using UnityEngine;

/// <summary>
/// Holds the bet size chosen in the dropdown. Other scripts read it through CurrentBetSize.
/// </summary>
public class BetController : MonoBehaviour
{
    //All bets should be described here. All bet sizes available.
    float[] BetSizes = { 1f, 5f, 10f };
    /// <summary>
    /// Static, so every instance of this script shares one bet size.
    /// </summary>
    static float currentBetSize; //Current selected bet size.
    [SerializeField] private GameObject bet_dropdown;
    [SerializeField] private TMP_Text bet_text;
    [SerializeField] private Player player_ref;
    [SerializeField] private GameManager gamemanager_ref;

    //Getter for bet size for different scripts
    public float CurrentBetSize { get { return currentBetSize; } }
    // Start is called before the first frame update
    void Start()
    {
        CheckDependencies();
        BetScriptInitialization();
    }

    // Update is called once per frame
    void Update()
    {
        // This runs every frame, but each lookup only happens while its field is null.
        CheckDependencies();
    }

    //Check whether player can afford the bet or not.
    internal bool BetCheck()
    {
        // A balance equal to the bet passes, so a balance of 5 can place a bet of 5.
        if (player_ref.Balance >= currentBetSize)
        {
            Debug.Log("SUCCESS - Player has enough money to bet.");
            return true;
        }
        else
        {
            Debug.Log("Insufficient Funds");
            return false;
        }
    }

    //Displays new bet text on screen
    private void UpdateBetText()
    {
        // F2 always gives two decimals, so a bet of 5 shows as "$5.00".
        string bet_toString = currentBetSize.ToString("F2");
        bet_text.text = $"${bet_toString}";
    }

    //Listener for any changes to the dropdown.
    //Will reset the currentbetsize and call another function to update the on-screen text.
    public void BetValueChanged()
    {
        int index = bet_dropdown.GetComponent<TMP_Dropdown>().value;
        
        // The dropdown's option order must match BetSizes. Option 1 gives 5, and an index past 2
        // throws IndexOutOfRangeException.
        currentBetSize = BetSizes[index];
        UpdateBetText();

        Debug.Log(string.Format("Bet size changed - Option #{0} - ${1} ", index, currentBetSize));
    }

    //Initializes the current bet size and calls a function to update the on-screen text.
    private void BetScriptInitialization()
    {
        currentBetSize = BetSizes[0];
        UpdateBetText();
    }

    //Checks and pre-emptively fills needed components before gathering from gameworld.
    private void CheckDependencies()
    {
        if (gamemanager_ref == null)
        {
            // The GameManager is looked for on this same GameObject. The other references are
            // found by name in the scene.
            gamemanager_ref = gameObject.GetComponent<GameManager>();
        }
        if (bet_text == null)
        {
            // GameObject.Find only sees active objects and returns null otherwise, so GetComponent
            // here would then throw.
            bet_text = GameObject.Find("Bet Text").GetComponent<TMP_Text>();
        }
        if (player_ref == null)
        {
            player_ref = GameObject.Find("Player").GetComponent<Player>();
        }
        if (bet_dropdown == null)
        {
            bet_dropdown = GameObject.Find("BetDropdown");
        }
    }
}
