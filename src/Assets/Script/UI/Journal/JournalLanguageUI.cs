/*
 * One language's section of the journal: its rune keys, its pages of slots and three onglet
 * variants. Init must run before Resume. Resume reorders the keys by the language's rune order and
 * builds availablePages from the language's available page ids. It shows the current page only for
 * the target language and sets onglet visibility and sprites. Page moves call ClosePages, change
 * currentPageId, which indexes availablePages, then call UpdatePages. Key calls are routed by rune
 * id to the matching JournalKeyUI. GetBrowser lays the keys out once into a grid for a
 * UIHexaBrowser.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalLanguageUI : MonoBehaviour
{
  /// <summary>
  /// One onglet's objects. Select and Resume both turn off its animator and hide its mask. The
  /// isValidated flag set by Resume stops LaunchAnimation from playing again.
  /// </summary>
  [System.Serializable]
  public class JournalOnglet {
    public Transform onglet3D;
    public Transform ongletUI;
    public Animator ongletNew;
    public JournalOngletUI ongletBox;
    public Animator ongletAnimator;
    public Image ongletImg;
    public Image ongletMaskImg;
    private bool isValidated;

    public void Resume(Sprite newSprite, bool newIsValidated) {
      ongletAnimator.enabled = false;
      ongletImg.sprite = newSprite;
      ongletMaskImg.gameObject.SetActive(false);

      isValidated = newIsValidated;
    }

    /// <summary>
    /// Plays only when the onglet is visible and not validated. The return value tells the caller
    /// whether an animation started.
    /// </summary>
    public bool LaunchAnimation() {
      if (onglet3D.gameObject.activeSelf && !isValidated) {
        GameController.GetInstance().PlayGlobalSound("Play_runes_valid");
        ongletAnimator.enabled = true;
        return true;
      }
      return false;
    }

    public void Select(bool displayed, bool isNew) {
      onglet3D.gameObject.SetActive(displayed);
      ongletUI.gameObject.SetActive(displayed);
      if (ongletBox != null) {
        ongletBox.gameObject.SetActive(displayed);
      }
      if (ongletNew != null) {
        ongletNew.gameObject.SetActive(false);
        // The new marker is hidden first and shown again only for a displayed onglet of a new
        // language.
        if (displayed && isNew) {
          ongletNew.gameObject.SetActive(true);
        }
      }

      ongletAnimator.enabled = false;
      ongletMaskImg.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// A page made of up to two half pages. Init flattens their slots and rune displays into arrays
  /// that every other method iterates.
  /// </summary>
  [System.Serializable]
  public class JournalPage
  {
    public JournalHalfPageUI leftPage;
    public JournalHalfPageUI rightPage;

    private JournalSlotUI[] pageSlots;
    private JournalLookRune[] pageRunes;
    private bool isDisplayed;
    private bool isLinkedPage;

    public void Init(Journal journal) {
      LanguageController languageController = GameController.GetInstance().GetLanguageController();
      System.Collections.Generic.List<JournalSlotUI> pageSlotsList = new System.Collections.Generic.List<JournalSlotUI>();
      System.Collections.Generic.List<JournalLookRune> pageRunesList = new System.Collections.Generic.List<JournalLookRune>();

      if (leftPage != null) {
        pageSlotsList.AddRange(leftPage.pageSlots);
      }
      if (rightPage != null) {
        pageSlotsList.AddRange(rightPage.pageSlots);
      }
      pageSlots = pageSlotsList.ToArray();
      // Rune displays are taken first from slots that have one, then from each half page's
      // additional list.
      foreach(JournalSlotUI pageSlot in pageSlots) {
        if(pageSlot.lookRunes != null) {
          pageRunesList.Add(pageSlot.lookRunes);
        }
      }
      if (leftPage != null) {
        pageRunesList.AddRange(leftPage.additionnalPageRunes);
      }
      if (rightPage != null) {
        pageRunesList.AddRange(rightPage.additionnalPageRunes);
      }
      pageRunes = pageRunesList.ToArray();

      foreach (JournalSlotUI journalSlot in pageSlots) {
        journalSlot.Init(journal);
      }
      foreach (JournalLookRune journalRune in pageRunes) {
        journalRune.Init();
      }

      isDisplayed = false;
      isLinkedPage = false;
      // A page is linked when any slot's own rune has a linked definition. This requires each
      // slot's language to return rune data for its runeId.
      foreach (JournalSlotUI journalSlot in pageSlots) {
        RuneData runeData = languageController.GetLanguageData(journalSlot.language).GetRuneData(journalSlot.runeId);
        if(runeData.GetDefinition().isLinkedRune) {
          isLinkedPage = true;
          break;
        }
      }
    }

    public void Display(bool newIsDisplayed) {
      isDisplayed = newIsDisplayed;

      // Slots and runes are resumed before the half pages are toggled. Slot boxes refresh last,
      // and that does nothing when hiding.
      ResumeSlotRune(isDisplayed);

      if (leftPage != null) {
        leftPage.gameObject.SetActive(isDisplayed);
      }
      if (rightPage != null) {
        rightPage.gameObject.SetActive(isDisplayed);
      }

      UpdateSlotBoxes();
    }

    public void ResumeSlotRune(bool display) {
      foreach (JournalSlotUI journalSlot in pageSlots) {
        journalSlot.Resume(display);
      }
      foreach (JournalLookRune journalRune in pageRunes) {
        journalRune.Resume();
      }
    }

    public bool IsLinkedPage() {
      return isLinkedPage;
    }

    public void UpdateSlotBoxes() {
      Journal journal = GameController.GetInstance().GetJournal();

      if(isDisplayed) {
        journal.ShowSlotBoxes(pageSlots);
      }
    }

    /// <summary>
    /// The page validates only if every slot reports CanValid. Otherwise the wrong-answer feedback
    /// plays only when no slot is empty, so a partly filled page stays silent.
    /// </summary>
    public void TryValidPage() {
      bool allCorrect = true;
      foreach (JournalSlotUI journalSlot in pageSlots) {
        if (!journalSlot.CanValid()) {
          allCorrect = false;
          break;
        }
      }

      Journal journal = GameController.GetInstance().GetJournal();
      if (allCorrect) {
        journal.ValidPage(pageSlots);
      } else {
        bool occupiedSlot = true;
        foreach (JournalSlotUI journalSlot in pageSlots) {
          if (journalSlot.IsEmpty()) {
            occupiedSlot = false;
            break;
          }
        }
        if (occupiedSlot) {
          foreach (JournalSlotUI journalSlot in pageSlots) {
            // The incorrect sound is played once for each slot, inside this loop.
            journalSlot.StartWrongAnimation();
            GameController.GetInstance().PlayGlobalSound("Play_runes_incorrect");
          }
        }
      }
    }

    public bool IsValid() {
      foreach (JournalSlotUI journalSlot in pageSlots) {
        if (!journalSlot.IsValid()) {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// True when any slot has a rune display attached; this differs from IsLinkedPage.
    /// </summary>
    public bool IsOnLinkPage() {
      foreach (JournalSlotUI journalSlot in pageSlots) {
        if(journalSlot.lookRunes != null) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// testAssignedId chooses between matching the rune currently placed in a slot and matching the
    /// slot's own runeId field. The first match in slot order is returned.
    /// </summary>
    public JournalSlotUI SearchSlot(int runeId, bool testAssignedId) {
      foreach(JournalSlotUI slotUI in pageSlots) {
        if(testAssignedId) {
          RuneData assignedRune = slotUI.GetRuneData();
          if(assignedRune != null && assignedRune.GetId() == runeId) {
            return slotUI;
          }
        } else if(slotUI.runeId == runeId) {
          return slotUI;
        }
      }
      return null;
    }

    public JournalSlotUI[] GetPageSlots() {
      return pageSlots;
    }

    public JournalLookRune[] GetPageRunes() {
      return pageRunes;
    }
  }

  public LanguageType language;
  public JournalOnglet ongletLeft;
  public JournalOnglet ongletRight;
  public JournalOnglet ongletActive;
  public string languageTrigger;

  /// <summary>
  /// pages holds every page. availablePages is rebuilt by Resume from the language's available page
  /// ids and is what currentPageId indexes.
  /// </summary>
  public JournalPage[] pages;
  public JournalPage[] availablePages;

  public Sprite ongletActiveSprite;
  public Sprite ongletValidatedSprite;

  public JournalKeyUI[] keys;
  /// <summary>
  /// Grid sizes used by GetBrowser: nbRaw columns by nbLine rows, plus one row when addOnLine2 is
  /// set.
  /// </summary>
  public int nbRaw;
  public int nbLine;
  public bool firstRawUp;
  public bool addOnLine2;

  /// <summary>
  /// Index into availablePages, not into pages.
  /// </summary>
  private int currentPageId;
  private bool hasSeveralLanguages;

  /// <summary>
  /// Built on first use by GetBrowser and reused after that; Init clears it.
  /// </summary>
  private UIHexaBrowser padBrowser;
  /// <summary>
  /// Set by FlagOngletToValid and consumed once by ValidOnglet.
  /// </summary>
  private bool flagToValid;

  public void Init(Journal journal) {
    LanguageData languageData = GameController.GetInstance().GetLanguageController().GetLanguageData(language);
    foreach(JournalKeyUI journalKey in keys) {
      journalKey.Init(languageData);
    }
    currentPageId = 0;

    foreach (JournalPage page in pages) {
      page.Init(journal);
    }
    padBrowser = null;

    flagToValid = false;
  }

  public void Resume(LanguageType targetLanguage, bool newHasSeveralLanguages, bool hasAvailablePage) {
    LanguageData languageData = GameController.GetInstance().GetLanguageController().GetLanguageData(language);
    // GetRunesOrder must return no more ids than there are keys. Keys past its length keep their
    // previous runeId.
    int[] runeOrder = languageData.GetRunesOrder(keys.Length);
    for(int i=0; i<runeOrder.Length; i++) {
      keys[i].runeId = runeOrder[i];
      keys[i].ChangeRuneId();
    }

    hasSeveralLanguages = newHasSeveralLanguages;

    // Every page is hidden before the available ones are rebuilt.
    foreach (JournalPage page in pages) {
      page.Display(false);
    }

    if (hasAvailablePage) {
      System.Collections.Generic.HashSet<int> availablePageList = languageData.GetAvailablePages();
      int pageIndex = 0;
      availablePages = new JournalPage[availablePageList.Count];

      // Ids are copied in HashSet enumeration order, and ids not below pages.Length are skipped.
      // For example, with 3 pages the ids {0,2,5} give [pages[0], pages[2], null].
      foreach (int pageId in availablePageList) {
        if(pageIndex >= pages.Length) {
          break;
        }
        if (pageId < pages.Length) {
          availablePages[pageIndex] = pages[pageId];
          // Only the current page of the target language is displayed. The others just resume
          // their slots hidden.
          if (targetLanguage == language && currentPageId == pageIndex) {
            availablePages[currentPageId].Display(true);
          } else {
            availablePages[pageIndex].ResumeSlotRune(false);
          }
          pageIndex++;
        }
      }
      // Unfilled trailing entries are set to null, which is why callers test availablePages
      // entries for null.
      for (int i = pageIndex; i < availablePageList.Count; i++) {
        availablePages[i] = null;
      }
    } else {
      availablePages = new JournalPage[0];
    }

    SelectOnglet(targetLanguage);
    UpdateRunes(targetLanguage);

    // Once the language is translated, the onglets get the validated sprite and flag, so their
    // animation will not start.
    if (GameController.GetInstance().GetLanguageController().GetLanguageData(language).IsTranslated()) {
      ongletLeft.Resume(ongletValidatedSprite, true);
      ongletRight.Resume(ongletValidatedSprite, true);
      ongletActive.Resume(ongletValidatedSprite, true);
    } else {
      ongletLeft.Resume(ongletActiveSprite, false);
      ongletRight.Resume(ongletActiveSprite, false);
      ongletActive.Resume(ongletActiveSprite, false);
    }

    // An existing browser is told to QuitBulle on every resume.
    if(padBrowser != null) {
      padBrowser.QuitBulle();
    }
  }

  public void UpdateOngletImg() {
    if (GameController.GetInstance().GetLanguageController().GetLanguageData(language).IsTranslated()) {
      ongletLeft.ongletImg.sprite = ongletValidatedSprite;
      ongletRight.ongletImg.sprite = ongletValidatedSprite;
      ongletActive.ongletImg.sprite = ongletValidatedSprite;
    } else {
      ongletLeft.ongletImg.sprite = ongletActiveSprite;
      ongletRight.ongletImg.sprite = ongletActiveSprite;
      ongletActive.ongletImg.sprite = ongletActiveSprite;
    }
  }

  public void SelectOnglet(LanguageType targetLanguage) {
    LanguageData.LanguageDataState languageDataState = GameController.GetInstance().GetLanguageController().GetLanguageData(language).GetState();
    bool isNew = languageDataState == LanguageData.LanguageDataState.NEW;
    // The onglets stay hidden when there is a single language or this language is unknown.
    // Otherwise one shows: the active one for the target language, the right one when the target's
    // enum value is lower, and the left one when it is higher.
    if(!hasSeveralLanguages || languageDataState == LanguageData.LanguageDataState.UNKNOWN) {
      ongletLeft.Select(false, false);
      ongletRight.Select(false, false);
      ongletActive.Select(false, false);
    } else if (targetLanguage == language) {
      ongletLeft.Select(false, isNew);
      ongletRight.Select(false, isNew);
      ongletActive.Select(true, isNew);
    } else if (targetLanguage < language) {
      ongletLeft.Select(false, isNew);
      ongletRight.Select(true, isNew);
      ongletActive.Select(false, isNew);
    } else {
      ongletLeft.Select(true, isNew);
      ongletRight.Select(false, isNew);
      ongletActive.Select(false, isNew);
    }
  }

  public void UpdateRunes(LanguageType targetLanguage) {
    // Keys are force-exited and the whole section is hidden unless this is the target language and
    // its state is not unknown.
    if (targetLanguage != language || GetState() == LanguageData.LanguageDataState.UNKNOWN) {
      foreach (JournalKeyUI journalKey in keys) {
        journalKey.ForceExit();
      }
      gameObject.SetActive(false);
    } else {
      gameObject.SetActive(true);
      foreach (JournalKeyUI journalKey in keys) {
        journalKey.Resume();
      }
    }
  }

  public JournalKeyUI[] GetKeys() {
    return keys;
  }

  public void Loop() {
    foreach (JournalKeyUI journalKey in keys) {
      journalKey.Loop();
    }
  }

  public LanguageData.LanguageDataState GetState() {
    return GameController.GetInstance().GetLanguageController().GetLanguageData(language).GetState();
  }

  /// <summary>
  /// Each page move hides the old page and the slot boxes, changes currentPageId, then shows the
  /// new page. A move that cannot happen plays no sound and returns false.
  /// </summary>
  public bool PrevPage() {
    if (currentPageId > 0) {
      GameController.GetInstance().PlayGlobalSound("Play_generic_valid");
      ClosePages();
      currentPageId--;
      UpdatePages();
      return true;
    }
    return false;
  }

  public bool NextPage() {
    if (currentPageId < availablePages.Length - 1) {
      GameController.GetInstance().PlayGlobalSound("Play_generic_valid");
      ClosePages();
      currentPageId++;
      UpdatePages();
      return true;
    }
    return false;
  }

  public bool FirstPage() {
    if(availablePages.Length != 0) {
      GameController.GetInstance().PlayGlobalSound("Play_generic_valid");
      ClosePages();
      currentPageId = 0;
      UpdatePages();
      return true;
    }
    return false;
  }
  public bool LastPage() {
    if (availablePages.Length != 0) {
      GameController.GetInstance().PlayGlobalSound("Play_generic_valid");
      ClosePages();
      currentPageId = availablePages.Length - 1;
      UpdatePages();
      return true;
    }
    return false;
  }

  public void ClosePages() {
    if (availablePages.Length != 0 && availablePages[currentPageId] != null) {
      availablePages[currentPageId].Display(false);
    }

    Journal journal = GameController.GetInstance().GetJournal();
    journal.HideSlotBoxes();
  }

  public void UpdatePages() {
    Journal journal = GameController.GetInstance().GetJournal();
    if (availablePages.Length == 0 || GetState() == LanguageData.LanguageDataState.UNKNOWN) {
      currentPageId = 0;
      journal.leftIllustration.sprite = null;
      journal.rightIllustration.sprite = null;
    } else {
      // Clamped because availablePages may be shorter than when currentPageId was set. For
      // example, 4 with three pages becomes 2.
      currentPageId = Mathf.Clamp(currentPageId, 0, availablePages.Length - 1);
      JournalPage page = availablePages[currentPageId];
      if (page == null || page.leftPage == null) {
        journal.leftIllustration.sprite = null;
      } else {
        journal.leftIllustration.sprite = page.leftPage.illustration;
      }
      if (page == null || page.rightPage == null) {
        journal.rightIllustration.sprite = null;
      } else {
        journal.rightIllustration.sprite = page.rightPage.illustration;
      }

      if (page != null) {
        page.Display(true);
      }
    }

    // Prev is hidden on the first page and next on the last. With no pages, currentPageId is 0 and
    // both are hidden.
    if (currentPageId == 0) {
      journal.prevPage.Hide();
    } else {
      journal.prevPage.Show();
    }
    if (currentPageId >= availablePages.Length - 1) {
      journal.nextPage.Hide();
    } else {
      journal.nextPage.Show();
    }
  }

  public void UpdateSlotBoxes() {
    if (availablePages.Length != 0 && GetState() != LanguageData.LanguageDataState.UNKNOWN) {
      JournalPage page = availablePages[currentPageId];
      if (page != null) {
        page.UpdateSlotBoxes();
      }
    }
  }

  public void SelectPage(int newPageId) {
    // With -1, the first available id whose page is not valid is chosen, counting positions in set
    // order. If every page is valid, it stays on 0.
    if (newPageId == -1) {
      int pageIndex = 0;
      currentPageId = 0;
      System.Collections.Generic.HashSet<int> availablePageList = GameController.GetInstance().GetLanguageController().GetLanguageData(language).GetAvailablePages();
      foreach(int pageId in availablePageList) {
        if(!pages[Mathf.Clamp(pageId, 0, pages.Length - 1)].IsValid()) {
          currentPageId = Mathf.Clamp(pageIndex, 0, pages.Length);
          break;
        }
        pageIndex++;
      }
    } else {
      int pageIndex = 0;
      System.Collections.Generic.HashSet<int> availablePageList = GameController.GetInstance().GetLanguageController().GetLanguageData(language).GetAvailablePages();
      foreach (int pageId in availablePageList) {
        if (pageId == newPageId) {
          currentPageId = Mathf.Clamp(pageIndex, 0, pages.Length);
          break;
        }
        pageIndex++;
      }
    }
  }

  public JournalPage GetPage(int pageId) {
    return pages[pageId];
  }

  /// <summary>
  /// These key calls match by runeId and do nothing when no key has that id.
  /// </summary>
  public void AssignKey(int runeId, JournalSlotUI targetSlot, bool tryToValidate) {
    JournalKeyUI journalKey = SearchKey(runeId);
    if (journalKey != null) {
      journalKey.AssignKey(targetSlot, tryToValidate);
    }
  }

  public void UnassignKey(int runeId) {
    JournalKeyUI journalKey = SearchKey(runeId);
    if (journalKey != null) {
      journalKey.UnassignKey();
    }
  }

  public void ValidKey(int runeId) {
    JournalKeyUI journalKey = SearchKey(runeId);
    if (journalKey != null) {
      journalKey.ValidKey();
    }
  }

  /// <summary>
  /// The first key with the id wins; runeIds are set by Resume from the rune order.
  /// </summary>
  public JournalKeyUI SearchKey(int runeId) {
    foreach(JournalKeyUI journalKey in keys) {
      if(journalKey.runeId == runeId) {
        return journalKey;
      }
    }
    return null;
  }

  public void TryValidPage() {
    if (availablePages.Length != 0 && GetState() != LanguageData.LanguageDataState.UNKNOWN) {
      availablePages[currentPageId].TryValidPage();
    }
  }

  /// <summary>
  /// Searches all pages, not only available ones, and returns the first match in page order.
  /// </summary>
  public JournalSlotUI SearchSlot(int runeId, bool testAssignedId) {
    JournalSlotUI search = null;

    foreach (JournalPage page in pages) {
      search = page.SearchSlot(runeId, testAssignedId);
      if(search != null) {
        break;
      }
    }
    return search;
  }

  public void FlagOngletToValid() {
    flagToValid = true;
  }

  /// <summary>
  /// Consumes the flag. The onglets are tried left, right, then active, stopping at the first that
  /// starts an animation. If none starts, the sprites update and the language popup shows at once.
  /// </summary>
  public bool ValidOnglet() {
    if(flagToValid) {
      flagToValid = false;

      if (!ongletLeft.LaunchAnimation() && !ongletRight.LaunchAnimation() && !ongletActive.LaunchAnimation()) {
        UpdateOngletImg();
        GameController.GetInstance().GetJournal().DisplayLanguagePopup(language);
        return false;
      }
      return true;
    }
    return false;
  }

  public bool IsOnLinkedPage() {
    if (currentPageId >= 0 && currentPageId < availablePages.Length && GetState() != LanguageData.LanguageDataState.UNKNOWN) {
      JournalPage page = availablePages[currentPageId];
      if (page == null) {
        return false;
      }
      return page.IsLinkedPage();
    }
    return false;
  }

  /// <summary>
  /// True when any available page contains a linked slot.
  /// </summary>
  public bool HasFoundLinkedPage() {
    foreach(JournalPage page in availablePages) {
      if (page.IsLinkedPage()) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Keys fill the grid column by column. With addOnLine2, reaching row nbLine in an even column
  /// leaves that cell empty and puts the key at row 0 of the next column. With nbLine 2 this gives
  /// column 0 rows 0 to 1, column 1 rows 0 to 2, and column 2 rows 0 to 1.
  /// </summary>
  public UIHexaBrowser GetBrowser(int newId) {
    if (padBrowser == null) {
      OverableUI[][] padMap = new OverableUI[nbLine + (addOnLine2 ? 1 : 0)][];
      for(int i=0; i<padMap.Length; i++) {
        padMap[i] = new OverableUI[nbRaw];
      }

      int line = 0;
      int raw = 0;
      foreach (JournalKeyUI journalKey in keys) {
        if(addOnLine2 && raw%2 == 0 && line == nbLine) {
          padMap[line][raw] = null;
          raw++;
          padMap[0][raw] = journalKey;
          line = 1;
        } else {
          padMap[line][raw] = journalKey;
          line++;
          if(line >= padMap.Length) {
            line = 0;
            raw++;
          }
        }
      }
      padBrowser = new UIHexaBrowser(GetInstanceID(), padMap, false, firstRawUp, true, newId);
      // With a mouse, the browser is created and then left at once through QuitBrowser.
      if (GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.MOUSE) {
        padBrowser.QuitBrowser();
      }
    }
    return padBrowser;
  }

  public RuneData GetCurrentRune() {
    if(padBrowser == null) {
      return null;
    }
    return padBrowser.GetCurrentRune();
  }

  public JournalPage GetCurrentPage() {
    if(availablePages.Length != 0 && currentPageId >= 0 && currentPageId < availablePages.Length) {
      return availablePages[currentPageId];
    }
    return null;
  }

  public int GetCurrentPageId() {
    return currentPageId;
  }

  public bool IsOnValidPage() {
    return availablePages.Length != 0 && currentPageId >= 0 && currentPageId < availablePages.Length && availablePages[currentPageId].IsValid();
  }

  public bool IsOnLinkPage() {
    return availablePages.Length != 0 && currentPageId >= 0 && currentPageId < availablePages.Length && availablePages[currentPageId].IsOnLinkPage();
  }

  public int GetBrowserBulleId() {
    if(padBrowser == null) {
      return 0;
    }
    return padBrowser.GetBrowserBulleId();
  }

  /// <summary>
  /// Negative ids force the bulle and other ids quit it. newId reaches the browser's constructor
  /// only when GetBrowser builds it here.
  /// </summary>
  public void SetBrowserBulleId(int newId) {
    if (newId < 0) {
      GetBrowser(newId).ForceBulle(newId);
    } else {
      GetBrowser(newId).QuitBulle();
    }
  }
}
