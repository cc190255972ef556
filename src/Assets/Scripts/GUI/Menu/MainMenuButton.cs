/// <summary>
/// Button on a main menu page. Loop runs its roll behaviour, and a UI click while its page is open
/// sends buttonId to that page's OnClic, where the meaning of the id depends on the page. It counts
/// as displayed only when both the button and its page are active. It always accepts hover, keeps
/// the cursor on, and shows no tooltip or rune tip.
/// </summary>
public class MainMenuButton : RollButtonUI
{
    public AbstractMainMenu menu;
    public int buttonId;

    public void Loop()
    {
        LoopRoll();
    }

    public override void CheckClick()
    {
        if (menu.IsOpen() && GameController.GetInstance().GetInputsController().OnUiClic())
        {
            menu.OnClic(buttonId);
        }
    }

    public override bool IsDisplayed()
    {
        return gameObject.activeSelf && menu.IsOpen();
    }

    public override InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.BUTTON;
    }

    public override AbstractRuneTip GetRuneTip()
    {
        return null;
    }

    public override bool CanOver()
    {
        return true;
    }

    public override bool ForceCusorOn()
    {
        return true;
    }

    public override string GetOverSoundEvent()
    {
        return "Play_generic_hover";
    }

    public override bool DisplayToolTip()
    {
        return false;
    }
}
