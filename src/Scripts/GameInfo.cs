/*
 * Logs a message when the game info button is pressed.
 */
using UnityEngine;

public class GameInfo : MonoBehaviour
{
    public void GameInfoButtonPressed()
    {
        Debug.Log("Game Info Button was pressed.");
    }
}
