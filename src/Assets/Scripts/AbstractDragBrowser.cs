/*
 * A browser that drags a cursor: StartDrag begins, LoopDrag continues, TryQuitDrag may end it, and
 * UpdateSelectedInteractive can replace the selection by reference.
 */
using UnityEngine;

public interface AbstractDragBrowser
{
    void QuitBrowser();
    void ForceQuit();
    Vector3 GetCursorPosition();
    void StartDrag();
    void LoopDrag();
    bool TryQuitDrag(bool onAction, bool keepAction, bool onCancel, bool onShortCut);
    void UpdateSelectedInteractive(ref AbstractPadInteractive selected, PadStick padStick, Camera mainCamera, bool isCursorOff);
    bool AllowShortcut();
}
