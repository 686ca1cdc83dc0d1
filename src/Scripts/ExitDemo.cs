/*
 * Logs the click, then quits the running application.
 */
using UnityEngine;

public class ExitDemo : MonoBehaviour
{
    public void ExitDemoClicked()
    {
        Debug.Log("Exit Demo Button Has Been Clicked");
        Application.Quit();
    }
}
