// Stand-in for the game's push notification tags: nothing is sent; each tag is written to the log.
using UnityEngine;

public class GameThriveController
{
    static GameThriveController mainController;

    public static GameThriveController MainController
    {
        get { return mainController ?? (mainController = new GameThriveController()); }
    }

    public void SendTag(GameThriveTagSet tag, object value)
    {
        Debug.Log("Push tag: " + tag + " = " + value);
    }
}
