using UnityEngine;
using UnityEngine.UI;

//<summary>
//UI for close zoom
//</summary>
public class CloseZoomUI : RollButtonUI {
  public Image closeImg = null;
  private Animator animator = null;
  private bool onZoom = false;

  //<summary>
  //Init UI
  //</summary>
  public void Init() {
    // The object is active while Init runs and is hidden again at the end. Only SetOnZoom(true)
    // shows it.
    gameObject.SetActive(true);
    // The close image is enabled or disabled once, from the controller type at Init time.
    closeImg.enabled = GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.MOUSE;
    animator = GetComponent<Animator>();
    animator.enabled = true;
    onZoom = false;
    InitRoll();
    gameObject.SetActive(false);
  }

  //<summary>
  //Manage behaviour per frame
  //</summary>
  public void Loop() {
    // Rolling and keyboard hiding run only while zoomed with the journal closed.
    if (GameController.GetInstance().GetJournal().IsClosed() && onZoom) {
      HideIfKeyboard(closeImg);
      LoopRoll();
    }
  }

  //<summary>
  //Resume position
  //</summary>
  public void Resume() {
    over.gameObject.SetActive(false);
    isOver = false;
  }

  //<summary>
  //Check if button is clicked
  //</summary>
  public override void CheckClick() {
    if (onZoom) {
      GameController gameController = GameController.GetInstance();
      InputsController inputController = gameController.GetInputsController();

      // Quitting the spot needs the journal closed, a visible cursor and a UI click.
      if (gameController.GetJournal().IsClosed() && !inputController.IsCursorOff() && inputController.OnUiClic()) {
        HumanoidMove playerHuman = gameController.GetPlayerController().GetHumanoid();
        playerHuman.GetCurrentSpot().Quit(playerHuman);
      }
    }
  }

	//<summary>
  //Check if we are on zoom
  //<paramref name="newOnZoom">True if we are on zoom</paramref>
  //</summary>
  public void SetOnZoom(bool newOnZoom) {
    onZoom = newOnZoom;

    if (onZoom) {
      InitRoll();
      gameObject.SetActive(true);
    } else {
      // Leaving the zoom plays "Out" without deactivating the object; Hide is what deactivates it.
      // The animator must already be set by Init.
      animator.SetTrigger("Out");
    }
  }

	//<summary>
  //Check if we are on zoom
  //<return>True if we are on zoom</return>
  //</summary>
  public bool IsOnZoom() {
    return onZoom;
  }

  //<summary>
  //Check if UI is displayed
  //</summary>
  //<return>Return true if UI is displayed</return>
  public override bool IsDisplayed() {
    // Goes false as soon as SetOnZoom(false) is called, even while "Out" is still playing.
    return onZoom;
  }

  //<summary>
  //Return cursor type on this
  //</summary>
  //<returns>Return cursor type or null if no cursor on this</returns>
  public override InteractiveCursorType GetCursorType() {
    return InteractiveCursorType.BUTTON;
  }

  //<summary>
  //Return tip of this if exist
  //</summary>
  //<returns>Return tip or null if not exist</returns>
  public override AbstractRuneTip GetRuneTip() {
    return null;
  }

  //<summary>
  //Check if touch input can append on this
  //</summary>
  //<returns>Return true if touch input can append on this</returns>
  public override bool CanOver() {
    // The button cannot be hovered while a drag is in progress.
    return ! GameController.GetInstance().GetInputsController().IsDragging();
  }

  //<summary>
  //Return true if cursor must be displayed even if not over
  //</summary>
  //<returns>Return true if the cursor can't be hidden</returns>
  public override bool ForceCusorOn() {
    return false;
  }

  //<summary>
  //Return the sound event when the cursor is over
  //</summary>
  //<returns>Return the sound event when the cursor is over</returns>
  public override string GetOverSoundEvent() {
    return "Play_generic_hover";
  }

  //<summary>
  //Hide UI
  //</summary>
  public void Hide() {
    gameObject.SetActive(false);
    ForceExit();
  }

  //<summary>
  //Return true if tootle should be diplayed
  //</summary>
  //<returns>Return true or false</returns>
  public override bool DisplayToolTip() {
    return false;
  }
}
