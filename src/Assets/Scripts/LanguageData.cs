/*
 * Keeps one language's progress: the state of each rune, the journal pages the player can see, and
 * the order in which runes were found. Load rebuilds this from a '#'-separated save string and
 * fills any gaps with a default rune state. GetSerializedData writes the same four sections back
 * and caches the result until FlagNeedSave marks a change. RuneData objects call FlagNeedSave on
 * their owning language, and the journal UI is consulted while loading, when revealing pages and
 * when checking whether a page is valid.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class LanguageData
{
    //The state of a language. It's unknown, then new, then active by taking nots, and finaly good if all runes are validated.
    public enum LanguageDataState
    {
        UNKNOW,
        UNKNOWN = UNKNOW,
        NEW,
        ACTIVE,
        VALIDATED
    }

    /// <summary>
    /// Page indices the journal shows for this language; GetState counts a language with any page
    /// as known, even if no rune was found.
    /// </summary>
    private HashSet<int> availablePages;
    private RuneData[] runes;
    private LanguageType languageType;
    private bool needSave;
    /// <summary>
    /// Cached save string, returned unchanged until needSave is set again; FlagNeedSave empties it.
    /// </summary>
    private string serializedData;
    /// <summary>
    /// Rune ids in discovery order, without duplicates; it drives GetRunesOrder and is saved as the
    /// fourth section.
    /// </summary>
    private List<int> foundRunesOrder;

    /*Initialize a new language.
	 * @def is the language definition built by the designer.
	 * @language type is used to identify the language.
	 */
    public LanguageData(LanguageDefinition def, LanguageType newLanguageType)
    {
        runes = new RuneData[def.runes.Length];
        for (int i = 0; i < runes.Length; i++)
        {
            runes[i] = new RuneData(newLanguageType, i, def.runes[i]);
        }
        languageType = newLanguageType;
        foundRunesOrder = new List<int>();
        availablePages = new HashSet<int>();

        // A new language needs saving until Load replaces it with saved data.
        FlagNeedSave();
    }

    //Load the language state.
    public void Load(string languageData, RuneStateData defaultRuneState, Journal journal)
    {
        // Save layout: runes as 'state$annotation' joined by ';', then '#', slot ids joined by
        // ';', then '#', page ids, then '#', the found-rune order. Splitting an empty string still
        // gives one empty part, so rune 0 takes the default through the failed parse and the other
        // runes take it through the missing-entry branch.
        string[] allInfos = languageData.Split(new char[] { '#' });
        
        // Cleared before parsing and set again by every fallback, so a string that lacks any field
        // is rewritten in full on the next save.
        needSave = false;
        serializedData = languageData;

        string[] runeInfos = allInfos.Length > 0 ? allInfos[0].Split(new char[] { ';' }) : new string[0];
        string[] slotPerRunes = allInfos.Length > 1 ? allInfos[1].Split(new char[] { ';' }) : new string[0];
        for (int i = 0; i < runes.Length; i++)
        {
            string annotation;
            int state;

            if (i >= runeInfos.Length)
            {
                annotation = "";
                state = (int)defaultRuneState;
                FlagNeedSave();
            }
            else
            {
                string[] infos = runeInfos[i].Split(new char[] { '$' });
                if (!int.TryParse(infos[0], out state))
                {
                    state = (int)defaultRuneState;
                    FlagNeedSave();
                }

                if (infos.Length > 1)
                {
                    annotation = UnProtectAnnotation(infos[1]);
                }
                else
                {
                    annotation = "";
                    FlagNeedSave();
                }
            }

            int slotId;
            if (i < slotPerRunes.Length && int.TryParse(slotPerRunes[i], out slotId))
            {

                
            } else
            {
                // Without a saved slot, the fallback depends on the default state: rune 5 gets
                // slot 4 under ASSIGNATED, slot 5 under VALIDATED and -1 (no slot) otherwise.
                switch (defaultRuneState)
                {
                    case RuneStateData.ASSIGNATED:
                        slotId = i - 1;
                        break;
                    case RuneStateData.VALIDATED:
                        slotId = i;
                        break;
                    case RuneStateData.NEW:
                    case RuneStateData.UNKNOWN:
                    case RuneStateData.ACTIVE:
                    default:
                        slotId = -1;
                        break;
                }
                FlagNeedSave();
            }

            // RuneData.Load may turn ASSIGNATED or VALIDATED into ACTIVE when the slot is not
            // found in this language's journal UI.
            runes[i].Load((RuneStateData)state, slotId, journal.GetJournalLanguageUI(languageType), annotation);
        }

        // Saved pages are read only with an UNKNOWN default; any other default opens every journal
        // page of this language and flags a save.
        if (defaultRuneState == RuneStateData.UNKNOWN)
        {
            if (allInfos.Length > 2)
            {
                string[] pages = allInfos[2].Split(new char[] { ';' });
                int nbPages = journal.GetJournalLanguageUI(languageType).pages.Length;
                foreach (string pageString in pages)
                {
                    int pageId;
                    if (int.TryParse(pageString, out pageId))
                    {
                        // Page ids at or past the journal page count are dropped, and so are
                        // duplicates.
                        if (!availablePages.Contains(pageId) && pageId < nbPages)
                        {
                            availablePages.Add(pageId);
                        }
                    }
                }
            }
        } else
        {
            int nbPages = journal.GetJournalLanguageUI(languageType).pages.Length;
            for (int j =0; j< nbPages; j++)
            {
                availablePages.Add(j);
            }
            
            FlagNeedSave();
        }

        // When the order section is missing, the current list is kept; otherwise it is replaced by
        // the parsed ids, skipping duplicates and entries that do not parse.
        if (allInfos.Length > 3)
        {
            string[] runesOrder = allInfos[3].Split(new char[] { ';' });
            foundRunesOrder.Clear();
            foreach (string runeIdString in runesOrder)
            {
                int runeId;
                if (int.TryParse(runeIdString, out runeId))
                {
                    if (!foundRunesOrder.Contains(runeId))
                    {
                        foundRunesOrder.Add(runeId);
                    }
                }
            }
        }
    }

    public void AddRunes(SpeechLine line)
    {
        if(line != null)
        {
            foreach (int r in line.runes)
            {
                AddRuneIfUnknown(r);
            }
        }
    }

    public void AddRunes(int[] runes)
    {
        if (runes != null)
        {
            foreach (int r in runes)
            {
                AddRuneIfUnknown(r);
            }
        }
    }

    /// <summary>
    /// Moves a rune from UNKNOWN to NEW and records it once in the found order. Ids at or past the
    /// rune count and runes that are already known are ignored without flagging a save.
    /// </summary>
    public void AddRuneIfUnknown(int runeId)
    {
        if(runeId < runes.Length && runes[runeId].GetState() == RuneStateData.UNKNOWN)
        {
            runes[runeId].Add();
            if (!foundRunesOrder.Contains(runeId))
            {
                foundRunesOrder.Add(runeId);
            }
            FlagNeedSave();
        }
    }

    /// <summary>
    /// Builds a display order of exactly nbRunes ids: found runes in discovery order, then unknown
    /// runes by id, then zeros as padding. Known runes missing from the order are first appended to
    /// it by id. Example: 4 runes with states UNKNOWN, NEW, UNKNOWN, VALIDATED and order [3] make
    /// the order [3,1], and nbRunes 5 gives [3,1,0,2,0].
    /// </summary>
    public int[] GetRunesOrder(int nbRunes)
    {
        int[] restult = new int[nbRunes];
        int index = 0;

        //Get the runes that are not deduced
        Queue<int> unknownRunesQueue = new Queue<int>();
        foreach (RuneData data in runes)
        {
            if(data.GetState() == RuneStateData.UNKNOWN)
            {
                unknownRunesQueue.Enqueue(data.GetId());
            } else
            {
                if (!foundRunesOrder.Contains(data.GetId()))
                {
                    foundRunesOrder.Add(data.GetId());
                }
            }
        }

        //Get the runes that are "discovered" in order
        foreach (int runeId in foundRunesOrder)
        {
            if(index < nbRunes)
            {
                restult[index] = runeId;
                index++;
            }
        }

        //Fill the rest with the unknown runes
        while(index < nbRunes)
        {
            if(unknownRunesQueue.Count > 0)
            {
                restult[index] = unknownRunesQueue.Dequeue();
            } else
            {
                restult[index] = 0;
            }
            index++;
        }

        return restult;
    }

    public int GetNbRunes()
    {
        return runes.Length;
    }

    public RuneData GetRuneData(int runeId)
    {
        if(runeId < runes.Length)
        {
            return runes[runeId];
        }
        return null;
    }

    public LanguageType GetLanguageType()
    {
        return languageType;
    }

    /// <summary>
    /// A single NEW rune makes the language NEW. Otherwise the language is known once any rune is
    /// past UNKNOWN or a page is available, and it is VALIDATED only if no rune is UNKNOWN, ACTIVE
    /// or ASSIGNATED. For example, all runes UNKNOWN with one page available gives ACTIVE.
    /// </summary>
    public LanguageDataState GetState()
    {
        bool stateFound = false;
        bool hasActiveRune = false;
        foreach (RuneData data in runes)
        {
            switch (data.GetState())
            {
                case RuneStateData.NEW:
                    return LanguageDataState.NEW;

                case RuneStateData.ACTIVE:
                    hasActiveRune = true;
                    stateFound = true;
                    break;

                case RuneStateData.ASSIGNATED:
                    hasActiveRune = true;
                    stateFound = true;
                    break;

                case RuneStateData.VALIDATED:
                    stateFound = true;
                    break;

                // Unknown runes still count as unfinished, so they block the VALIDATED state.
                default://UNKOWN
                    hasActiveRune = true;
                    break;
            }            
        }

        if(stateFound || HasAvailablePage())
        {
            if (hasActiveRune)
            {
                return LanguageDataState.ACTIVE;
            }
            else
            {
                return LanguageDataState.VALIDATED;
            }
        } else
        {
            return LanguageDataState.UNKNOW;
        }
    }

    public bool IsTranslated()
    {
        foreach (RuneData data in runes)
        {
            if (!data.IsTranslated())
            {
                return false;
            }
        }
        return true;
    }

    //Is there some available pages in the journal.
    public bool HasAvailablePage()
    {
        return availablePages.Count > 0;
    }

    public bool HasValidatedRunes()
    {
        foreach (RuneData data in runes)
        {
            if (data.GetState() == RuneStateData.VALIDATED)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasNewRunes()
    {
        foreach (RuneData data in runes)
        {
            if (data.GetState() == RuneStateData.NEW)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasValidatedLinkedRunes()
    {
        foreach (RuneData data in runes)
        {
            RuneDefinition def = data.GetDefinition();
            if (def.isLinkedRune && data.GetState() == RuneStateData.VALIDATED)
            {
                return true;
            }
        }
        return false;
    }

    public HashSet<int> GetAvailablePages()
    {
        return availablePages;
    }

    /// <summary>
    /// Returns whether the page was new, even when allowSeveralWrite lets an already known page be
    /// shown again. With autoValidate, each slot of a page that is not yet valid gets its rune
    /// discovered and selected into it; slots may belong to other languages, so they are resolved
    /// through the controller. forceOpen opens the journal at once; otherwise the journal is only
    /// allowed to open itself.
    /// </summary>
    public bool RevelePage(int pageToRevele, bool allowSeveralWrite, bool autoValidate, bool forceOpen)
    {
        bool firstTime = !availablePages.Contains(pageToRevele);
        if (firstTime || allowSeveralWrite)
        {
            GameController game = GameController.GetInstance();
            Journal journal = game.GetJournal();
            LanguageController languageController = game.GetLanguageController();

            game.GetUIController().journalOpenUI.OnAddPage();

            if (firstTime)
            {
                availablePages.Add(pageToRevele);
                FlagNeedSave();
            }
            journal.SelectPage(languageType, pageToRevele);
            JournalLanguageUI.JournalPage uiPage = journal.GetJournalLanguageUI(languageType).GetPage(pageToRevele);
            if (autoValidate && !uiPage.IsValid())
            {
                foreach (JournalSlotUI slot in uiPage.GetPageSlots())
                {
                    languageController.GetLanguageData(slot.language).AddRuneIfUnknown(slot.runeId);
                    slot.Select(languageController.GetLanguageData(slot.language).GetRuneData(slot.runeId), false);

                }
                FlagNeedSave();
            }
            if (forceOpen)
            {
                journal.OpenJournal(false);
            } else
            {
                journal.AuthoriseAutoOpen();
            }
        }
        return firstTime;
    }

    public bool CanRevelePage(int pageToRevele)
    {
        return !availablePages.Contains(pageToRevele);
    }

    /// <summary>
    /// A page is valid when every slot's rune, looked up in the slot's own language, is VALIDATED;
    /// a page with no slots counts as valid.
    /// </summary>
    public bool IsValidPage(int pageId)
    {
        Journal journal = GameController.GetInstance().GetJournal();
        JournalLanguageUI.JournalPage uiPage = journal.GetJournalLanguageUI(languageType).pages[pageId];
        foreach (JournalSlotUI slot in uiPage.GetPageSlots())
        {
            RuneStateData state = GameController.GetInstance().GetLanguageController().GetLanguageData(slot.language).GetRuneData(slot.runeId).GetState();
            if(state != RuneStateData.VALIDATED)
            {
                return false;
            }
        }
        return true;
    }

    public string GetSerializedData()
    {
        // Rebuilds only when needSave is set; pages come out in whatever order the set enumerates
        // them.
        if (needSave)
        {
            bool first = true;
            StringBuilder final = new StringBuilder();
            foreach (RuneData data in runes)
            {
                if (!first)
                {
                    final.Append(";");
                } else
                {
                    first = false;
                }
                final.Append(((int)data.GetState()).ToString());
                final.Append("$");
                // For a validated linked rune, GetAnnotation returns the linked rune's text, so
                // that text is what gets saved here.
                final.Append(ProtectAnnotation(data.GetAnnotation(false)));
            }
            final.Append("#");

            first = true;
            foreach (RuneData data in runes)
            {
                if (!first)
                {
                    final.Append(";");
                } else
                {
                    first = false;
                }
                // The slot id saved is the slot's runeId, which Load passes back to SearchSlot.
                final.Append(data.GetAssignatedSlotId().ToString());
            }

            final.Append("#");

            first = true;
            foreach (int page in availablePages)
            {
                if (!first)
                {
                    final.Append(";");
                }
                else
                {
                    first = false;
                }
                final.Append(page.ToString());
            }

            final.Append("#");

            first = true;
            foreach (int runeId in foundRunesOrder)
            {
                if (!first)
                {
                    final.Append(";");
                }
                else
                {
                    first = false;
                }
                final.Append(runeId.ToString());
            }

            serializedData = final.ToString();
            needSave = false;
        }
        return serializedData;
    }

    private string ProtectAnnotation(string annotation)
    {
        // Replaces the '#', ';' and '$' separators, plus '@', newline and '=', with substitute
        // characters so annotation text cannot split the save string; UnProtectAnnotation reverses
        // this.
        return annotation.Replace("@", "§").Replace("\n", "½").Replace("#", "¾").Replace(";", "¼").Replace("=", "±").Replace("$", "¶");
    }

    private string UnProtectAnnotation(string annotation)
    {
        return annotation.Replace("§", "@").Replace("½", "\n").Replace("¾", "#").Replace("¼", ";").Replace("±", "=").Replace("¶", "$");
    }

    public void FlagNeedSave()
    {
        needSave = true;
        // Emptying the cache forces GetSerializedData to rebuild on its next call.
        serializedData = "";
    }

    public bool NeedSave()
    {
        return needSave;
    }

}
