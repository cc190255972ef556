using UnityEngine;
using UnityEngine.UI;

//<summary>
//Unplugged UI. Show a tuto to use keyboard. There is one UnpluggedUI in the game. It works like a singleton
//</summary>
public class UnpluggedUI : MonoBehaviour, AbstractPadUI {
  public I18nText[] i18nTexts = null;
  public Image[] padImgs = null;
  public Image defaultImg = null;
  private bool needQuitPause = false;

  //<summary>
  //Init UI
  //</summary>
  public void Init() {
    AbstractPlateform plateformController = GameController.GetInstance().GetPlateformController();
    I18nType i18n = plateformController.GetOptions().i18n;

    // Activated only while the texts initialise, then hidden.
    gameObject.SetActive(true);

    foreach (I18nText i18nText in i18nTexts) {
      i18nText.Init(i18n, plateformController.GetI18nPlateformType());
    }

    needQuitPause = false;
    gameObject.SetActive(false);
  }

  //<summary>
  //Check if controller is plugged
  //</summary>
  public void Loop() {
    if (gameObject.activeSelf) {
      // While shown, the UI closes itself once the controller type is back to MOUSE.
      if (GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.MOUSE) {
        Hide();
      }
    } else {
      GameController gameController = GameController.GetInstance();
      if (gameController.GetPlateformController().UseGenericPadForUnpluggedUI()) {
        defaultImg.gameObject.SetActive(true);
        for (int i = 0 ; i < padImgs.Length ; i++) {
          padImgs[i].gameObject.SetActive(false);
        }
      } else {
        int imageId = gameController.GetInputsController().GetControllerImageId();
        defaultImg.gameObject.SetActive(false);
        for (int i = 0 ; i < padImgs.Length ; i++) {
          // The image index must equal the controller image id. An id outside padImgs shows no
          // image.
          padImgs[i].gameObject.SetActive(imageId == i);
        }
      }
    }
  }

  //<summary>
  //Show UI
  //</summary>
  public void Show() {
    GameController gameController = GameController.GetInstance();
    AbstractPlateform plateformController = GameController.GetInstance().GetPlateformController();
    I18nType i18n = plateformController.GetOptions().i18n;

    // Pause is entered only if the game is not already paused. needQuitPause records this, so Hide
    // exits only a pause this UI started.
    if (! gameController.GetPauseController().InPause()) {
      gameController.GetPauseController().EnterPause(false, false, true);
      needQuitPause = true;
    }

    foreach (I18nText i18nText in i18nTexts) {
      i18nText.Translate(i18n, plateformController.GetI18nPlateformType());
    }

    gameObject.SetActive(true);
  }

  //<summary>
  //Hide UI
  //</summary>
  public void Hide() {
    GameController gameController = GameController.GetInstance();

    gameObject.SetActive(false);

    if (needQuitPause) {
      gameController.GetPauseController().ExitPause();
      needQuitPause = false;
    }
  }

  //<summary>
  //Check if UI is opened
  //</summary>
  public bool IsOpen() {
    return gameObject.activeSelf;
  }

  //<summary>
  //Do nothing
  //</summary>
  public AbstractUIBrowser GetBrowser() {
    // This UI has no browser; callers get null.
    return null;
  }

  //<summary>
  //Return the browser id
  //</summary>
  public int GetBrowserId() {
    // The instance id is distinct for each object, so it can identify this UI.
    return GetInstanceID();
  }

  //<summary>
  //Do nothing
  //</summary>
  public System.Collections.Generic.IEnumerable<BulleTradUI> GetBulles() {
    // This UI has no bulles; callers get null.
    return null;
  }
}
