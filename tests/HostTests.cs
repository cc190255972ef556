using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void NewGameFromTitleMovesThePlayerOnClick()
    {
        Boot.Start();
        Assert.True(GameController.GetInstance() == null);
        Boot.Run("accept; frames 60");
        GameController game = GameController.GetInstance();
        Assert.True(game.GetPlaceController().IsOnTitleScreen());
        Assert.True(game.GetUIController().mainMenu.WaitPressButton());

        Boot.Run("click 960 540; click 960 640; click 960 760; click 960 540; frames 120");
        Assert.False(game.GetPlaceController().IsOnTitleScreen());
        Vector3 start = game.GetPlayerController().GetHumanoid().transform.position;

        Boot.Run("click 1200 700; frames 120");
        Vector3 end = game.GetPlayerController().GetHumanoid().transform.position;
        Assert.True(end.z - start.z > 5f);
    }
}
