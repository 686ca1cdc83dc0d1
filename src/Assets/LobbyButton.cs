/*
 * Returns to the lobby by destroying the objects kept alive across scenes, then loading the Lobby
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class LobbyButton : MonoBehaviour
{
    public void GoToLobby()
    {
        Destroy(GameObject.Find("Player"));
        Destroy(GameObject.Find("GameManager"));
        Destroy(GameObject.Find("PersistentObjects"));
        SceneManager.LoadScene("Lobby");
    }
}
