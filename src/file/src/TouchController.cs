using UnityEngine;

// A touch screen: the taps are the clicks and there is no drag, a key is taken by a tap then put by a tap on its slot
public class TouchController : MouseController
{
    private bool showCursor;

    public TouchController(Cursors newCursors, Camera newMainCamera, bool newShowCursor) : base(newCursors, newMainCamera)
    {
        showCursor = newShowCursor;
    }

    public bool OnTouch()
    {
        return player.GetButtonDown(ACTION);
    }

    public override bool OnStartDrag()
    {
        return false;
    }

    public override void DisplayCursor(bool displayCursor)
    {
        base.DisplayCursor(displayCursor && showCursor);
    }
}
