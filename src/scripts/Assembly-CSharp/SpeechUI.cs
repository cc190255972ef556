/*
 * Speech bubbles for a humanoid. StartSpeech stores the speech and opens the panel but shows no
 * bubble. OnSpeechEvent then fills the bubbles and plays the sounds, only once per speech because
 * it clears isTalking. While a speech is set, Loop shows the controller tip and LateLoop keeps the
 * panel on the humanoid's speech anchor. StopSpeech hides every bubble and clears the speech,
 * which ends IsDiplayed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechUI : MonoBehaviour
{
    public BulleUI[] bulles;
    public Image tips;
    public Sprite[] tipsSprites;

    private HumanoidMove humanoid;
    private Speech speech;
    private PNJ pnj;
    private HumanoidAnimator pnjAnimator;
    private bool playSound;
    private bool isTalking;

    public void Init()
    {
        foreach (BulleUI bulle in bulles)
            bulle.Init();
        humanoid = null;
        speech = null;
        isTalking = false;
        gameObject.SetActive(false);
    }

    public void Assign(HumanoidMove newHumanoid)
    {
        humanoid = newHumanoid;
    }

    public void UnAssign()
    {
        StopSpeech();
        humanoid = null;
    }

    public bool IsAssigned()
    {
        return humanoid != null;
    }

    // Les bulles apparaissent à l'event d'animation (OnSpeechEvent)
    public void StartSpeech(Speech newSpeech, PNJ newPnj, HumanoidAnimator newPnjAnimator, bool newPlaySound)
    {
        // Stopping first hides every bubble of a previous speech, which may have had more lines.
        StopSpeech();
        speech = newSpeech;
        pnj = newPnj;
        pnjAnimator = newPnjAnimator;
        playSound = newPlaySound;
        isTalking = true;
        gameObject.SetActive(true);
    }

    public void OnSpeechEvent()
    {
        if (!isTalking)
            return;
        isTalking = false;

        // Only the smaller count is filled: with 3 bubbles and 5 lines the last two lines get no
        // bubble, and with more bubbles than lines the extra ones stay hidden.
        for (int i = 0; i < bulles.Length && i < speech.speechLines.Length; i++)
        {
            bulles[i].Show(speech.speechLines, i, pnj, pnjAnimator, speech.pnjRappelType);
            bulles[i].Activate();
        }

        if (playSound)
        {
            foreach (string soundEvent in speech.soundEvents)
                pnjAnimator.PlaySound(soundEvent);
        }
    }

    public void StopSpeech()
    {
        foreach (BulleUI bulle in bulles)
        {
            bulle.Hide();
            bulle.Desactivate();
        }
        speech = null;
        isTalking = false;
        gameObject.SetActive(false);
    }

    public bool IsDiplayed()
    {
        return speech != null;
    }

    public bool IsTalking()
    {
        return isTalking;
    }

    public BulleUI GetFirstBulle()
    {
        return bulles[0];
    }

    // Les bulles suivantes, la première passant par le PNJ
    public AbstractPadInteractive[] GetAdditionnalPadInteractives()
    {
        System.Collections.Generic.List<AbstractPadInteractive> interactives = new System.Collections.Generic.List<AbstractPadInteractive>();
        for (int i = 1; i < bulles.Length; i++)
        {
            // Bubbles whose trad can't be used by the player are left out of the pad list.
            if (bulles[i].trad.CanBeUsedByPlayer())
                interactives.Add(bulles[i].trad);
        }
        return interactives.ToArray();
    }

    public void Loop()
    {
        if (IsDiplayed())
        {
            InputsController.ControllerType controllerType = GameController.GetInstance().GetInputsController().GetControllerType();
            // The tip waits until the bubbles have appeared, and it is never shown with a
            // keyboard.
            tips.gameObject.SetActive(!isTalking && controllerType != InputsController.ControllerType.KEYBOARD);
            // tipsSprites is indexed by the ControllerType value, so it needs one entry for each
            // value.
            tips.sprite = tipsSprites[(int)controllerType];
        }
    }

    public void LateLoop(bool hasResolutionChanged)
    {
        if (IsDiplayed())
        {
            // humanoid must be assigned while a speech is displayed, since its anchor is read
            // every frame.
            transform.position = GameController.GetInstance().GetCameraController().GetCamera().WorldToScreenPoint(humanoid.GetSpeechAnchor());
            foreach (BulleUI bulle in bulles)
                bulle.LateLoop(hasResolutionChanged);
        }
    }
}
