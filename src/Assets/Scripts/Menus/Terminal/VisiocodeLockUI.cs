using UnityEngine;

// The code is the line of runes to type of a one line definition; unlockState goes to 1 once it is typed
public class VisiocodeLockUI : MonoBehaviour
{
    public TerminalDefinition code;
    public TerminalBulleUI bulle;
    public ExternalState unlockState;

    public void Init()
    {
        bulle.Init();
    }

    public void Resume()
    {
        bool unlocked = IsUnlocked();
        bulle.Resume(code, 0, code.speechs[0].rightSpeaking, true, !unlocked, unlocked, 0);
    }

    public LanguageType GetLanguage()
    {
        return code.speechs[0].rightSpeaking ? code.languageA : code.languageB;
    }

    private bool IsUnlocked()
    {
        return unlockState.GetState() > 0;
    }

    public bool CanEnterRune()
    {
        return !IsUnlocked() && !bulle.IsOnAnimation();
    }

    public void EnterRune(RuneData runeData)
    {
        bulle.EnterRune(runeData);
    }

    // Animation events at the end of the validateur "Valid" / "Unvalid"
    public void OnValidEnd()
    {
        bulle.OnValidEnd();
        unlockState.ForceState(1);
        Resume();
    }

    public void OnUnvalidEnd()
    {
        bulle.OnUnvalidEnd();
    }

    public void LateLoop()
    {
        bulle.LateLoop();
    }
}
