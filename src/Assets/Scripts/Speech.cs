using UnityEngine;

/// <summary>
/// Dialogue asset: its lines and what happens after the last one.
/// </summary>
public class Speech : ScriptableObject {
    public SpeechLine[] speechLines;
    public bool noTalkAction;	// If true, don't do a talkAction at the end of speech
    public HumanoidTalkType talkAction;
    public bool hasPlayerAction;
    public HumanoidActionType playerAction;
    public JournalPnjRappelType pnjRappelType;
    public string[] soundEvents;
}
