using TMPro;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    //All avaliable Games
    public enum State
    {
        Lobby,
        HighLow,
        BlackJack,
        FiveCardPoker,
        SevenCardPoker
    }

    //Current selected game
    State game_state;
    [SerializeField] private TMP_Text game_title;

    //Getter for the current selected game
    public State Game_State { get { return game_state; }}

    // Start is called before the first frame update
    void Start()
    {
        CheckDependencies();
    }

    //Function to change the state of the game and text of the title.
    internal void ChangeState(State state_name)
    {
        game_state = state_name;
        Debug.Log(string.Format("Game State: {0}", game_state));
        // Checked here too, since another script's Start may call ChangeState before this Start
        // has run.
        CheckDependencies();
        ChangeGameText();
    }

    //Change the title to the new state.
    private void ChangeGameText()
    {
        // FiveCardPoker and SevenCardPoker leave the title unchanged.
        switch (game_state)
        {
            case (State.HighLow):
                game_title.text = "High Low";
                break;
            case (State.BlackJack):
                game_title.text = "Blackjack";
                break;
            case (State.Lobby):
                game_title.text = "Lobby";
                break;
        }
    }

    //Checks and preemptively gets components
    private void CheckDependencies()
    {
        if(game_title == null)
        {
            game_title = GameObject.Find("Game Title Text (TMP)").GetComponent<TMP_Text>();
        }
    }
}
