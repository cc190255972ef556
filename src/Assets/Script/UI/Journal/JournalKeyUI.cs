/*
 * A rune key on the journal keyboard that can be hovered, clicked and dragged onto page slots.
 * Init stores the language and binds runeData from runeId. ChangeRuneId rebinds it when
 * JournalLanguageUI reorders keys, and Resume pushes the rune's state into the Animator. A drag
 * runs StartDrag, LoopDrag and QuitDrag around the journal's shared keyDrag image. Dropping over
 * an unvalidated slot box selects the rune into that slot. AssignKey records the slot on the rune
 * and may ask a language UI to check its page. OnEndValidAnimation finishes validation by
 * validating the slot and calling the journal's ValidNextSlot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JournalKeyUI : RollButtonUI, AbstractRuneTip, DragableUI
{
  public Image runeImg;
  public int runeId;

  private RuneData runeData;
  private Animator animator;
  private LanguageData language;

  public void Init(LanguageData newLanguage) {
    language = newLanguage;

    gameObject.SetActive(true);
    InitRoll();
    // Must follow the language assignment, because ChangeRuneId looks the rune up in that
    // language.
    ChangeRuneId();
    animator = GetComponent<Animator>();
  }

  public void ChangeRuneId() {
    runeData = language.GetRuneData(runeId);
    // When the language has no rune for this id, runeData becomes null and the image keeps its
    // previous state and sprite. The other methods test runeData for null.
    if (runeData != null) {
      runeImg.gameObject.SetActive(true);
      runeImg.sprite = runeData.GetLargeRune();
    }
  }

  public void Resume() {
    over.gameObject.SetActive(false);
    isOver = false;

    if (runeData != null) {
      // WaitLinked is true for a linked rune whose linked partner is not yet translated.
      animator.SetBool("WaitLinked", runeData.GetDefinition().isLinkedRune && !runeData.GetLinkedRune().IsTranslated());
      // The Animator's State parameter takes the RuneStateData value cast to int.
      animator.SetInteger("State", (int)runeData.GetState());
    }
  }

  public void AddRune() {
    if (runeData != null) {
      animator.SetTrigger("AddRune");
      GameController.GetInstance().PlayGlobalSound("Play_journal_rune_pop");
    }
  }

  public bool IsNew() {
    if (runeData == null) {
      return false;
    }
    return runeData.GetState() == RuneStateData.NEW;
  }

  public void Loop() {
    Journal journal = GameController.GetInstance().GetJournal();
    if (!journal.IsClosed()) {
      LoopRoll();
    }
  }

  public void AssignKey(JournalSlotUI targetSlot, bool tryToValidate) {
    // The animator is written only while it is active and enabled; the rune's slot is assigned
    // either way.
    if (animator.isActiveAndEnabled) {
      animator.SetInteger("State", (int)RuneStateData.ASSIGNATED);
    }

    runeData.AssignSlot(targetSlot);

    // Validation is attempted only when tryToValidate is set and the slot now reports rune data.
    // It then runs on the page of that rune's language, looked up through the journal.
    if (targetSlot.GetRuneData() != null && tryToValidate) {
      LanguageType targetLanguage = targetSlot.GetRuneData().GetLanguageType();
      JournalLanguageUI targetLanguageUI = GameController.GetInstance().GetJournal().GetJournalLanguageUI(targetLanguage);
      targetLanguageUI.TryValidPage();
    }
  }

  public void UnassignKey() {
    if (animator.isActiveAndEnabled) {
      animator.SetInteger("State", (int)RuneStateData.ACTIVE);
    }
    runeData.UnAssignSlot();
  }

  public void ValidKey() {
    if (animator.isActiveAndEnabled) {
      animator.SetInteger("State", (int)RuneStateData.VALIDATED);
    }
  }

  public void LaunchHalo() {
    Animator haloAnimator = GameController.GetInstance().GetJournal().keyValidHalo;
    haloAnimator.transform.position = transform.position;
    haloAnimator.gameObject.SetActive(true);
  }

  /// <summary>
  /// Called when the validation animation ends. The rune's slot is validated, the halo shown by
  /// LaunchHalo is hidden, and then the journal moves on with ValidNextSlot.
  /// </summary>
  public void OnEndValidAnimation() {
    Journal journal = GameController.GetInstance().GetJournal();
    runeData.ValidSlot();
    journal.keyValidHalo.gameObject.SetActive(false);
    journal.ValidNextSlot(runeData);
  }

  public override void CheckClick() {
    GameController gameController = GameController.GetInstance();
    InputsController inputController = gameController.GetInputsController();

    // Only active or assigned keys react to clicks. The inputs are tried in order: annotation
    // shortcut, then delete shortcut (assigned keys only), then drag start.
    if (runeData.GetState() == RuneStateData.ACTIVE || runeData.GetState() == RuneStateData.ASSIGNATED) {
      if (inputController.IsShortcutAnnotation()) {
        gameController.GetJournal().feedBack.SetKey(this);
        gameController.GetUIController().annotationUI.Show(runeData);
        OnOverOut();
      } else if (inputController.IsShortcutDeleteRune() && runeData.GetState() == RuneStateData.ASSIGNATED) {
        JournalLanguageUI journalLanguageUI = gameController.GetJournal().GetJournalLanguageUI(language.GetLanguageType());
        // Searching by assigned id finds each slot currently holding this rune. Each one is
        // unselected until SearchSlot returns null, so the loop ends only once Unselect clears the
        // slot.
        JournalSlotUI sameSlotUI = journalLanguageUI.SearchSlot(runeId, true);

        while(sameSlotUI != null) {
          sameSlotUI.Unselect(false);
          sameSlotUI = journalLanguageUI.SearchSlot(runeId, true);
        }

        UnassignKey();
        gameController.PlayGlobalSound("Play_journal_runes_unslot");
      } else if(inputController.OnStartDrag()) {
        inputController.EnterDragUI(this);
      }
    }
  }

  public override bool IsDisplayed() {
    GameController gameController = GameController.GetInstance();
    Journal journal = gameController.GetJournal();

    if (journal.IsOpened() && runeData != null) {
      // With a non-mouse controller the key shows in any state. With a mouse, only active,
      // assigned or validated keys show. In both cases nothing shows during a drag or while the
      // annotation panel is open.
      if (gameController.GetInputsController().GetControllerType() != InputsController.ControllerType.MOUSE
      ||runeData.GetState() == RuneStateData.ACTIVE || runeData.GetState() == RuneStateData.ASSIGNATED
      || runeData.GetState() == RuneStateData.VALIDATED) {
        return !gameController.GetInputsController().IsDragging() && !gameController.GetUIController().annotationUI.IsOpen();
      }
    }
    return false;
  }

  /// <summary>
  /// Animation callback: a new rune becomes active. The journal then refreshes its new keys, even
  /// when runeData is null.
  /// </summary>
  public void EndAddRuneAnimation() {
    if (runeData != null) {
      runeData.SetState(RuneStateData.ACTIVE);
    }
    GameController.GetInstance().GetJournal().UpdateNewKeys();
  }

  public override InteractiveCursorType GetCursorType() {
    // Active or assigned keys show the button cursor; every other state, validated included, shows
    // the move cursor.
    if (runeData.GetState() == RuneStateData.ACTIVE || runeData.GetState() == RuneStateData.ASSIGNATED) {
      return InteractiveCursorType.BUTTON;
    }
    return InteractiveCursorType.MOVE;
  }

  public int[] GetRunes() {
    return new int[1] { runeId };
  }

  public string GetTranslation(I18nType type) {
    return runeData.GetTranslation(type);
  }

  public RuneStateData GetState() {
    if (runeData != null) {
      return runeData.GetState();
    }
    return RuneStateData.UNKNOWN;
  }

  public LanguageData GetLanguage() {
    return language;
  }

  public LanguageType GetLanguageType() {
    return language.GetLanguageType();
  }

  public Vector3 GetPosition() {
    // A point above the key scaled to screen height: 7 pixels at 1080 high, 14 at 2160.
    return transform.position + Vector3.up * 7.0f * Screen.height / 1080.0f;
  }

  public override AbstractRuneTip GetRuneTip() {
    // Unknown and new runes get no rune tip.
    if(runeData != null && runeData.GetState() != RuneStateData.UNKNOWN && runeData.GetState() != RuneStateData.NEW) {
      return this;
    } else {
      return null;
    }
  }

  public override bool CanOver() {
    return true;
  }

  public void StartDrag() {
    GameController gameController = GameController.GetInstance();
    gameController.PlayGlobalSound("Play_runes_snap");
    gameController.GetJournal().keyDrag.Show(runeData, transform.position, false);
  }

  public void LoopDrag(OverableUI targetUI, ItemReceiver targetItemReceiver) {
    // sameUI is true while the pointer is still over this key. The drag image stays hidden then
    // and appears once the pointer leaves.
    bool sameUI = targetUI != null && targetUI.GetInstanceId() == GetInstanceId();
    GameController.GetInstance().GetJournal().keyDrag.Loop(!sameUI);
    // Hover is dropped as soon as the drag moves off this key.
    if(isOver && !sameUI) {
      OnOverOut();
    }
  }

  public void QuitDrag(OverableUI targetUI, ItemReceiver targetItemReceiver) {
    GameController gameController = GameController.GetInstance();
    if(targetUI != null) {
      // This is an exact type match, so subclasses of JournalSlotBoxUI are not treated as slot
      // boxes.
      if(targetUI.GetType() == typeof(JournalSlotBoxUI)) {
        JournalSlotBoxUI targetSlotBox = (JournalSlotBoxUI)targetUI;
        if(!targetSlotBox.IsValidated()) {
          targetSlotBox.GetSlotUI().Select(runeData, true);
          gameController.PlayGlobalSound("Play_runes_slot");
        }
      } else if(GetInstanceId() == targetUI.GetInstanceId()) {
        gameController.GetJournal().feedBack.SetKey(this);
        gameController.GetUIController().annotationUI.Show(runeData);
        OnOverOut();
      }
    }

    // The drag image is hidden on every drop, whatever the target.
    gameController.GetJournal().keyDrag.Hide();
  }

  public override bool ForceCusorOn() {
    return true;
  }

  public override string GetOverSoundEvent() {
    return "Play_runes_hover";
  }

  public bool IsKeyRune() {
    return true;
  }

  /// <summary>
  /// The journal supplies the browser used while this key is being dragged.
  /// </summary>
  public AbstractDragBrowser GetOnDragBrowser()  {
    GameController gameController = GameController.GetInstance();
    return gameController.GetJournal().GetPageSlotBrowser(this);
  }

  public Transform GetTransform() {
    return transform;
  }

  public RuneData GetRuneData() {
    return runeData;
  }

  public SpeechLine GetSpeechLine() {
    return null;
  }

  public override bool DisplayToolTip() {
    return true;
  }
}
