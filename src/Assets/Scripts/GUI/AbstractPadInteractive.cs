/*
 * Contract for an element the pad can point at. It reports its cursor position and type, its radar
 * status and its nearness to the player, plus an interaction offset with a priority for choosing
 * among candidates. It can also hand out a spot, an item receiver or a UI to enter.
 */
using UnityEngine;

public interface AbstractPadInteractive
{
    bool CanBeUsedByPlayer();
    Vector3 GetCursorScreenPosition(Camera camera);
    InteractiveCursorType GetCursorType();
    int GetInstanceId();
    bool InRadar();
    bool IsNear(Vector3 playerPosition, Vector3 playerDirection);
    bool IsRadarNew();
    bool DisplayCursor();
    Vector3 GetCursorWorldPosition();
    float GetInteractionOffset(Vector3 playerPosition, Vector3 playerDirection, out int priority, bool isPrevious, bool onCover);
    ItemReceiver GetItemReceiver();
    AbstractSpot GetNewSpot(HumanoidMove humanoid);
    bool IsActivate();
    bool SkipSeenTest();
    OverableUI TryEnterUI(bool onSelect);
}
