/*
 * Walks a humanoid to an interactive object and runs its use through a step machine: MOVE, BEFORE,
 * INTERACTION, AFTER, END. A spot configured through its public fields is cloned for each use by
 * GetCopy, which binds the interactive and computes the stand point. Init then either stops or
 * teleports the humanoid and goes straight to BEFORE, or starts a walk in MOVE. Loop, called
 * repeatedly, advances the step, with CheckBeforeStep gating the start of the interaction and Quit
 * leaving it. spotState records failure or success, most queries answer from the current step, and
 * camera and zoom effects go through InteractiveCamera and the GameController singleton.
 */
using UnityEngine;

[System.Serializable]
public class InteractionSpot : AbstractSpot
{
    /// <summary>
    /// Object being used. It is set by the second constructor or by GetCopy, and it stays null on a
    /// spot made by the parameterless constructor.
    /// </summary>
    private AbstractInteractive interactive;

    /// <summary>
    /// Offset of the stand point from the interactive, read as (right, up, forward) in either the
    /// interactive's own axes or the snapped frame chosen by allowSeveralAngles.
    /// </summary>
    public Vector3 targetDelta;
    public bool allowSeveralAngles;
    /// <summary>
    /// Arrival tolerance for MOVE; GetDestinationDistanceMax never lets it shrink the caller's
    /// default.
    /// </summary>
    public float distanceTargetMax;
    /// <summary>
    /// When the humanoid is closer than this 2D distance to the stand point, it walks back before
    /// the interaction starts, unless staticPosition is set.
    /// </summary>
    public float distanceTargetMin;
    public bool forceTargetPosition;
    /// <summary>
    /// Maximum distance from the click position allowed on arrival; a negative value disables that
    /// check here and in GetHumanoidDirection.
    /// </summary>
    public float distanceToActionMax;
    public InteractiveCamera interactiveCamera;
    public bool down;
    public bool onAngle;
    public bool staticPosition;
    public TeleportType teleport;
    public Transform lookAt;
    /// <summary>
    /// Zone cameras the spot is usable on; an empty array means any camera, see CanBeUsedOnCamera.
    /// </summary>
    public ZoneCamera[] limitedCamera;
    public HideNormal hideNormal;

    public bool cinematic;
    /// <summary>
    /// Distance within which Loop launches the cinematic during MOVE; a negative value means any
    /// distance.
    /// </summary>
    public float cinematicDistMax;
    /// <summary>
    /// When set, Quit defers a spot built from this interactive onto the player's humanoid.
    /// </summary>
    public AbstractInteractive cinematicPlayer;

    private InteractionStep step;
    private SpotState spotState;
    private Vector3 targetPosition;
    /// <summary>
    /// Item passed to StartInteraction; it is null on every fresh copy until SetItemToUse is
    /// called.
    /// </summary>
    private ItemDefinition itemToUse;

    /// <summary>
    /// Largest angle between the look direction and the humanoid's forward at which
    /// GetHumanoidDirection already turns the humanoid toward the look direction.
    /// </summary>
    private float anticipateRotationAngleMin;
    /// <summary>
    /// When set, GetSpotType reports MOVE as TRANSITION rather than WALK.
    /// </summary>
    private bool forceFinishMove;

    /// <summary>
    /// Only meaningful while down or onAngle is set; IsCover masks it otherwise.
    /// </summary>
    private bool cover;

    public enum TeleportType
    {
        NO,
        MOVE,
        STATIC
    }

    public enum HideNormal
    {
        NO,
        LEFT,
        RIGHT,
        FORWARD,
        BACKWARD
    }

    private enum InteractionStep
    {
        MOVE,
        BEFORE,
        INTERACTION,
        AFTER,
        END
    }

    /// <summary>
    /// Parameterless form used by GetCopy; it leaves the spot without an interactive.
    /// </summary>
    public InteractionSpot()
    {
        InitNew();
        interactive = null;
    }

    public InteractionSpot(AbstractInteractive newInteractive, float newAnticipateRotationAngleMin)
    {
        InitNew();
        interactive = newInteractive;
        anticipateRotationAngleMin = newAnticipateRotationAngleMin;
        forceFinishMove = false;
    }

    /// <summary>
    /// Resets the configuration to a neutral spot: no teleport, camera OFF, no camera limits and no
    /// cinematic, with cinematicDistMax -1 meaning any distance. targetDelta, allowSeveralAngles,
    /// distanceTargetMin, lookAt and hideNormal keep their field defaults.
    /// </summary>
    private void InitNew()
    {
        staticPosition = false;
        teleport = TeleportType.NO;
        distanceTargetMax = 0;
        forceTargetPosition = false;
        distanceToActionMax = 0;
        interactiveCamera = new InteractiveCamera();
        interactiveCamera.cameraType = InteractiveCamera.InteractiveCameraType.OFF;
        down = false;
        onAngle = false;
        limitedCamera = new ZoneCamera[0];
        itemToUse = null;
        anticipateRotationAngleMin = 0;
        forceFinishMove = false;

        cinematic = false;
        cinematicDistMax = -1;
        cinematicPlayer = null;

        cover = false;
    }

    public Vector3 GetTargetPosition()
    {
        return targetPosition;
    }

    /// <summary>
    /// Needs interactive to be bound. Without allowSeveralAngles, targetDelta is applied along the
    /// interactive's transform axes. With it, the frame is turned toward the player, and if that
    /// point is off the humanoid's navmesh it falls back to the transform axes.
    /// </summary>
    private void ComputeTargetPosition(HumanoidMove humanoid)
    {
        Vector3 interactivePosition = interactive.GetTargetPosition();
        if (allowSeveralAngles)
        {
            Vector3 dir = interactivePosition - GameController.GetInstance().GetPlayerController().transform.position;
            // Snaps the player-to-interactive bearing to the nearest multiple of 90 degrees: +45
            // makes it round, and +360 keeps the quotient positive so the int cast floors.
            // Example: a bearing of 100 gives (100+360+45)/90 = 5.61, cast to 5, so 450, which is
            // 90 degrees; a bearing of -30 gives 375/90 = 4.17, cast to 4, so 360, which faces
            // forward.
            Vector3 newForward = Quaternion.Euler(0, (int)((Utils.SignedAngle2D(Vector3.forward, dir) + 360.0f + 45.0f) / 90.0f) * 90, 0) * Vector3.forward;
            // (z, 0, -x) is the horizontal right of newForward, so a forward of (0,0,1) gives
            // (1,0,0); up stays world up in this frame.
            targetPosition = interactivePosition + new Vector3(newForward.z, 0, -newForward.x) * targetDelta.x + Vector3.up * targetDelta.y + new Vector3(newForward.x, 0, newForward.z) * targetDelta.z;

            if (humanoid.IsOnNavMesh(targetPosition) == false)
            {
                targetPosition = interactivePosition + interactive.transform.right * targetDelta.x + interactive.transform.up * targetDelta.y + interactive.transform.forward * targetDelta.z;
            }
        }
        else
        {
            targetPosition = interactivePosition + interactive.transform.right * targetDelta.x + interactive.transform.up * targetDelta.y + interactive.transform.forward * targetDelta.z;
        }
    }

    /// <summary>
    /// Uses the explicit lookAt transform when it is set; otherwise the interactive turns the
    /// humanoid.
    /// </summary>
    public void ForceLook(HumanoidMove humanoid)
    {
        if (lookAt == null)
        {
            interactive.LookAtInteractive(humanoid);
        }
        else
        {
            humanoid.LookAt(lookAt.position);
        }
    }

    /// <summary>
    /// Builds the per-use spot from this template. interactiveCamera and limitedCamera are shared
    /// by reference, so the copy works on the template's camera object. interactive is assigned
    /// before ComputeTargetPosition, which needs it. The copy becomes cover only if it goes down or
    /// on angle, and either the humanoid's current spot is already cover or the new interactive is
    /// exactly a CinematicTarget.
    /// </summary>
    public InteractionSpot GetCopy(AbstractInteractive newInteractive, float newAnticipateRotationAngleMin, HumanoidMove humanoid)
    {
        InteractionSpot newSpot = new InteractionSpot();
        newSpot.targetDelta = targetDelta;
        newSpot.allowSeveralAngles = allowSeveralAngles;
        newSpot.distanceTargetMax = distanceTargetMax;
        newSpot.distanceTargetMin = distanceTargetMin;
        newSpot.forceTargetPosition = forceTargetPosition;
        newSpot.distanceToActionMax = distanceToActionMax;
        newSpot.anticipateRotationAngleMin = newAnticipateRotationAngleMin;
        newSpot.interactiveCamera = interactiveCamera;
        newSpot.down = down;
        newSpot.onAngle = onAngle;
        newSpot.hideNormal = hideNormal;
        newSpot.interactive = newInteractive;
        newSpot.limitedCamera = limitedCamera;
        newSpot.staticPosition = staticPosition;
        newSpot.teleport = teleport;
        newSpot.lookAt = lookAt;
        newSpot.ComputeTargetPosition(humanoid);
        newSpot.itemToUse = null;
        newSpot.forceFinishMove = false;

        newSpot.cinematic = cinematic;
        newSpot.cinematicDistMax = cinematicDistMax;
        newSpot.cinematicPlayer = cinematicPlayer;

        newSpot.cover = false;
        if (down || onAngle)
        {
            if (humanoid != null)
            {
                AbstractSpot humanoidSpot = humanoid.GetCurrentSpot();
                if (humanoidSpot != null)
                {
                    if (humanoidSpot.IsCover() || newInteractive.GetType().Equals(typeof(CinematicTarget)))
                    {
                        newSpot.cover = true;
                    }
                }
            }
        }
        return newSpot;
    }

    /// <summary>
    /// Call this after binding. Static and teleporting spots skip MOVE: a moving humanoid is
    /// stopped, STATIC places it on the stand point facing the look direction, and MOVE places it
    /// there and then walks it to the same point. The BEFORE sequence then starts at once. Any
    /// other spot starts a walk in MOVE with the spot's down and on-angle posture.
    /// </summary>
    public void Init(HumanoidMove humanoid)
    {
        ComputeTargetPosition(humanoid);
        interactiveCamera.Init();
        if (interactiveCamera.cameraType == InteractiveCamera.InteractiveCameraType.CUTOFF)
        {
            // The zoom is prepared on the interactive's cursor position here but only started when
            // BEFORE is entered.
            GameController.GetInstance().GetUIController().cutoffUI.zoomUI.InitZoom(interactive.GetCursorWorldPosition());
        }
        if (staticPosition == true || teleport != TeleportType.NO)
        {
            if (humanoid.IsMoving() == true)
            {
                humanoid.Stop(humanoid.IsOnAngle(), humanoid.IsDown());
            }
            if (teleport == TeleportType.STATIC)
            {
                if (lookAt == null)
                {
                    humanoid.ChangePosition(GetTargetPosition(), Utils.To2D(interactive.GetLookDirection(humanoid)), true);
                }
                else
                {
                    humanoid.ChangePosition(GetTargetPosition(), Utils.To2D(lookAt.position - humanoid.transform.position), true);
                }
            }
            else if (teleport == TeleportType.MOVE)
            {
                humanoid.ChangePosition(GetTargetPosition(), Vector2.right, true);
                humanoid.MoveTo(GetTargetPosition(), humanoid.IsOnAngle(), humanoid.IsDown());
            }
            if (interactiveCamera.cameraType == InteractiveCamera.InteractiveCameraType.CUTOFF)
            {
                GameController.GetInstance().GetUIController().cutoffUI.zoomUI.StartZoom();
            }
            interactiveCamera.EnterTransition(interactive);
            ForceLook(humanoid);
            interactive.PrepareInteraction(humanoid);
            // Same entry into BEFORE as in Loop's MOVE case; CheckBeforeStep may advance to
            // INTERACTION within this same call.
            step = InteractionStep.BEFORE;
            CheckBeforeStep(humanoid);
        }
        else
        {
            humanoid.MoveTo(GetTargetPosition(), onAngle, down);
            step = InteractionStep.MOVE;
        }
        spotState = SpotState.IN_PROGRESS;
    }

    /// <summary>
    /// Advances the step once per call; onCinematic is not read here.
    /// </summary>
    public void Loop(HumanoidMove humanoid, bool onCinematic)
    {
        switch (step)
        {
            case InteractionStep.MOVE:
                // If the interactive can no longer be used mid-walk, the humanoid gets a plain
                // WalkSpot to the stand point and the spot reports FAILLED. AFTER then ends once
                // no camera transition is running.
                if (interactive.CanBeUsed(humanoid) == false)
                {
                    humanoid.ChangeSpot(new WalkSpot(GetTargetPosition(), humanoid, false, false), false);
                    step = InteractionStep.AFTER;
                    spotState = SpotState.FAILLED;
                }
                else if (humanoid.IsAtDestination(distanceTargetMax) == true && humanoid.NeedUpdatePositionRotation() == false)
                {
                    // Reached once the humanoid is within distanceTargetMax with no pending
                    // position or rotation update. An interactive that needs no interaction
                    // succeeds at once without entering BEFORE.
                    if (interactive.NeedInteraction() == true)
                    {
                        humanoid.Stop(onAngle, down);
                        // Requires the humanoid to be near the click position. Otherwise the use
                        // is dropped in favour of a walk and marked FAILLED.
                        if (distanceToActionMax < 0 || humanoid.CheckIsAtClickPosition(distanceToActionMax))
                        {
                            if (interactiveCamera.cameraType == InteractiveCamera.InteractiveCameraType.CUTOFF)
                            {
                                GameController.GetInstance().GetUIController().cutoffUI.zoomUI.StartZoom();
                            }
                            interactiveCamera.EnterTransition(interactive);
                            ForceLook(humanoid);
                            interactive.PrepareInteraction(humanoid);
                            step = InteractionStep.BEFORE;
                            // Too close to the stand point, so the humanoid starts walking back
                            // along the away vector; CheckBeforeStep continues this while
                            // UpdateWalkBack reports true.
                            if (Utils.Distance2D(humanoid.transform.position, GetTargetPosition()) < distanceTargetMin)
                            {
                                humanoid.StartWalkBack(humanoid.transform.position - GetTargetPosition(), distanceTargetMin);
                            }
                            CheckBeforeStep(humanoid);
                        }
                        else
                        {
                            humanoid.ChangeSpot(new WalkSpot(GetTargetPosition(), humanoid, false, true), false);
                            step = InteractionStep.AFTER;
                            spotState = SpotState.FAILLED;
                        }
                    }
                    else
                    {
                        step = InteractionStep.AFTER;
                        spotState = SpotState.SUCCESS;
                        if (humanoid.IsGhost())
                        {
                            humanoid.Stop(humanoid.IsOnAngle(), humanoid.IsDown());
                        }
                    }
                }
                else if (cinematic)
                {
                    // Still walking: each Loop call within cinematicDistMax, or at any distance
                    // when it is negative, asks the player controller to launch the cinematic.
                    if (cinematicDistMax < 0 || humanoid.IsAtDestination(cinematicDistMax))
                    {
                        GameController.GetInstance().GetPlayerController().LaunchCinematic();
                    }
                }
                break;

            case InteractionStep.BEFORE:
                CheckBeforeStep(humanoid);
                break;

            case InteractionStep.INTERACTION:
                // ForceQuit lets the interactive end its own use through the normal Quit path.
                if (interactive.ForceQuit(humanoid) == true)
                {
                    Quit(humanoid);
                }
                else
                {
                    interactive.LoopInteraction(humanoid);
                }
                break;

            case InteractionStep.AFTER:
                // AFTER lasts until the camera transition ends, so END, and with it IsFinish,
                // waits for that transition.
                if (interactiveCamera.IsCameraTransition() == false)
                {
                    step = InteractionStep.END;
                }
                break;

            default:
                break;
        }
    }

    public void PhysicLoop(HumanoidMove humanoid)
    {

    }

    /// <summary>
    /// Gate between BEFORE and INTERACTION, rechecked on each Loop until every condition holds, in
    /// this order. The interactive must be usable; if it is not but is still on an action, the gate
    /// waits instead of failing. Any walk-back must be finished, position, rotation and animation
    /// transitions must be settled, and the interactive must be ready. Only then does the
    /// interaction start with itemToUse, and the state becomes SUCCESS.
    /// </summary>
    private void CheckBeforeStep(HumanoidMove humanoid)
    {
        if (interactive.CanBeUsed(humanoid) == false)
        {
            if (interactive.IsOnAction())
            {
                return;
            }
            humanoid.Stop(onAngle, down);
            step = InteractionStep.AFTER;
            spotState = SpotState.FAILLED;
            return;
        }
        else if (staticPosition == false && Utils.Distance2D(humanoid.transform.position, GetTargetPosition()) < distanceTargetMin)
        {
            if (humanoid.UpdateWalkBack(humanoid.transform.position - GetTargetPosition()) == true)
            {
                return;
            }
        }
        if (humanoid.NeedUpdatePositionRotation() == true || humanoid.IsInAnimationTransition())
        {
            return;
        }
        if (interactive.IsReady() == false)
        {
            return;
        }
        humanoid.StopWalkBack();
        interactive.StartInteraction(humanoid, itemToUse);
        step = InteractionStep.INTERACTION;
        spotState = SpotState.SUCCESS;
    }

    /// <summary>
    /// From INTERACTION, the spot leaves through AFTER when the camera hides the cursor on exit, so
    /// Loop waits for that transition; otherwise it goes straight to END. It then stops the
    /// interaction, reverses the camera and zoom, and queues any follow-up cinematic spot for the
    /// player. From MOVE it only stops the humanoid, and BEFORE, AFTER and END are left unchanged.
    /// </summary>
    public void Quit(HumanoidMove humanoid)
    {
        if (step == InteractionStep.INTERACTION)
        {
            GameController controller = GameController.GetInstance();

            if (interactiveCamera.HideCursorOnExit() == true)
            {
                step = InteractionStep.AFTER;
            }
            else
            {
                step = InteractionStep.END;
            }
            interactive.StopInteraction(humanoid);
            interactiveCamera.ExitTransition(interactive);
            if (interactiveCamera.cameraType == InteractiveCamera.InteractiveCameraType.CUTOFF)
            {
                controller.GetUIController().cutoffUI.zoomUI.StartUnZoom();
            }
            if (cinematicPlayer != null)
            {
                controller.GetPlayerController().SetDeferedCinematicSpot(cinematicPlayer.GetNewInteractionSpot(controller.GetPlayerController().GetHumanoid()));
            }
        }
        else if (step == InteractionStep.MOVE)
        {
            humanoid.Stop(false, false, true);
        }
    }

    /// <summary>
    /// &amp;&amp; binds before ||, so WALK covers END and MOVE without forceFinishMove. INTERACTION
    /// takes the interactive's own type unless the interactive forces a transition. BEFORE, AFTER,
    /// MOVE with forceFinishMove and a forced INTERACTION all give TRANSITION.
    /// </summary>
    public SpotType GetSpotType(HumanoidMove humanoid)
    {
        if (step == InteractionStep.MOVE && forceFinishMove == false || step == InteractionStep.END)
        {
            return SpotType.WALK;
        }
        else if (step == InteractionStep.INTERACTION && interactive.ForceTransition(humanoid) == false)
        {
            return interactive.GetSpotType();
        }
        else
        {
            return SpotType.TRANSITION;
        }
    }

    /// <summary>
    /// Example: a default of 0.2 with distanceTargetMax 0.5 gives 0.5, while distanceTargetMax 0
    /// leaves 0.2.
    /// </summary>
    public float GetDestinationDistanceMax(float defaultDistanceMax)
    {
        return Mathf.Max(defaultDistanceMax, distanceTargetMax);
    }

    /// <summary>
    /// BEFORE always forces running, whatever the interactive reports.
    /// </summary>
    public bool ForceRun()
    {
        return interactive.ForcePlayerToRun() || step == InteractionStep.BEFORE;
    }

    public bool ForceWalk()
    {
        return interactive.ForcePlayerToWalk();
    }

    public bool ForceTargetPosition()
    {
        return forceTargetPosition;
    }

    /// <summary>
    /// Reaching END with no recorded outcome, for example through ForceFinish before any result,
    /// counts as SUCCESS.
    /// </summary>
    public SpotState GetSpotState()
    {
        if (step == InteractionStep.END && spotState == SpotState.IN_PROGRESS)
        {
            return SpotState.SUCCESS;
        }
        return spotState;
    }

    public bool OpenKeys()
    {
        return interactive.OpenKeys();
    }

    public bool AutoRotateHumanoid(HumanoidMove humanoid)
    {
        return true;
    }

    public float GetDistanceToInteractMax()
    {
        return distanceToActionMax;
    }

    public bool IsFinish()
    {
        return step == InteractionStep.END;
    }

    public bool CanSwitchToStickMove(HumanoidMove humanoid)
    {
        return IsFinish();
    }

    /// <summary>
    /// Ends the step machine at once, without StopInteraction or a camera exit, unlike Quit.
    /// </summary>
    public void ForceFinish(HumanoidMove humanoid)
    {
        step = InteractionStep.END;
        humanoid.Stop(onAngle, down);
    }

    public bool IsPlayerOnAction()
    {
        if (interactive == null)
        {
            return false;
        }
        return interactive.IsPlayerOnAction();
    }

    /// <summary>
    /// Selecting the same interactive again asks it to ReUse instead of replacing the spot.
    /// </summary>
    public bool TryResetSpot(AbstractSpot newSpot)
    {
        if (IsSameSpot(newSpot) == true)
        {
            return interactive.ReUse();
        }
        return false;
    }

    /// <summary>
    /// Only an exact type match counts, so subclasses never match; identity is the Unity instance
    /// ID of the two bound interactives.
    /// </summary>
    public bool IsSameSpot(AbstractSpot newSpot)
    {
        if (newSpot.GetType().Equals(typeof(InteractionSpot)))
        {
            InteractionSpot newInteractionSpot = (InteractionSpot)newSpot;
            if (interactive.GetInstanceID() == newInteractionSpot.interactive.GetInstanceID())
            {
                return true;
            }
        }
        return false;
    }

    public AbstractInteractive GetInteractive()
    {
        return interactive;
    }

    public void SetStaticPosition(bool newStaticPosition)
    {
        staticPosition = newStaticPosition;
    }

    public void OnZoomCut(HumanoidMove humanoid)
    {
        interactive.OnZoomCut(humanoid);
    }

    public void OnUnZoomCut(HumanoidMove humanoid)
    {
        interactive.OnUnZoomCut(humanoid);
    }

    public void OnUnZoomEnd(HumanoidMove humanoid)
    {
        interactive.OnUnZoomEnd(humanoid);
        // Releases forced positioning on the player's humanoid, not on the one passed in.
        GameController.GetInstance().GetPlayerController().GetHumanoid().StopForcePosition();
    }

    /// <summary>
    /// A CUTOFF camera refuses the zone it targets itself. Otherwise an empty limitedCamera allows
    /// any camera, and a non-empty one requires a match.
    /// </summary>
    public bool CanBeUsedOnCamera(AbstractZoneCamera newCamera)
    {
        AbstractZoneCamera targetZone = interactiveCamera.GetTargetZone();
        if (interactiveCamera.cameraType == InteractiveCamera.InteractiveCameraType.CUTOFF && targetZone != null && targetZone.IsSameCamZone(newCamera) == true)
        {
            return false;
        }
        if (limitedCamera.Length == 0)
        {
            return true;
        }
        foreach (ZoneCamera zone in limitedCamera)
        {
            if (zone.IsSameCamZone(newCamera) == true)
            {
                return true;
            }
        }
        return false;
    }

    public Vector3 GetNormalHide()
    {
        // Maps hideNormal onto the interactive's axes; NO falls through to its up vector.
        switch (hideNormal)
        {
            case HideNormal.RIGHT:
                return interactive.transform.right;
            case HideNormal.LEFT:
                return -interactive.transform.right;
            case HideNormal.FORWARD:
                return interactive.transform.forward;
            case HideNormal.BACKWARD:
                return -interactive.transform.forward;
        }
        return interactive.transform.up;
    }

    public bool GoToDown()
    {
        return down;
    }

    public bool IsCover()
    {
        // cover only counts while the spot holds a down or on-angle posture.
        return (cover && (down || onAngle));
    }

    public void SetCover(bool newCover)
    {
        cover = newCover;
    }

    public bool CanBeEscaped()
    {
        // Escapable while walking, or during the interaction if the interactive allows it and no
        // cutoff transition is running.
        return (step == InteractionStep.MOVE || (step == InteractionStep.INTERACTION && interactive.CanBeEscaped() && GameController.GetInstance().GetUIController().cutoffUI.IsOnTransition() == false));
    }

    public InteractiveCursorType GetAimCursor()
    {
        return interactive.GetAimCursor();
    }

    public HumanoidAnimatorType GetAnimatorType()
    {
        return HumanoidAnimatorType.DEFAULT;
    }

    public void SetItemToUse(ItemDefinition newItemToUse)
    {
        itemToUse = newItemToUse;
    }

    public AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        // No browser is given while a cutoff transition runs.
        if (GameController.GetInstance().GetUIController().cutoffUI.IsOnTransition())
        {
            return null;
        }
        return interactive.GetRefreshedBrowser(previousBrowser);
    }

    /// <summary>
    /// Picks the direction the humanoid should face. Rotation is anticipated only for a humanoid
    /// that can anticipate and uses the DEFAULT animator. It must also be within 0.5 of its
    /// destination and within distanceToActionMax plus the same 0.5 margin of the click position, a
    /// check skipped when distanceToActionMax is negative. Finally it must already face within
    /// anticipateRotationAngleMin of the look direction. In every other case the humanoid follows
    /// its velocity.
    /// </summary>
    public Vector3 GetHumanoidDirection(HumanoidMove humanoid)
    {
        Vector3 directionToLook;
        if (lookAt == null)
        {
            directionToLook = interactive.GetLookDirection(humanoid);
        }
        else
        {
            directionToLook = lookAt.position - humanoid.transform.position;
        }

        if (humanoid.canAnticipateRotation == true && humanoid.GetAnimatorType() == HumanoidAnimatorType.DEFAULT)
        {
            if (humanoid.IsAtDestination(0.5f) == true)
            {
                if (distanceToActionMax < 0 || humanoid.CheckIsAtClickPosition(distanceToActionMax + 0.5f) == true)
                {
                    if (Utils.Angle2D(directionToLook, humanoid.transform.forward) <= anticipateRotationAngleMin)
                    {
                        return directionToLook;
                    }
                }
            }
        }
        return humanoid.GetVelocity();
    }

    public void ForceFinishMove()
    {
        forceFinishMove = true;
    }

    /// <summary>
    /// Like IsFinish, but also treats an escapable INTERACTION with no cutoff transition running as
    /// done.
    /// </summary>
    public bool IsFinishForTest()
    {
        if (IsFinish() == false)
        {
            if (step == InteractionStep.INTERACTION && interactive.CanBeEscaped() == true)
            {
                return (GameController.GetInstance().GetUIController().cutoffUI.IsOnTransition() == false);
            }
            return false;
        }
        return true;
    }

    public AbstractPadInteractive[] GetRadarInteractives()
    {
        // Outside the interactive's own steps, the default radar list applies.
        if (step == InteractionStep.MOVE || step == InteractionStep.END)
        {
            return InGameInteractiveBrowser.GetDefaultRadarInteractives();
        }
        return interactive.GetRadarInteractives();
    }

    public bool CanChangeZoneCamera()
    {
        // Camera zones may change while walking, after the end, or when the spot has no camera
        // effect.
        return (step == InteractionStep.MOVE || step == InteractionStep.END || interactiveCamera == null || interactiveCamera.cameraType == InteractiveCamera.InteractiveCameraType.OFF);
    }

    public AbstractPadInteractive GetTargetInteractive()
    {
        // The interactive is exposed as the target only while the humanoid is still walking toward
        // it.
        if (step == InteractionStep.MOVE)
        {
            return interactive;
        }
        return null;
    }

    public AbstractPadUI GetUIBrowser()
    {
        if (step == InteractionStep.INTERACTION)
        {
            return interactive.GetUIBrowser();
        }
        return null;
    }

    public bool CanBeEchapOnPC()
    {
        // Escape on PC is offered from BEFORE until the interaction ends.
        if ((step == InteractionStep.INTERACTION || step == InteractionStep.BEFORE) && IsFinish() == false)
        {
            return true;
        }
        return false;
    }
}
