/*
 * Holds the payout multipliers read by the high-low game and opens or closes the paytable panel,
 * swapping which of its two buttons is shown.
 */
using UnityEngine;

public class Paytable : MonoBehaviour
{
    /// <summary>
    /// Both tables are indexed by card value minus one, so they cover values 1 to 13. For example,
    /// a high guess on a 2 reads highpay_table[1] = 1.1, so a 10.00 bet becomes 11.00.
    /// </summary>
    internal static float[] lowpay_table = {1f, 10.7f, 5.3f, 3.5f, 2.6f, 2.1f, 1.87f, 1.5f, 1.3f, 1.1f, 1.1f, 1.1f, 1.0f};
    internal static float[] highpay_table = {1.0f, 1.1f, 1.1f, 1.1f, 1.3f, 1.5f, 1.87f, 2.1f, 2.6f, 3.5f, 5.3f, 10.7f, 1f};

    [SerializeField] private GameObject paytable_go;
    private bool paytable_status;

    [SerializeField] GameObject paytable_button;
    [SerializeField] GameObject exit_paytable_button;

    void Start()
    {
        paytable_go.SetActive(false);
        paytable_status = false;
    }


    public void SetPaytableActive()
    {
        paytable_go.SetActive(true);
        paytable_status = true;
        paytable_button.SetActive(false);
        exit_paytable_button.SetActive(true);
    }

    public void SetPaytableInactive()
    {
        paytable_go.SetActive(false);
        paytable_status = false;
        paytable_button.SetActive(true);
        exit_paytable_button.SetActive(false);
    }
}
