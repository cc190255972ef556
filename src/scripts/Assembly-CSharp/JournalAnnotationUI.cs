/*
 * Input panel for writing a rune's annotation. Show fills the field from the rune data and finds
 * the matching journal key. Each frame, Loop gives focus back to the field and LateLoop keeps the
 * panel on the key. Valid stores the text in the rune data, closes the panel, launches the journal
 * feedback and asks the game save to store the journal.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalAnnotationUI : MonoBehaviour
{
    public InputField inputField;
    public Image runeImg;

    private RuneData runeData;
    private JournalKeyUI key;

    public void Init()
    {
        runeData = null;
        key = null;
        gameObject.SetActive(false);
    }

    public void Loop()
    {
        // Focus is restored whenever the field loses it while the panel is open.
        if (IsOpen() && !inputField.isFocused)
            inputField.ActivateInputField();
    }

    public void LateLoop()
    {
        if (IsOpen() && key != null)
            transform.position = key.GetPosition();
    }

    // Ouvre la saisie de l'annotation, sauf si la plateforme a son clavier virtuel
    public void Show(RuneData newRuneData)
    {
        GameController gameController = GameController.GetInstance();
        if (gameController.GetPlateformController().OpenVirtualKeyboard(newRuneData))
            return;

        runeData = newRuneData;
        key = gameController.GetJournal().GetJournalLanguageUI(runeData.GetLanguageType()).SearchKey(runeData.GetId());
        runeImg.sprite = runeData.GetLargeRune();
        inputField.text = runeData.GetAnnotation(false);
        gameObject.SetActive(true);
        inputField.ActivateInputField();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        runeData = null;
    }

    public void Valid()
    {
        GameController gameController = GameController.GetInstance();
        runeData.SetAnnotation(inputField.text);
        // Hide clears runeData, so the text has to be stored before it runs.
        Hide();
        gameController.GetJournal().feedBack.Launch();
        gameController.GetPlaceController().GetGameSave().TrySaveJournal();
    }

    public bool IsOpen()
    {
        return gameObject.activeSelf;
    }
}
