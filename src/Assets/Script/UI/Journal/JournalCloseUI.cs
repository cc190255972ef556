/*
 * The journal's close button. Init shows it, enables the close image only for mouse input and sets
 * up the roll state; it must run before Loop. While the journal is not closed, Loop passes the
 * image to HideIfKeyboard and runs the roll logic. CheckClick closes the journal and plays a
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JournalCloseUI : RollButtonUI
{
  public Image closeImg;

  public void Init() {
    gameObject.SetActive(true);
    // The image is enabled only when the controller type is MOUSE; for any other controller it
    // starts disabled.
    closeImg.enabled = GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.MOUSE;

    InitRoll();
  }

  public void Loop() {
    Journal journal = GameController.GetInstance().GetJournal();
    if (!journal.IsClosed()) {
      HideIfKeyboard(closeImg);
      LoopRoll();
    }
  }

  public void Resume() {
    over.gameObject.SetActive(false);
    isOver = false;
  }

  public override void CheckClick() {
    GameController gameController = GameController.GetInstance();
    InputsController inputsController = gameController.GetInputsController();
    Journal journal = gameController.GetJournal();
    // IsOpened is tested here, while Loop and IsDisplayed test !IsClosed, so a click only counts
    // in the opened state. It is also ignored while the cursor is off.
    if (journal.IsOpened() && !inputsController.IsCursorOff() && inputsController.OnUiClic()) {
      gameController.PlayGlobalSound("Play_journal_close");
      journal.Close();
    }
  }

  public override bool IsDisplayed() {
    Journal journal = GameController.GetInstance().GetJournal();
    return !journal.IsClosed();
  }

  public override InteractiveCursorType GetCursorType() {
    return InteractiveCursorType.BUTTON;
  }

  public override AbstractRuneTip GetRuneTip() {
    return null;
  }

  /// <summary>
  /// Hover is refused while any drag is in progress.
  /// </summary>
  public override bool CanOver() {
    GameController gameController = GameController.GetInstance();
    InputsController inputController = gameController.GetInputsController();
    return !inputController.IsDragging();
  }

  public override bool ForceCusorOn() {
    return true;
  }

  public override string GetOverSoundEvent() {
    return "Play_generic_hover";
  }

  public override bool DisplayToolTip() {
    return false;
  }
}
