/*
 * Lets the stick turn a dragged puzzle element one position at a time. The browser counts
 * positions from where the drag started, and GetCursorPosition turns that count into an offset on
 * y, or on x for a horizontal drag. A drag ends on action or cancel, and cancel first restores the
 * starting position; the other calls are forwarded to the element.
 */
using UnityEngine;

// The stick turns the dragged element step by step: the cursor goes one rotation step further on the drag axis
public class PuzzleRotateElementBrowser : AbstractDragBrowser
{
    private bool vertical;
    private bool diagonal;
    private AbstractRotateElementPuzzle element;
    private int startPosition;
    private int currentPosition;
    private float cursorStep;
    // -1 when the rotation loops
    private int positionMax;

    public PuzzleRotateElementBrowser(bool newVertical, bool newDiagonal, AbstractRotateElementPuzzle newElement, int newCurrentPosition, float newCursorStep, int newPositionMax, int newBrowserId)
    {
        vertical = newVertical;
        diagonal = newDiagonal;
        element = newElement;
        startPosition = newCurrentPosition;
        currentPosition = newCurrentPosition;
        cursorStep = newCursorStep;
        positionMax = newPositionMax;
    }

    public void QuitBrowser()
    {
        element.AutoExit(true);
    }

    public void ForceQuit()
    {
        element.QuitDrag(null, null);
        QuitBrowser();
    }

    public Vector3 GetCursorPosition()
    {
        // Example: start 2, current 4 and a step of 30 give an offset of 60.
        float offset = (currentPosition - startPosition) * cursorStep;
        return vertical || diagonal ? new Vector3(0, offset, 0) : new Vector3(offset, 0, 0);
    }

    public void StartDrag()
    {
        element.StartDrag();
    }

    public void LoopDrag()
    {
        element.LoopDrag(null, null);
    }

    public bool TryQuitDrag(bool onAction, bool keepAction, bool onCancel, bool onShortCut)
    {
        if (onCancel)
        {
            currentPosition = startPosition;
        }
        if (onAction || onCancel)
        {
            element.QuitDrag(null, null);
            return true;
        }
        return false;
    }

    public void UpdateSelectedInteractive(ref AbstractPadInteractive selected, PadStick padStick, Camera mainCamera, bool isCursorOff)
    {
        selected = element;
        if (isCursorOff || !padStick.IsOnAction())
        {
            return;
        }
        Vector2 axis = padStick.GetAxis();
        // A diagonal drag adds both axes: (0.5, -0.7) gives -0.2, so the element steps back; a way
        // of exactly 0 also counts as one step back.
        float way = diagonal ? axis.x + axis.y : (vertical ? axis.y : axis.x);
        int nextPosition = currentPosition + (way > 0 ? 1 : -1);
        // With positionMax 3 and the element at 3, a forward step to 4 is refused; with -1 there
        // is no bound, so the position can go below 0 or past any count.
        if (positionMax < 0 || (nextPosition >= 0 && nextPosition <= positionMax))
        {
            currentPosition = nextPosition;
        }
    }

    public bool AllowShortcut()
    {
        return false;
    }
}
