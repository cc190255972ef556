/*
 * Runs an NPC's detection of the player as a state machine of WAIT, ALERT, ATTACK and CATCH, kept
 * in a ScriptableObject asset. Init computes reciprocals of the alert times, and Resume resets the
 * countdowns and flags. PhysicLoop runs each physics step: it decides whether the player is seen
 * or has collided, counts detectionLevelLeft down toward an attack, or lets it refill toward calm.
 * OnUncoverCollision and ForceSeePlayer set flags that PhysicLoop reads. GetDetectionLevel turns
 * the countdown into a UI fraction.
 */
using System;
using UnityEngine;

public class PNJDetector : ScriptableObject
{
    // Admitted values
    public BlinkType blinkType;
    public bool hideUI;

    // Detection
    [Header("DETECTION")] public float lookAngleMax;
    public float lookDistMax;
    public float listenDistMax;
    public float maxSize;
    public bool canSkipAction; // Can detect player while being in action?
    public bool skipCoverTest; // Can detect player while in a cover?
    public DetectionType detectionType;
    public HumanoidAnimatorType attackAnimation;

    // Thresholds
    [Header("THRESHOLDS")] public float alertTime;
    public float startCalmTime;
    public float calmFactor;

    // Thresholds collision
    [Header("THRESHOLDS COLLISION")] public float alertCollisionTime;
    public float startCollisionCalmTime;
    public float collisionCalmFactor;

    // PRIVATE //
    private float detectionLevelLeft;
    /// <summary>
    /// Delay before detectionLevelLeft may start refilling. Each step with sight or collision
    /// resets it.
    /// </summary>
    private float startCalmTimeLeft;
    private PNJDetectorState detectionState;
    private WalkSpot followSpot;

    // Reverts
    private float revertAlertTime;
    private float revertCollisionAlertTime;

    // Overrides
    private bool forceSeePlayer;

    // Collider collisions
    private bool onCollision;
    /// <summary>
    /// Chooses the collision timings and calm factor. It is set by a collision while unseen and
    /// cleared whenever the player is seen.
    /// </summary>
    private bool useCollisionRate;

    public enum DetectionType
    {
        ATTACK,
        ALERT,
        ALERT_LOOK
    }

    private enum PNJDetectorState
    {
        WAIT,
        ALERT,
        ATTACK,
        CATCH
    }

    public void Init()
    {
        // For example, alertTime 4 gives 0.25, so 1 second left reads as a level of 0.75.
        revertAlertTime = 1F / alertTime;
        // Falls back to 1 when no collision time is set. OnUncoverCollision ignores collisions in
        // that case anyway.
        if (alertCollisionTime > 0F)
            revertCollisionAlertTime = 1F / alertCollisionTime;
        else
            revertCollisionAlertTime = 1F;
    }

    public void Resume()
    {
        // The asset keeps these private fields between uses, so this puts it back to WAIT with a
        // full countdown.
        detectionState = PNJDetectorState.WAIT;
        detectionLevelLeft = alertTime;
        startCalmTimeLeft = startCalmTime;
        followSpot = null;
        forceSeePlayer = false;
        onCollision = false;
        useCollisionRate = false;
    }

    public void PhysicLoop(PNJ pnj, ref bool forceRun)
    {
        GameController controller = GameController.GetInstance();

        HumanoidMove pnjMove = pnj.GetHumanoid();
        HumanoidMove player = controller.GetPlayerController().GetHumanoid();

        Place place = controller.GetPlaceController().GetCurrentPlace();

        // Detection runs only in places that can catch the player. Elsewhere the collision flag is
        // simply dropped.
        if (place.CanCatchPlayer())
        {
            // Inside listen range, sight passes -1 instead of lookAngleMax, and a maxSize of -1
            // counts as seen without calling SeePlayer.
            bool playerInListenRange =
                Vector3.Distance(player.GetLookPosition(maxSize), pnjMove.GetLookPosition(maxSize)) <= listenDistMax;
            bool playerSee = (place.CanCover() || skipCoverTest) &&
                             (forceSeePlayer || (playerInListenRange
                                 ? (maxSize == -1F || pnj.SeePlayer(-1F, true, lookDistMax))
                                 : pnj.SeePlayer(lookAngleMax, true, lookDistMax)));

            // A forced sighting lasts for a single step.
            forceSeePlayer = false;

            if (playerSee)
            {
                useCollisionRate = false;
            }
            else if (onCollision) // Nothing happens if the player collides the pnj when seen
            {
                useCollisionRate = true;
            }

            switch (detectionState)
            {
                case PNJDetectorState.WAIT:
                {
                    // While the NPC performs an action, detection waits unless canSkipAction is
                    // set.
                    if (!pnjMove.IsOnAction() || canSkipAction) // Care with actions
                    {
                        if (playerSee || onCollision)
                        {
                            // A collision while unseen restarts the countdown from
                            // alertCollisionTime, so an attack can happen in the same step. For
                            // example, 0.01 minus a deltaTime of 0.02 gives -0.01.
                            if (useCollisionRate)
                                detectionLevelLeft = alertCollisionTime;

                            detectionLevelLeft -= Time.deltaTime;
                            if (detectionLevelLeft <= 0F)
                            {
                                LaunchAttack(pnj, pnjMove, player);
                            }
                            else
                            {
                                // Both branches enter ALERT. They differ only in which calm delay
                                // they start.
                                if (playerSee)
                                {
                                    detectionState = PNJDetectorState.ALERT;
                                    startCalmTimeLeft = startCalmTime;
                                }
                                else
                                {
                                    detectionState = PNJDetectorState.ALERT;
                                    startCalmTimeLeft = startCollisionCalmTime;
                                }
                            }
                        }
                    }

                    forceRun = false;
                    break;
                }

                case PNJDetectorState.ALERT:
                {
                    if (playerSee || onCollision)
                    {
                        // I know you are there
                        detectionLevelLeft -= Time.deltaTime;
                        // Keeps the NPC from relaxing while the player stays noticed.
                        startCalmTimeLeft = playerSee ? startCalmTime : startCollisionCalmTime;
                        if (detectionLevelLeft <= 0F)
                        {
                            LaunchAttack(pnj, pnjMove, player);
                        }
                    }
                    // You are not trying to be sneaky
                    else
                    {
                        // I relax a little bit
                        if (startCalmTimeLeft <= 0F)
                        {
                            if (useCollisionRate)
                            {
                                // Once WAIT is entered, the level is reset to alertTime, not to
                                // alertCollisionTime.
                                detectionLevelLeft += Time.deltaTime * collisionCalmFactor;
                                if (detectionLevelLeft >= alertCollisionTime)
                                {
                                    detectionState = PNJDetectorState.WAIT;
                                    detectionLevelLeft = alertTime;
                                }
                            }
                            else
                            {
                                // For example, calmFactor 0.5, alertTime 2 and 1 second left take
                                // 2 seconds of calm to reach 2 and return to WAIT.
                                detectionLevelLeft += Time.deltaTime * calmFactor;
                                if (detectionLevelLeft >= alertTime)
                                {
                                    detectionState = PNJDetectorState.WAIT;
                                    detectionLevelLeft = alertTime;
                                }
                            }
                        }
                        // No relax
                        else
                        {
                            startCalmTimeLeft -= Time.deltaTime;
                        }
                    }

                    forceRun = false;
                    break;
                }

                // PhysicLoop never leaves ATTACK, and CATCH has no case here, so both last until
                // Resume.
                case PNJDetectorState.ATTACK:
                {
                    if (detectionType == DetectionType.ATTACK)
                    {
                        // Re-targets the chase at the player's current position every step.
                        controller.GetPlaceController().GetCurrentPlace()
                            .AddSpotToUpdate(pnjMove, player.transform.position);
                    }

                    forceRun = true;
                    break;
                }
            }

            // The collision flag is consumed by one step.
            onCollision = false;
        }
        else
        {
            onCollision = false;
        }
    }

    /// <summary>
    /// ATTACK chases a spot at the player's position, and ALERT_LOOK halts and turns toward the
    /// player. ALERT only changes state before pnj.LaunchAttack.
    /// </summary>
    private void LaunchAttack(PNJ pnj, HumanoidMove pnjMove, HumanoidMove player)
    {
        detectionState = PNJDetectorState.ATTACK;
        if (detectionType == DetectionType.ATTACK)
        {
            // Force PNJ and follow the trace of the player
            pnj.ForceStopAll();
            followSpot = new WalkSpot(player.transform.position, pnjMove, false, false);
            pnjMove.ChangeSpot(followSpot, false);
        }
        else if (detectionType == DetectionType.ALERT_LOOK)
        {
            // Force all actions to stop
            pnj.ForceStopAll();
            pnjMove.Stop(false, false, true, true);
            pnjMove.Look(player.transform);
        }

        pnj.LaunchAttack();
    }

    public float GetDetectionLevel()
    {
        // Reading the level in ATTACK also calls LaunchPNJAttack, on every call.
        if (detectionState == PNJDetectorState.WAIT) return 0F;
        if (detectionState == PNJDetectorState.ATTACK)
        {
            // Pnj attack
            GameController.GetInstance().LaunchPNJAttack();
            return 1F;
        }

        // Uses whichever time scale matches the current rate, because the countdown was restarted
        // from that time.
        float result = useCollisionRate ? 1F - detectionLevelLeft * revertCollisionAlertTime :
            1F - detectionLevelLeft * revertAlertTime;

        // In ALERT with a full countdown the result is 0, so the halo is not triggered.
        if (result > 0F)
        {
            GameController.GetInstance().GetUIController().detectionHaloUI.OnAlert();
        }

        // Keeps ALERT readings strictly between WAIT's 0 and ATTACK's 1.
        return Mathf.Clamp(result, 0.01F, 0.99F);
    }

    public void ForceAlert(float actionTimeMin)
    {
        // Holds the NPC in ALERT for at least actionTimeMin before it can calm. The countdown
        // itself is not changed.
        startCalmTimeLeft = actionTimeMin;

        // ATTACK and CATCH keep their state.
        if (detectionState == PNJDetectorState.WAIT)
        {
            detectionState = PNJDetectorState.ALERT;
        }
    }

    // Overrides

    // Changes the attack point to "X" no matter what, goes there and nothing more!
    public void Catch(HumanoidMove pnjMove)
    {
        // Walks once to where the player stands now. No PhysicLoop case handles CATCH, so
        // detection stops changing it.
        pnjMove.ForceStopAction();
        pnjMove.ChangeSpot(
            new WalkSpot(GameController.GetInstance().GetPlayerController().GetHumanoid().transform.position, pnjMove,
                false, false), false);
        detectionState = PNJDetectorState.CATCH;
    }

    public bool HasCaught()
    {
        return detectionState == PNJDetectorState.CATCH;
    }

    public bool IsOnAttack()
    {
        return detectionState == PNJDetectorState.ATTACK;
    }

    /// <summary>
    /// Without a target, this always attacks. With one, it attacks only when the target lies in the
    /// front half, under 90°.
    /// </summary>
    public void ForceDetectPlayer(PNJ pnj, HumanoidMove pnjMove, TargetInteractive target)
    {
        // If there is no target, detects, else only if target in front of pnj
        if (target == null || Utils.Angle2D(pnjMove.transform.forward,
            target.transform.position - pnjMove.transform.position) < 90F)
        {
            LaunchAttack(pnj, pnjMove,
                GameController.GetInstance().GetPlayerController().GetHumanoid());

            if (detectionState != PNJDetectorState.ATTACK) // Control just in case
            {
                detectionState = PNJDetectorState.ATTACK;
                GameController.GetInstance().LaunchPNJAttack();
            }
        }
    }

    public void ForceSeePlayer()
    {
        // Cleared by the next PhysicLoop step in a place that can catch the player.
        forceSeePlayer = true;
    }

    public void OnUncoverCollision(HumanoidMove pnjMove)
    {
        // Collisions are ignored unless a positive collision alert time is configured.
        if (alertCollisionTime > 0F)
        {
            // This is an exact type match, so subclasses of FollowSpot take the other branch.
            // Followers pass the collision to their leader instead of raising their own detection.
            if (pnjMove.GetCurrentSpot().GetType().Equals(typeof(FollowSpot)))
            {
                ((FollowSpot) pnjMove.GetCurrentSpot()).GetLeader().OnPlayerCollision();
            }
            else
            {
                // Shot in the ass
                HumanoidMove player = GameController.GetInstance().GetPlayerController().GetHumanoid();
                Vector3 playerVector = player.transform.position - pnjMove.transform.position;
                // The WalkBackSpot is applied when the player is stopped, slower than 0.1, or
                // facing more than 150° away from the NPC-to-player direction.
                if (!player.IsMoving() || player.GetCurrentSpeed() < 0.1F ||
                    Utils.Angle2D(playerVector, player.transform.forward) > 150F)
                {
                    player.ChangeSpot(new WalkBackSpot(playerVector, 1.5F), false);
                }

                // PhysicLoop reads this on its next step in a catching place.
                onCollision = true;
            }
        }
    }
}
