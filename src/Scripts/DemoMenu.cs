/*
 * Logs a message when the demo menu button is pressed.
 */
using UnityEngine;


public class DemoMenu : MonoBehaviour
{
    public void DemoMenuPressed()
    {
        Debug.Log("Demo Menu Button was pressed.");
    }
}
