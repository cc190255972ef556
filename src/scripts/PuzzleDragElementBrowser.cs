/*
 * Lets the stick move a dragged puzzle element between fixed target positions. The browser keeps
 * the index of the current target, and UpdateSelectedInteractive moves it to the nearest target in
 * the stick's direction. GetCursorPosition reports that target's coordinate on a single axis. A
 * drag ends on action or cancel, and cancel first restores the starting target; the other calls
 * are forwarded to the element.
 */
using UnityEngine;

// The stick moves the dragged element from target to target, on the screen axis of the targets
public class PuzzleDragElementBrowser : AbstractDragBrowser
{
    private bool vertical;
    private AbstractDragElementPuzzle element;
    private int startTarget;
    private int currentTarget;
    /// <summary>
    /// One coordinate per target, read as y when vertical and as x otherwise; the array indices are
    /// the target ids.
    /// </summary>
    private float[] targets1D;

    public PuzzleDragElementBrowser(bool newVertical, AbstractDragElementPuzzle newElement, int newCurrentTarget, float[] newTargets1D, int newBrowserId)
    {
        vertical = newVertical;
        element = newElement;
        startTarget = newCurrentTarget;
        currentTarget = newCurrentTarget;
        targets1D = newTargets1D;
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
        return vertical ? new Vector3(0, targets1D[currentTarget], 0) : new Vector3(targets1D[currentTarget], 0, 0);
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
            // Cancel puts the cursor back on the target the drag started from before the drag
            // ends.
            currentTarget = startTarget;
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
        // Only the sign of way matters, since it scales every distance equally.
        float way = vertical ? padStick.GetAxis().y : padStick.GetAxis().x;
        float distMin = float.MaxValue;
        float from = targets1D[currentTarget];
        // Example: targets [0, 100, 200, 50] from index 0 with way > 0 give distances 0, 100, 200,
        // 50, so index 3 is chosen; with way < 0 no distance is positive and the target stays.
        for (int i = 0; i < targets1D.Length; i++)
        {
            float dist = (targets1D[i] - from) * way;
            if (dist > 0 && dist < distMin)
            {
                currentTarget = i;
                distMin = dist;
            }
        }
    }

    public bool AllowShortcut()
    {
        return false;
    }
}
