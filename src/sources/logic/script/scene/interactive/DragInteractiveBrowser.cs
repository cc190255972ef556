using UnityEngine;

// The stick pushes the dragged element (DragInteractive asks MoveDirection), which stays selected
public class DragInteractiveBrowser : AbstractPadInteractiveBrowser
{
    private DragInteractive dragInteractive;

    public DragInteractiveBrowser(DragInteractive newDragInteractive, int newBrowserId) : base(newBrowserId.ToString())
    {
        dragInteractive = newDragInteractive;
    }

    public override void UpdateSelectedInteractive(ref AbstractPadInteractive selected, PadStick padStick, Camera mainCamera, bool isCursorOff)
    {
        selected = dragInteractive;
    }
}
