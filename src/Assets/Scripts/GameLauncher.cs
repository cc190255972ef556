/*
 * Forwards a launch request to the assigned AbstractGameLauncher implementation.
 */
using UnityEngine;

public class GameLauncher : MonoBehaviour
{    
    public AbstractGameLauncher gameLauncher;

    public void TryLaunchGame()
    {
        gameLauncher.TryLaunchGame();
    }
}
