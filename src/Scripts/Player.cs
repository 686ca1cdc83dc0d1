using TMPro;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// The balance every session starts with.
    /// </summary>
    float balance = 10.00f;
    [SerializeField] private TMP_Text balance_text;
    public float Balance {  get { return balance; } }
    // Start is called before the first frame update
    void Start()
    {
        CheckDependencies();
        UpdateBalanceText();
    }

    void Update()
    {
        CheckDependencies();
        // BalanceChanged never touches the text, so this per-frame check is what refreshes the
        // display.
        CheckBalanceProjection();
    }

    //Checks for any changes in the balance. Always changes the balance after.
    internal void BalanceChanged(float amountchanged)
    {
        // No lower bound here. Callers check affordability through BetController.BetCheck first.
        balance += amountchanged;
        Debug.Log($"Balance changed by {amountchanged}");
        Debug.Log($"NEW BALANCE: ${balance}");
    }

    //Text for the balance always shows up to two decimal places. 
    private void UpdateBalanceText()
    {
        string balance_toString = balance.ToString("F2");
        balance_text.text = $"${balance_toString}";
    }

    //In case text does not match balance.
    private void CheckBalanceProjection()
    {
        if (balance_text.text != balance.ToString())
        {
            UpdateBalanceText();
        }
    }

    //Preemptively get all components to prevent null errors.
    private void CheckDependencies()
    {
        if (balance_text == null)
        {
            balance_text = GameObject.Find("Balance Text").GetComponent<TMP_Text>();
        }
    }
}
