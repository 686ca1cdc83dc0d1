/*
 * Class used to handle the lobby of the game
 * Consists of logic to set up the persistent objects and load into game scenes
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class Lobby : MonoBehaviour
{
    [SerializeField] private GameManager game_manager_ref;
    [SerializeField] private Player player_ref;

    [SerializeField] private GameObject persistentobj_ref;

    /// <summary>
    /// References are filled in before ChangeState so that it is not called on a field left empty
    /// in the Inspector.
    /// </summary>
    void Start()
    {
        CheckDependencies();

        game_manager_ref.ChangeState(GameManager.State.Lobby);
    }

    public void LoadHighLow()
    {
        DontDestroy();
        SceneManager.LoadScene("HighLow");
    }
    public void LoadBlackJack()
    {
        DontDestroy();
        SceneManager.LoadScene("BlackJack");
    }
    /// <summary>
    /// Must run before each LoadScene call, because loading a scene by name replaces the current
    /// one and would unload these objects along with the lobby.
    /// </summary>
    private void DontDestroy()
    {
        DontDestroyOnLoad(game_manager_ref);
        DontDestroyOnLoad(player_ref);
        DontDestroyOnLoad(persistentobj_ref);
    }
    /// <summary>
    /// Fields set in the Inspector are kept, and only the empty ones are looked up by exact
    /// GameObject name.
    /// </summary>
    private void CheckDependencies()
    {
        if (game_manager_ref == null) { game_manager_ref = GameObject.Find("GameManager").GetComponent<GameManager>(); }
        if (player_ref == null) { player_ref = GameObject.Find("Player").GetComponent<Player>(); }
        if (persistentobj_ref == null) { persistentobj_ref = GameObject.Find("PersistentObjects"); }
    }
}
