/*
 * Tracks when one page of a language's data can be revealed and queues it on the player
 * controller. Resume sets the starting value from the language data: a page that can no longer be
 * revealed counts as already revealed. While active, Loop checks every condition, and when all
 * pass it queues this object with AddPageToRevele. RevelePage later writes the page and saves the
 * current place when the write reports a change. GetState gives 0 for not revealed, 1 for revealed
 * and 2 for revealed and valid.
 */
using UnityEngine;

public class PageRevelator : AbstractOperated
{
    public AbstractInteractiveState.OperatedOperation[] conditions;
    public LanguageType language;
    public int pageId;
    public bool allowSeveralWrite;
    public bool autoValidate;
    private bool revelated;

    public override void Init()
    {
    }

    public override void Resume()
    {
        // Inverted on purpose: when CanRevelePage is false, revelated starts true and Loop never
        // queues the page.
        revelated = !GameController.GetInstance().GetLanguageController().GetLanguageData(language).CanRevelePage(pageId);
        UpdateIsRevelated();
    }

    public override void Loop()
    {
        if (isActiveAndEnabled)
        {
            UpdateIsRevelated();
        }
    }

    public override void LateLoop()
    {
    }

    public override void PhysicLoop()
    {
    }

    private void UpdateIsRevelated()
    {
        GameController gc = GameController.GetInstance();
        // Only one page can be pending at a time, so nothing happens while the player still has
        // one queued.
        if (!revelated && !gc.GetPlayerController().HasPageToRevele())
        {
            // Starts true so that an empty conditions array reveals the page immediately.
            revelated = true;
            foreach (AbstractInteractiveState.OperatedOperation condition in conditions)
            {
                if (!condition.IsValid())
                {
                    revelated = false;
                    break;
                }
            }
            // revelated stays true even when the page can no longer be revealed, so this check is
            // not retried.
            if (revelated && gc.GetLanguageController().GetLanguageData(language).CanRevelePage(pageId))
            {
                gc.GetPlayerController().AddPageToRevele(this);
            }
        }
    }

    public void ForceRevelated()
    {
        GameController gc = GameController.GetInstance();
        // Skips the conditions. It queues when the page is not yet revealed and still revealable,
        // or every time when allowSeveralWrite is set, then marks it revealed so Loop stops.
        if ((!revelated && gc.GetLanguageController().GetLanguageData(language).CanRevelePage(pageId)) || allowSeveralWrite)
        {
            gc.GetPlayerController().AddPageToRevele(this);
        }
        revelated = true;
    }

    public void RevelePage()
    {
        GameController gc = GameController.GetInstance();
        // Saves the current place only when the language data reports that the page was written.
        if (gc.GetLanguageController().GetLanguageData(language).RevelePage(pageId, allowSeveralWrite, autoValidate, false))
        {
            PlaceController placeController = gc.GetPlaceController();
            placeController.GetGameSave().SavePlace(placeController.GetCurrentPlace(), true);
        }
    }

    public override bool IsOnAction()
    {
        return false;
    }

    public override bool IsCinematic()
    {
        return false;
    }

    public override int GetState()
    {
        if (revelated)
        {
            if (GameController.GetInstance().GetLanguageController().GetLanguageData(language).IsValidPage(pageId))
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return 0;
        }
    }

    public override int GetNbState()
    {
        return 3;
    }

    public override bool IsOnAnimation()
    {
        return IsOnAction();
    }
}
