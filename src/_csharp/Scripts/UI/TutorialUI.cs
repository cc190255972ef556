using UnityEngine;

//<summary>
//Tutorial UI. Shows the contextual tutorials according to the player progression
//</summary>

[System.Serializable]
public class TutorialUI {
  /// <summary>
  /// The states follow the player's progression. HAS_ANNOTATION has no element of its own, so
  /// nothing is shown in that state.
  /// </summary>
  public enum TutorialState {NO_JOURNAL, HAS_ANNOTATION, WAIT_FIRST_VALID, AFTER_FIRST_VALID, INVENTORY, COMBINE, LINKED, END};

  // Members
  public TutorialElementUI noJournalTuto = null;                  // Tuto explaining how to open the journal
  public TutorialElementUI waitFirstValidTuto = null;             // Tuto explaining how to close the journal and validate the first rune
  public TutorialElementUI afterFirstValidTuto = null;            // Tuto explaining how to access to the inventory UI
  public TutorialElementUI linkedTuto = null;                     // Tuto explaining how to move on the visual linked page
  public TutorialElementUI inventoryTuto = null;                  // Tuto explaining how to open the inventory
  public TutorialElementUI combineTuto = null;                    // Tuto explaining how to use the cellar key
  public Sprite[] buttonsAction = null;                           // Buttons action images order by platform
  public Sprite[] buttonsCancel = null;                           // Buttons cancel images order by platform
  public Sprite[] buttonsJournal = null;                          // Buttons journal images order by platform
  public Sprite[] buttonsInventory = null;                        // Buttons inventory images order by platform
  public Sprite[] buttonsClues = null;                            // Buttons clues images order by platform
  private TutorialState state = TutorialState.NO_JOURNAL;         // Current tutorial state
  /// <summary>
  /// Set whenever the tutorials are hidden behind the annotation UI or the virtual keyboard. The
  /// next PlaySound call consumes it.
  /// </summary>
  private bool skipNextSound = false;                             // Skip sound once, to avoid sound that appear after game starting

  //<summary>
  //Init all elements
  //</summary>
  public void Init() {
    AbstractPlateform plateformController = GameController.GetInstance().GetPlateformController();
    I18nType i18n = plateformController.GetOptions().i18n;

    noJournalTuto.Init(i18n, plateformController.GetI18nPlateformType());
    waitFirstValidTuto.Init(i18n, plateformController.GetI18nPlateformType());
    afterFirstValidTuto.Init(i18n, plateformController.GetI18nPlateformType());
    linkedTuto.Init(i18n, plateformController.GetI18nPlateformType());
    inventoryTuto.Init(i18n, plateformController.GetI18nPlateformType());
    combineTuto.Init(i18n, plateformController.GetI18nPlateformType());

    state = TutorialState.NO_JOURNAL;
    skipNextSound = false;

    // Elements start hidden. Loop shows the one for the current state once nothing else is open.
    Hide();
  }

  //<summary>
  //Check data and start the good tuto
  //</summary>
  public void Resume(Journal journal) {
    GameController gameController = GameController.GetInstance();
    AbstractPlateform plateformController = gameController.GetPlateformController();

    skipNextSound = false;

    if (journal != null) {
      LanguageController languageController = gameController.GetLanguageController();

      // If we are on the linked page
      if (journal.IsOnLinkedPage() && ! languageController.HasValidatedLinkedRunes()) {
        state = TutorialState.LINKED;
      }

      // If there is no more tuto to do
      else if (languageController.HasValidatedRunes()) {
        state = TutorialState.END;
      }
      
      // If there is an available rune
      else if (languageController.HasAvailablePage() && (state == TutorialState.NO_JOURNAL || state == TutorialState.HAS_ANNOTATION)) {
        state = TutorialState.WAIT_FIRST_VALID;
      }
      
      // Else the inventory tuto is over
      else {
        if (state == TutorialState.INVENTORY) {
          state = TutorialState.END;
        }
      }
    }

    else {
      // If the cellar key is found, jump to inventory tuto
      if (gameController.GetUIController().inventoryUI.GetItem(ItemType.CELLAR_KEY).DisplayOnInventory(gameController.GetPlaceController().GetCurrentPlace())) {
        if (gameController.GetInventory().HasItemReceiver()) {
          state = TutorialState.COMBINE;
        } else {
          state = TutorialState.INVENTORY;
        }
      }

      // Else : end of the tuto
      else {
        state = TutorialState.END;
      }
    }

    // If there is something to do
    if (state != TutorialState.END) {
      // Texts are translated only when a tutorial can still be shown.
      Translate(plateformController.GetOptions().i18n, plateformController.GetI18nPlateformType());
    }

    // Hide all UI
    Hide();
  }

  //<summary>
  //Translate tuto's text
  //</summary>
  public void Translate(
    I18nType i18n, 
    I18nPlateformType i18nPlateformType
  ) {
    noJournalTuto.Translate(i18n, i18nPlateformType);
    waitFirstValidTuto.Translate(i18n, i18nPlateformType);
    afterFirstValidTuto.Translate(i18n, i18nPlateformType);
    inventoryTuto.Translate(i18n, i18nPlateformType);
    combineTuto.Translate(i18n, i18nPlateformType);
    linkedTuto.Translate(i18n, i18nPlateformType);
  }

  //<summary>
  //Manage behaviour
  //</summary>
  public void Loop(Journal journal) {
    GameController gameController = GameController.GetInstance();

    // If annotation or interface is opened
    if (gameController.GetUIController().annotationUI.IsOpen() || gameController.GetPlateformController().IsOnVirtualKeyboard()) {
      skipNextSound = true;
      Hide();
    } else {
      // Detect runes with an annotation
      if (state == TutorialState.NO_JOURNAL && journal != null) {
        LanguageData languageData = gameController.GetLanguageController().GetLanguageData(LanguageType.DEVOTS);
        // An annotation on any of the three landmark runes moves NO_JOURNAL to HAS_ANNOTATION,
        // which stops the journal tutorial from showing.
        if (
          ! languageData.GetRuneData((int)ItemType.LANDMARK_01).GetAnnotation(false).Trim().Equals("") ||
          ! languageData.GetRuneData((int)ItemType.LANDMARK_02).GetAnnotation(false).Trim().Equals("") ||
          ! languageData.GetRuneData((int)ItemType.LANDMARK_03).GetAnnotation(false).Trim().Equals("")
        ) {
          state = TutorialState.HAS_ANNOTATION;
        }
      }

      // In END, the linked tutorial stays up until the player leaves the linked page or validates
      // its runes. Returning to the page with unvalidated runes reopens it.
      if (state == TutorialState.END) {
        if (linkedTuto.gameObject.activeSelf) {
          if (journal == null || ! journal.IsOnLinkedPage() || gameController.GetLanguageController().HasValidatedLinkedRunes()) {
            linkedTuto.gameObject.SetActive(false);
          }
        } else {
          if (journal != null && journal.IsOnLinkedPage() && ! gameController.GetLanguageController().HasValidatedLinkedRunes()) {
            AbstractPlateform plateformController = gameController.GetPlateformController();
            state = TutorialState.LINKED;
            Translate(plateformController.GetOptions().i18n, plateformController.GetI18nPlateformType());
          }
        }
      }

      // If no other UI is opened
      else if (! HasOpen()) {
        switch (state) {
          case TutorialState.NO_JOURNAL: noJournalTuto.gameObject.SetActive(true); break;
          case TutorialState.WAIT_FIRST_VALID: waitFirstValidTuto.gameObject.SetActive(true); break;
          // One-shot: the state goes straight to END, and the element stays visible until
          // something hides it.
          case TutorialState.AFTER_FIRST_VALID: afterFirstValidTuto.gameObject.SetActive(true); state = TutorialState.END; break;
          case TutorialState.INVENTORY: inventoryTuto.gameObject.SetActive(true); break;
          case TutorialState.COMBINE: combineTuto.gameObject.SetActive(true); break;
          case TutorialState.LINKED: linkedTuto.gameObject.SetActive(true); state = TutorialState.END; break;
        }
      }
    }

    // Every element is ticked each frame, visible or not.
    noJournalTuto.Loop();
    waitFirstValidTuto.Loop();
    afterFirstValidTuto.Loop();
    inventoryTuto.Loop();
    combineTuto.Loop();
    linkedTuto.Loop();
  }

  //<summary>
  //Call when the player do a valid rune
  //</summary>
  public void OnPageValid() {
    // Only the first validation counts. Later calls leave the state unchanged.
    if (state == TutorialState.WAIT_FIRST_VALID) {
      Hide();
      state = TutorialState.AFTER_FIRST_VALID;
    }
  }

  //<summary>
  //Hide all UI
  //</summary>
  public void Hide() {
    noJournalTuto.gameObject.SetActive(false);
    waitFirstValidTuto.gameObject.SetActive(false);
    afterFirstValidTuto.gameObject.SetActive(false);
    inventoryTuto.gameObject.SetActive(false);
    combineTuto.gameObject.SetActive(false);
    linkedTuto.gameObject.SetActive(false);
  }

  //<summary>
  //Check if a tuto is opened
  //</summary>
  private bool HasOpen() {
    return
      noJournalTuto.gameObject.activeSelf ||
      waitFirstValidTuto.gameObject.activeSelf ||
      afterFirstValidTuto.gameObject.activeSelf ||
      inventoryTuto.gameObject.activeSelf ||
      combineTuto.gameObject.activeSelf ||
      linkedTuto.gameObject.activeSelf
    ;
  }

  //<summary>
  //Play a sound for showing tuto
  //</summary>
  public void PlaySound() {
    // Swallows exactly one sound, then plays normally again.
    if (skipNextSound) {
      skipNextSound = false;
      return;
    }

    GameController.GetInstance().PlayGlobalSound("Play_help_tooltip", false);
  }
}
