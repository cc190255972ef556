/*
 * Describes a spot that drives a humanoid. Init sets it up, Loop and PhysicLoop run it, and Quit
 * leaves it. It also answers how the humanoid moves there, whether it is finished, whether it can
 * be escaped, and which camera rule, cursor, animator and pad browser apply.
 */
using UnityEngine;

public interface AbstractSpot
{
    Vector3 GetTargetPosition();
    void ForceLook(HumanoidMove humanoid);
    void Init(HumanoidMove humanoid);
    void Loop(HumanoidMove humanoid, bool onCinematic);
    void PhysicLoop(HumanoidMove humanoid);
    void Quit(HumanoidMove humanoid);
    SpotType GetSpotType(HumanoidMove humanoid);
    /// <summary>
    /// Gets the caller's default maximum distance to the destination, so a spot can keep it or
    /// return its own.
    /// </summary>
    float GetDestinationDistanceMax(float defaultDistanceMax);
    bool ForceWalk();
    bool ForceRun();
    bool ForceTargetPosition();
    SpotState GetSpotState();
    bool AutoRotateHumanoid(HumanoidMove humanoid);
    bool IsFinish();
    void ForceFinish(HumanoidMove humanoid);
    bool IsPlayerOnAction();
    bool TryResetSpot(AbstractSpot newSpot);
    bool IsSameSpot(AbstractSpot newSpot);
    void OnZoomCut(HumanoidMove humanoid);
    void OnUnZoomCut(HumanoidMove humanoid);
    void OnUnZoomEnd(HumanoidMove humanoid);
    bool GoToDown();
    bool IsCover();
    bool CanBeEscaped();
    InteractiveCursorType GetAimCursor();
    HumanoidAnimatorType GetAnimatorType();
    Vector3 GetHumanoidDirection(HumanoidMove humanoid);
    void ForceFinishMove();
    bool CanChangeZoneCamera();
    bool CanBeEchapOnPC();
    bool CanSwitchToStickMove(HumanoidMove humanoid);
    bool IsFinishForTest();
    AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser);
    AbstractPadInteractive[] GetRadarInteractives();
    AbstractPadUI GetUIBrowser();
}
