/// <summary>
/// PNJ whose ForceQuit stops the player's current cinematic spot.
/// </summary>
public class PNJGhost : PNJ
{
    public void ForceQuit()
    {
        GameController.GetInstance().GetPlayerController().StopCinematicSpot();
    }
}
