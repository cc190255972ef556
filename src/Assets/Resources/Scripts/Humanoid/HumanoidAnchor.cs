/*
 * Something a humanoid anchors to: transform, speed, action and stop.
 */
using UnityEngine;

public interface HumanoidAnchor
{
    Transform GetAnchorTransform();
    bool ForceY();
    bool IsOnAction();
    void ForceStop();
    float GetSpeed();
}
