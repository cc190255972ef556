/*
 * Contract for a draggable UI element; while it is dragged and when it is dropped, it is handed
 * the overed UI and the item receiver under it.
 */
using UnityEngine;

public interface DragableUI
{
    void StartDrag();
    void LoopDrag(OverableUI targetUI, ItemReceiver targetItemReceiver);
    void QuitDrag(OverableUI targetUI, ItemReceiver targetItemReceiver);
    Transform GetTransform();
    AbstractDragBrowser GetOnDragBrowser();
}
