/*
 * Holds the runtime state of one rune: its progress state, the journal slot it sits in, and the
 * player's annotation with a cached uppercase copy. Load restores it from saved values by
 * attaching it to a slot of the journal UI, while AssignSlot, UnAssignSlot and ValidSlot move it
 * through ACTIVE, ASSIGNATED and VALIDATED during play. Every change that affects saving is
 * reported to the owning LanguageData through the language controller. Linked runes answer
 * annotation and translation questions through the rune they point to.
 */
using System.Text;
using UnityEngine;

public class RuneData
{
    private LanguageType languageType;
    private int id;
    private I18nEntry i18n;
    private Sprite smallRune;
    private Sprite largeRune;
    private Sprite assignatedRune;
    private RuneStateData state;
    private JournalSlotUI assignatedSlot;
    private RuneDefinition def;
    private string annotation;
    /// <summary>
    /// Uppercase form of annotation, rebuilt whenever annotation changes.
    /// </summary>
    private string annotationUpper;

    public RuneData(LanguageType newLanguageType, int newId, RuneDefinition newDef)
    {
        languageType = newLanguageType;
        id = newId;
        def = newDef;

        i18n = def.runeI18n;
        annotation = "";
        annotationUpper = "";
        state = RuneStateData.UNKNOWN;
        assignatedSlot = null;

        smallRune = def.smallRune;
        largeRune = def.largeRune;
        assignatedRune = def.assignatedRune;
    }

    public void Load(RuneStateData targetRuneState, int runeSlot, JournalLanguageUI journalLanguageUI, string newAnnotation)
    {
        annotation = newAnnotation;
        BuildUpperAnnotation();

        //ASSIGNATED : al rune has to has the same behaviour when we call "Select"
        switch (targetRuneState)
        {
            case RuneStateData.ASSIGNATED:
                // The saved slot id is searched in this language's journal UI; if no such slot
                // exists, the rune is left ACTIVE with no slot.
                assignatedSlot = journalLanguageUI.SearchSlot(runeSlot, false);
                if (assignatedSlot == null)
                {
                    state = RuneStateData.ACTIVE;
                } else
                {
                    state = RuneStateData.ASSIGNATED;
                    assignatedSlot.Select(this, true);
                }
                break;

            case RuneStateData.VALIDATED:
                assignatedSlot = journalLanguageUI.SearchSlot(runeSlot, false);
                if (assignatedSlot == null)
                {
                    state = RuneStateData.ACTIVE;
                } else
                {
                    // Select runs while the state is ASSIGNATED, and VALIDATED is set afterwards,
                    // before the slot's Valid and SwitchRuneType calls.
                    state = RuneStateData.ASSIGNATED;
                    assignatedSlot.Select(this, true);
                    state = RuneStateData.VALIDATED;
                    assignatedSlot.Valid();
                    assignatedSlot.SwitchRuneType();
                }
                break;

            case RuneStateData.NEW:
            case RuneStateData.UNKNOWN:
            case RuneStateData.ACTIVE:
            default:
                state = targetRuneState;
                assignatedSlot = null;
                break;
        }
        
    }

    public int GetId()
    {
        return id;
    }

    public string GetTranslation(I18nType type)
    {
        return i18n.GetTranslation(type);
    }

    public string GetAnnotation(bool isUpper)
    {
        // A validated linked rune shows the linked rune's annotation, which may itself redirect
        // further.
        if(def.isLinkedRune && state == RuneStateData.VALIDATED)
        {
            LanguageController languageController = GameController.GetInstance().GetLanguageController();
            LanguageData data = languageController.GetLanguageData(def.linkedLanguageType);
            return data.GetRuneData(def.linkedRuneId).GetAnnotation(isUpper);
        }

        if (isUpper)
        {
            return annotationUpper;
        } else
        {
            return annotation;
        }
    }

    public void SetAnnotation(string rawAnnotation)
    {
        string formatedAnnotation = JournalAnnotationText.FormatAnnotationText(rawAnnotation).Trim();
        // A save is flagged only when the formatted, trimmed text differs from the current one.
        if(annotation == null || !annotation.Equals(formatedAnnotation))
        {
            FlagNeedSave();
        }
        annotation = formatedAnnotation;
        BuildUpperAnnotation();
    }

    public bool HasAnnotation()
    {
        if (def.isLinkedRune && state == RuneStateData.VALIDATED)
        {
            LanguageController languageController = GameController.GetInstance().GetLanguageController();
            LanguageData data = languageController.GetLanguageData(def.linkedLanguageType);
            return data.GetRuneData(def.linkedRuneId).HasAnnotation();
        }

        // Annotations made only of whitespace count as none.
        return annotation != null && !annotation.Trim().Equals("");
    }

    public Sprite GetSmallRune()
    {
        return smallRune;
    }

    public Sprite GetLargeRune()
    {
        return largeRune;
    }

    public Sprite GetAssignatedRune()
    {
        return assignatedRune;
    }

    public RuneStateData GetState()
    {
        return state;
    }

    public RuneData GetLinkedRune()
    {
        if (def.isLinkedRune)
        {
            LanguageController languageController = GameController.GetInstance().GetLanguageController();
            LanguageData data = languageController.GetLanguageData(def.linkedLanguageType);
            return data.GetRuneData(def.linkedRuneId);
        } else
        {
            return null;
        }
    }

    public bool IsTranslated()
    {
        // Translated means validated, or placed in a slot that reports itself valid; a linked rune
        // also needs its linked rune translated, which is checked recursively.
        return (state == RuneStateData.VALIDATED || (assignatedSlot != null && assignatedSlot.IsValid())) && (!def.isLinkedRune || GetLinkedRune().IsTranslated());
    }

    public void SetState(RuneStateData newState)
    {
        if(state != newState)
        {
            FlagNeedSave();
        }
        state = newState;
    }

    public void Add()
    {
        // Only an UNKNOWN rune becomes NEW, and no save is flagged here;
        // LanguageData.AddRuneIfUnknown does that.
        if(state == RuneStateData.UNKNOWN)
        {
            state = RuneStateData.NEW;
        }
    }

    public void AssignSlot(JournalSlotUI targetSlot)
    {
        // Moving to a different slot (compared by instance id) unselects the old slot first. A
        // save is flagged when the slot changes or when the rune was not already assigned.
        if(assignatedSlot != null && assignatedSlot.GetInstanceID() != targetSlot.GetInstanceID())
        {
            assignatedSlot.Unselect(false);
            FlagNeedSave();
        } else if(state != RuneStateData.ASSIGNATED || assignatedSlot == null)
        {
            FlagNeedSave();
        }
        assignatedSlot = targetSlot;
        state = RuneStateData.ASSIGNATED;
    }

    public void UnAssignSlot()
    {
        // Returns the rune to ACTIVE with no slot; a save is flagged unless it was already in that
        // state.
        if(state != RuneStateData.ACTIVE || assignatedSlot != null)
        {
            FlagNeedSave();
        }
        assignatedSlot = null;
        state = RuneStateData.ACTIVE;
    }

    public void ValidSlot()
    {
        if (state != RuneStateData.VALIDATED)
        {
            FlagNeedSave();
        }
        state = RuneStateData.VALIDATED;
    }

    private void FlagNeedSave()
    {
        // Needs the language controller initialised, since the flag lives on the owning
        // LanguageData.
        GameController.GetInstance().GetLanguageController().GetLanguageData(languageType).FlagNeedSave();
    }

    public int GetAssignatedSlotId()
    {
        // -1 means no slot and matches the no-slot fallback in LanguageData.Load.
        if (assignatedSlot == null)
        {
            return -1;
        } else
        {
            return assignatedSlot.runeId;
        }
    }

    public LanguageType GetLanguageType()
    {
        return languageType;
    }

    public RuneDefinition GetDefinition()
    {
        return def;
    }

    private void BuildUpperAnnotation()
    {
        if (annotation.Length > 0)
        {
            StringBuilder builder = new StringBuilder(annotation.Length);

            foreach (char c in annotation)
            {
                // The title-case and lowercase forms of the two digraph letters map to the
                // title-case form, not to the full capital that ToUpper would give; every other
                // character is uppercased on its own.
                switch (c)
                {
                    case 'ǅ':
                        builder.Append('ǅ');
                        break;

                    case 'ǆ':
                        builder.Append('ǅ');
                        break;

                    case 'ǲ':
                        builder.Append('ǲ');
                        break;

                    case 'ǳ':
                        builder.Append('ǲ');
                        break;

                    default:
                        builder.Append(c.ToString().ToUpper());
                        break;
                }
            }

            annotationUpper = builder.ToString();
        } else
        {
            annotationUpper = "";
        }
    }
}
