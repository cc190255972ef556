/*
 * Drives one humanoid's movement by pairing this visual transform with a NavMeshAgent added to its
 * parent object: the agent plans and moves, and this child smoothly catches up to the agent's
 * position and rotation each frame. The current spot object decides where to go and how to face,
 * and is swapped as goals change. Loop runs per-frame work (look tracking, portal areas, off-mesh
 * links, catch-up lerps, animator update), and PhysicLoop picks walk or run speed. When idle the
 * character can switch from agent to NavMeshObstacle, and a door-layer bitmask limits which
 * navmesh areas the agent may use.
 */
using UnityEngine;
using UnityEngine.AI;

public class HumanoidMove : MonoBehaviour
{
    /// <summary>
    /// Copied onto the agent's angularSpeed by Walk(true), Run and ResetSpeeds; rotationSpeed is
    /// instead the lerp rate for this visual transform while moving.
    /// </summary>
    public float angularSpeed;
    public float rotationSpeed;
    public float acceleration;
    public bool canAnticipateRotation;

    [Header("IDDLE")]   
    public float iddleRotationSpeed;
    /// <summary>
    /// Catch-up rates used by LerpPosition: onStartSpeed while moving, onStopSpeed once stopped;
    /// GetCurrentSpeed also reports these while a catch-up is under way.
    /// </summary>
    public float onStopSpeed;
    public float onStartSpeed;
    /// <summary>
    /// Limit on the angle between facing and the look target; past it Loop re-aims, and GetLookRate
    /// divides by it.
    /// </summary>
    public float lookAngleMax;
    public bool lockRotation;
    
    [Header("WALK")]   
    public float walkSpeed;
    /// <summary>
    /// UpdateRunWalk walks when within walkDistMax plus the spot's own distance allowance, runs
    /// beyond runDistMin, and between the two keeps the current gait.
    /// </summary>
    public float walkDistMax;
    public float walkBackSpeed;
    public float walkBackAcceleration;
    public bool walkOnPortal;
    
    [Header("RUN")]    
    public bool canRun;
    public float runSpeed;
    public float runDistMin;
    /// <summary>
    /// Used by IsNearHugeTurn: a turn counts only when the next path corner is nearer than
    /// hugeAngleDistMax and the angle test falls at or under hugeAngleMax.
    /// </summary>
    public float hugeAngleMax;
    public float hugeAngleDistMax;
    
    [Header("COVER")]
    public bool canCover;
    public float coverIddleRotationSpeed;
    
    [Header("SPEECH")]
    public Vector3 speechAnchorOffset;

    [Header("AGENT")]  
    public float farDestinationDistance;
    public float baseOffset;

    /// <summary>
    /// Lives on the parent GameObject, so agent.transform is the parent of this transform except
    /// while an action anchor has reparented it; null when Init was told no agent is needed.
    /// </summary>
    private NavMeshAgent agent;
    private HumanoidAnimator humanoidAnimator;	
    /// <summary>
    /// Current movement goal; Loop, PhysicLoop and many queries delegate to it, so it is expected
    /// to be non-null after Init.
    /// </summary>
    private AbstractSpot spot;
    
    /// <summary>
    /// Tracks which gait's speed is currently on the agent; Walk and Run act only when it is on the
    /// other gait.
    /// </summary>
    private bool run;
    /// <summary>
    /// Set on every spot change so the next update frame skips the new spot's Loop once.
    /// </summary>
    private bool newSpot;
    private bool isMoving;
    private bool onAngle;
    private bool down;    
    /// <summary>
    /// True while this transform is still lerping toward the agent; GetCurrentSpeed and
    /// NeedUpdatePosition read it.
    /// </summary>
    private bool needUpdatePosition;
    private bool needUpdateRotation;
    /// <summary>
    /// Remembers whether movement was in progress when Pause ran, so Resume knows whether to
    /// restart it.
    /// </summary>
    private bool inPause;
    private Vector3 lastMovementDirection;
    private Transform lookTarget;
    /// <summary>
    /// Pick type as an int; -1 means none, and most movement or stop calls reset it.
    /// </summary>
    private int pick;
    private HumanoidAnchor actionAnchor;
    private NavMeshObstacle obstacle;
    /// <summary>
    /// Seconds of walk-back left; positive values make IsWalkBack true and UpdateWalkBack steer.
    /// </summary>
    private float walkBackTimeLeft;
    private Portal onPortalArea;   
    /// <summary>
    /// Navmesh area bits sampled under the agent, or -1 when unknown or not sampled.
    /// </summary>
    private int currentAreaMask; 
    private bool isGhost;
    private bool canBeObstacle;
    /// <summary>
    /// Set by EnableAgent(false) so SetObtacle leaves the agent disabled until a move clears it.
    /// </summary>
    private bool forceDisabled;
    private bool forcePosition;
    private Vector3 previousPosition;
    private Quaternion previousRotation;

    /// <summary>
    /// Door-layer area mask this humanoid may walk on; pushed into agent.areaMask by the door-layer
    /// methods and used by QuitAnchor when sampling.
    /// </summary>
    private int maskArea;

    private HumanoidAnimatorType animatorType;

    /// <summary>
    /// For agentless humanoids, IsMoving and GetCurrentSpeed read this leader instead of returning
    /// zero values.
    /// </summary>
    private HumanoidMove staticLeader;

    private ParticleSystem[] particles;
    
    /// <summary>
    /// Sets up animator, agent, obstacle and initial spot. walkSpeed and runSpeed are scaled in
    /// place by moveSpeedsRate, e.g. 2 and 6 with rate 1.5 become 3 and 9. A ghost gets no obstacle
    /// and no avoidance, and canBeObstacle is false for it, so SetObtacle never toggles it.
    /// </summary>
    public void Init(AbstractSpot initSpot, bool newGhost, bool needAgent, float moveSpeedsRate, HumanoidAnimatorType newAnimatorType, int newFootStepId, ObstacleAvoidanceType obstacleAvoidanceType)
    {
        animatorType = newAnimatorType;
        
        walkSpeed *= moveSpeedsRate;
        runSpeed *= moveSpeedsRate;

        particles = GetComponentsInChildren<ParticleSystem>();

        humanoidAnimator = GetComponentInChildren<HumanoidAnimator> ();
        humanoidAnimator.Init(canCover, newFootStepId);
        humanoidAnimator.Restart(this);        

        isGhost = newGhost;
        canBeObstacle = !isGhost;
        if (needAgent)
        {
            // The agent is added to the parent so this transform can lag behind it as a smoothed
            // visual.
            agent = transform.parent.gameObject.AddComponent<NavMeshAgent>();
        }
        else
        {
            agent = null;
        }

        if (agent != null)
        {
            agent.baseOffset = baseOffset;
            agent.autoBraking = true;
            agent.stoppingDistance = 0;
            if (isGhost)
            {
                obstacle = null;
                agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            }
            else
            {
                // The obstacle is parented to the agent's transform so it follows the agent when
                // SetObtacle switches between them.
                obstacle = Instantiate(GameController.GetInstance().obstacleTemplate, agent.transform.position, agent.transform.rotation, agent.transform);
                obstacle.carving = false;
                agent.obstacleAvoidanceType = obstacleAvoidanceType;
            }
            agent.agentTypeID = 0;
            agent.radius = 0.5f;
            agent.height = 2.0f;
            agent.avoidancePriority = 50;
            lastMovementDirection = agent.transform.forward;
            agent.autoTraverseOffMeshLink = false;
            agent.autoRepath = true;
            // Captures the agent's starting area mask as the base door-layer mask.
            maskArea = agent.areaMask;
        }
        else
        {
            lastMovementDirection = transform.forward;
        }
        ResetAgent();

        spot = initSpot;
        spot.Init(this);
        newSpot = false;
        // Setting run to true here makes the Walk(true) call below pass its guard, so walk speed,
        // angular speed and acceleration get written onto the fresh agent.
        run = true;
        inPause = false;

        onAngle = false;
        down = false;
        lookTarget = null;
        actionAnchor = null;
        onPortalArea = null;
        staticLeader = null;
        
        walkBackTimeLeft = 0;
        
        Walk(true);
    }

    /// <summary>
    /// Returns the humanoid to a neutral state: reparents back to the agent if anchored, zeroes the
    /// local pose so the visual sits exactly on the agent, clears transient state, then stops with
    /// velocity reset and no spot change.
    /// </summary>
    private void ResetAgent()
    {
        // Agent is re-enabled first so the later Stop can call ResetPath on it before switching
        // back to obstacle.
        SetObtacle(false);
        if (agent != null && actionAnchor != null)
        {
            actionAnchor = null;
            transform.parent = agent.transform;
        }
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        needUpdatePosition = false;
        needUpdateRotation = false;
        pick = -1;
        actionAnchor = null;
        walkBackTimeLeft = 0;
        onPortalArea = null;
        currentAreaMask = -1;
        forceDisabled = false;
        forcePosition = false;

        Stop(false, false, false);
    }

    /// <summary>
    /// Per-frame update. While a forced pose is active, only the spot's Loop and area-mask sampling
    /// run. Otherwise it tracks the look target, detects portals and off-mesh links, drops finished
    /// anchors, advances the spot, then lerps this transform toward the agent and updates the
    /// animator. With update false, the catch-up flags are cleared and the spot is not advanced.
    /// </summary>
    public void Loop(bool update, bool onCinematic, bool forceRun, HumanoidAnimatorType newAnimatorType)
    {
        animatorType = newAnimatorType;
        if (!forcePosition)
        {
            // Re-aims without clearing lookTarget, so tracking continues once the target drifts
            // past lookAngleMax.
            if (lookTarget != null && Utils.Angle2D(lookTarget.transform.position - transform.position, transform.forward) > lookAngleMax)
            {
                LookAt(lookTarget.position, false);
            }
        
            if (walkOnPortal && agent != null)
            {
                NavMeshHit navMeshHit;
                // An unlimited search radius means any navmesh point is found, however far, when
                // one exists.
                if (NavMesh.SamplePosition(agent.transform.position, out navMeshHit, float.MaxValue, NavMesh.AllAreas))
                {
                    currentAreaMask = navMeshHit.mask;
                    if (walkOnPortal)
                    {
                        GameController controller = GameController.GetInstance();
                        onPortalArea = controller.GetPlaceController().GetCurrentPlace().SearchPortalTarget(currentAreaMask);
                        if (onPortalArea != null)
                        {
                            // A portal launches only when it is not a respawn portal, is open, the
                            // spot is a plain walk spot (not a portal or caught spot) and no
                            // cinematic is running.
                            if (!onPortalArea.respanwPortal && onPortalArea.IsOpen() && GetCurrentSpot().GetSpotType(this) == SpotType.WALK &&
                                !GetCurrentSpot().GetType().Equals(typeof(PortalSpot)) && !GetCurrentSpot().GetType().Equals(typeof(CaughtSpot)) &&
                                !controller.GetPlayerController().IsOnCinematic())
                            {
                                onPortalArea.Launch(this);
                            }
                        }
                    }
                    else
                    {
                        onPortalArea = null;
                    }
                }
                else
                {
                    currentAreaMask = -1;
                    onPortalArea = null;
                }
            }
            else
            {
                currentAreaMask = -1;
                onPortalArea = null;
            }

            if (agent != null)
            {
                // Entering an off-mesh link replaces the spot with a LinkSpot once; the type check
                // stops it being rebuilt every frame while on the link.
                if (agent.isOnOffMeshLink && !spot.GetType().Equals(typeof(LinkSpot)))
                {
                    spot = new LinkSpot(agent);
                    spot.Init(this);
                    newSpot = true;
                    Walk(true);
                    pick = -1;
                    down = true;
                    needUpdatePosition = true;
                    needUpdateRotation = true;
                }
            }

            if (agent != null)
            {
                // An anchor whose action has ended is released here, which warps the agent to
                // where the visual stands.
                if (actionAnchor != null && !actionAnchor.IsOnAction())
                {
                    QuitAnchor();
                }
            }

            if (update)
            {
                if (newSpot)
                {
                    newSpot = false;
                }
                else
                {
                    spot.Loop(this, onCinematic);
                }

                needUpdatePosition = false;
                // Rotation still needs work when stopped and the visual's local yaw is off the
                // agent's by more than 0.01.
                needUpdateRotation = !IsMoving() && Mathf.Abs(transform.localRotation.eulerAngles.y) > 0.01f;
                // While anchored the anchor owns the position, so no catch-up lerp runs.
                if (agent != null && actionAnchor == null)
                {
                    if (IsMoving())
                    {
                        needUpdatePosition |= LerpPosition(agent.transform.position, onStartSpeed);
                    }
                    else
                    {
                        // Spots that force their target make the stopped visual slide to that
                        // exact x/z, keeping the agent's height.
                        if (spot.ForceTargetPosition())
                        {
                            Vector3 destination = spot.GetTargetPosition();
                            needUpdatePosition |= LerpPosition(new Vector3(destination.x, agent.transform.position.y, destination.z), onStopSpeed);
                        }
                        else
                        {
                            needUpdatePosition |= LerpPosition(agent.transform.position, onStopSpeed);
                        }
                    }
                }
            }
            else
            {
                needUpdatePosition = false;
                needUpdateRotation = false;
            }

            if (lockRotation)
            {
                if (agent != null)
                {
                    agent.updateRotation = false;
                }
                needUpdateRotation = false;
            }
            else
            {
                if (agent == null)
                {
                    // Without an agent the visual turns toward its parent's rotation.
                    needUpdateRotation = LerpRotation(transform.parent.rotation, iddleRotationSpeed);
                }
                else if (spot.AutoRotateHumanoid(this) | onCinematic)
                {
                    agent.updateRotation = false;
                    if (IsMoving())
                    {
                        Vector3 direction = spot.GetHumanoidDirection(this);
                        Quaternion targetRotation;
                        // A purely vertical or zero direction keeps the current rotation, since
                        // LookRotation needs a horizontal component here.
                        if (direction.x != 0 || direction.z != 0)
                        {
                            targetRotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z), Vector3.up);
                        }
                        else
                        {
                            targetRotation = transform.rotation;
                        }
                        needUpdateRotation = LerpRotation(targetRotation, rotationSpeed);
                    }
                    else if (down || onAngle)
                    {
                        needUpdateRotation = LerpRotation(agent.transform.rotation, coverIddleRotationSpeed);
                    }
                    else
                    {
                        needUpdateRotation = LerpRotation(agent.transform.rotation, iddleRotationSpeed);
                    }
                }
                else
                {
                    agent.updateRotation = false;
                    needUpdateRotation = false;
                }
            }
            humanoidAnimator.Loop(this);

            // Only a velocity with horizontal movement updates the remembered direction, so it
            // keeps the last real heading after stopping.
            if (agent != null && (agent.velocity.x != 0 || agent.velocity.z != 0))
            {
                lastMovementDirection = agent.velocity.normalized;
            }
        }
        else
        {
            if (update)
            {
                if (newSpot)
                {
                    newSpot = false;
                }
                else
                {
                    spot.Loop(this, onCinematic);
                }
                if (walkOnPortal && agent != null)
                {
                    NavMeshHit navMeshHit;
                    if (NavMesh.SamplePosition(agent.transform.position, out navMeshHit, float.MaxValue, NavMesh.AllAreas))
                    {
                        currentAreaMask = navMeshHit.mask;
                    }
                    else
                    {
                        currentAreaMask = -1;
                    }
                }
                onPortalArea = null;
            }
        }
    }

    /// <summary>
    /// Moves this transform toward the target by at most lerpSpeed per second; snaps and returns
    /// false once within one step, otherwise returns true. Example: distance 1, speed 2, deltaTime
    /// 0.1 gives a step of 0.2, so it moves 0.2 and returns true.
    /// </summary>
    private bool LerpPosition(Vector3 lerpTarget, float lerpSpeed)
    {
        float step = Time.deltaTime * lerpSpeed;
        if (Vector3.Distance(transform.position, lerpTarget) <= step)
        {
            transform.position = lerpTarget;
            return false;
        }
        else
        {
            transform.position += (lerpTarget - transform.position).normalized * Mathf.Min(Vector3.Distance(lerpTarget, transform.position), step);
            return true;
        }
    }

    /// <summary>
    /// Turns toward the target in four Slerp passes of weight step/(4*angle); snaps and returns
    /// false once the 2D angle is within one step. Example: angle 40 and step 10 give weight
    /// 0.0625, leaving 40 × 0.9375⁴ ≈ 30.9, so about 9.1 turned this frame.
    /// </summary>
    private bool LerpRotation(Quaternion lerpTarget, float lerpSpeed)
    {
        float angle = Utils.Angle2D(transform.forward, lerpTarget * Vector3.forward);
        float step = Time.deltaTime * lerpSpeed;
        if (angle <= step)
        {
            transform.rotation = lerpTarget;
            return false;
        }
        else
        {
            float weight = step / (angle * 4);
            for (int i = 0; i < 4; ++i)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, lerpTarget, weight);
            }
            return true;
        }
    }

    /// <summary>
    /// Chooses gait in priority order: forced walk or no run ability, sharp upcoming turn (also
    /// clamps velocity to walk speed), spot forcing walk, non-running portal or box animator,
    /// forced run or running portal, near destination, then a hysteresis band between runDistMin
    /// and the walk distance where the gait is left unchanged.
    /// </summary>
    private void UpdateRunWalk(bool forceRun, bool forceWalk)
    {
        if (!forceWalk && (canRun || forceRun || spot.ForceRun()))
        {
            if (IsNearHugeTurn())
            {
                Walk(false);
                if (agent.velocity.magnitude > walkSpeed)
                {
                    agent.velocity = agent.velocity.normalized * walkSpeed;
                }
            }
            else
            {
                if (spot.ForceWalk())
                {
                    Walk(false);
                    return;
                }
                if ((onPortalArea != null && !onPortalArea.runOnPortal) || animatorType == HumanoidAnimatorType.BIG_BOX || animatorType == HumanoidAnimatorType.LITTLE_BOX)
                {
                    Walk(false);
                    return;
                }
                if (forceRun || spot.ForceRun() || (onPortalArea != null && onPortalArea.runOnPortal))
                {
                    Run();
                    return;
                }
                if (IsAtDestination(walkDistMax + spot.GetDestinationDistanceMax(0)))
                {
                    Walk(false);
                    return;
                }
                if (IsAtDestination(runDistMin))
                {
                    return;
                }
                Run();
            }
        }
        else
        {
            Walk(false);
        }
    }

    /// <summary>
    /// Switches the agent to walk speed only when it is running; forceAccelerationChange also
    /// restores angular speed and acceleration, which Follow may have scaled.
    /// </summary>
    private void Walk(bool forceAccelerationChange)
    {
        if (agent != null && run)
        {
            agent.speed = walkSpeed;
            if (forceAccelerationChange)
            {
                agent.angularSpeed = angularSpeed;
                agent.acceleration = acceleration;
            }
            run = false;
        }
    }
    
    /// <summary>
    /// Unlike Walk, applies walk settings unconditionally, whatever the current gait.
    /// </summary>
    public void ResetSpeeds()
    {
        if (agent != null)
        {
            agent.speed = walkSpeed;
            agent.angularSpeed = angularSpeed;
            agent.acceleration = acceleration;
            run = false;
        }
    }

    /// <summary>
    /// The new run speed reaches the agent at once only if it is running now; otherwise Run picks
    /// it up later.
    /// </summary>
    public void ChangeRunSpeed(float newRunSpeed)
    {
        runSpeed = newRunSpeed;
        if (agent != null && run)
        {
            agent.speed = runSpeed;
        }
    }

    private void Run()
    {
        if (agent != null && !run)
        {
            agent.speed = runSpeed;
            agent.angularSpeed = angularSpeed;
            agent.acceleration = acceleration;
            run = true;
        }
    }

    /// <summary>
    /// Gait is chosen before the spot's physics step so the spot sees the updated agent speed.
    /// </summary>
    public void PhysicLoop(bool forceRun, bool forceWalk)
    {
        UpdateRunWalk(forceRun, forceWalk);
        spot.PhysicLoop(this);
    }
    
    /// <summary>
    /// Moves toward the navmesh point nearest destination, matching the leader's agent settings
    /// scaled by distance: rate = 1 + 0.5 × 2D distance, clamped to at most 2. Example: 1 unit away
    /// gives 1.5 times the leader's speed, 2 or more gives 2. Returns the point used, or the
    /// current position when there is no agent or no navmesh.
    /// </summary>
    public Vector3 Follow(Vector3 destination, HumanoidMove leader, bool updateArea)
    {
        if (agent != null && leader.agent != null)
        {
            NavMeshHit navMeshHit;
            if (NavMesh.SamplePosition(destination, out navMeshHit, float.PositiveInfinity, NavMesh.AllAreas))
            {
                float speedRate = 1f + Utils.Distance2D(navMeshHit.position, transform.position) * 0.5f;
                speedRate = Mathf.Clamp(speedRate, 0, 2);
                agent.speed = leader.agent.speed * speedRate;
                agent.angularSpeed = leader.agent.angularSpeed * speedRate;
                agent.acceleration = leader.agent.acceleration * speedRate;
                // With updateArea the follower borrows the leader's area mask; otherwise its own
                // door-layer mask is restored.
                if (updateArea)
                {
                    if (agent.areaMask != leader.agent.areaMask)
                    {
                        agent.areaMask = leader.agent.areaMask;
                    }
                }
                else
                {
                    if (agent.areaMask != maskArea)
                    {
                        agent.areaMask = maskArea;
                    }
                }
                run = canRun;
                isMoving = true;
                inPause = false;
                down = false;
                onAngle = false;
                pick = -1;
                forceDisabled = false;
                SetObtacle(false);
                agent.destination = navMeshHit.position;
                return navMeshHit.position;
            }
            else
            {
                return transform.position;
            }
        }
        return transform.position;
    }
    
    /// <summary>
    /// Looks two corners ahead: nextMove points to the next corner, nextNextMove points back from
    /// the corner after it. A straight path gives about 180 degrees between them, a U-turn near 0,
    /// so small angles mean a sharp turn. Needs at least three corners and is false on a PadSpot.
    /// </summary>
    public bool IsNearHugeTurn()
    {
        if (agent != null && agent.path.corners.Length >= 3)
        {
            if (GetCurrentSpot().GetType().Equals(typeof(PadSpot)))
            {
                return false;
            }
            Vector2 nextMove = new Vector2(agent.path.corners[1].x - agent.transform.position.x, agent.path.corners[1].z - agent.transform.position.z);
            Vector2 nextNextMove = new Vector2(agent.path.corners[1].x - agent.path.corners[2].x, agent.path.corners[1].z - agent.path.corners[2].z);
            return nextMove.magnitude < hugeAngleDistMax && Vector2.Angle(nextMove, nextNextMove) <= hugeAngleMax;
        }
        return false;
    }
    
    public bool ChangeSpot(AbstractSpot changeSpot, bool forceWalk)
    {
        return ChangeSpot(changeSpot, forceWalk, true, true);
    }

    /// <summary>
    /// When init is true the current spot may absorb the new one via TryResetSpot, in which case
    /// nothing changes and false is returned. Otherwise the old spot quits and the new one is
    /// either initialised or, with init false, just moved toward its target. Returns true when the
    /// spot was replaced.
    /// </summary>
    public bool ChangeSpot(AbstractSpot changeSpot, bool forceWalk, bool init, bool resetAnimation)
    {
        StopLook();
        if (resetAnimation)
        {
            humanoidAnimator.StopActionsAnimation();        
        }
        if (!init || !spot.TryResetSpot(changeSpot))
        {
            // Agent is enabled before the old spot quits and the new one starts issuing movement.
            SetObtacle(false);
            spot.Quit(this);
            spot = changeSpot;
            if (init)
            {
                spot.Init(this);
            }
            else
            {
                MoveTo(spot.GetTargetPosition(), false, spot.GoToDown());
            }
            newSpot = true;
            if (forceWalk)
            {
                Walk(true);
            }
            pick = -1;
            if (spot.GoToDown())
            {
                down = true;
            }
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Turns the agent (or parent) to face a horizontal direction while restoring this transform's
    /// world rotation, so the visual lags and Loop turns it smoothly; any look target is dropped.
    /// </summary>
    public void LookToward(Vector3 lookDirection)
    {
        Quaternion previousRotation = transform.rotation;
        if (agent == null)
        {
            transform.parent.LookAt(transform.parent.position + new Vector3(lookDirection.x, 0, lookDirection.z));
        }
        else
        {
            agent.transform.LookAt(agent.transform.position + new Vector3(lookDirection.x, 0, lookDirection.z));
        }
        transform.rotation = previousRotation;

        if (Mathf.Abs(transform.localRotation.eulerAngles.y) > 0.01f)
        {
            needUpdateRotation = true;
        }
        StopLook();      
    }

    public void LookAt(Vector3 lookPosition)
    {
        LookAt(lookPosition, true);  
    }

    /// <summary>
    /// Same parent-turn-then-restore pattern as LookToward, aimed at a point flattened to the
    /// agent's own height; resetTarget false lets Loop re-aim while keeping the tracked target.
    /// </summary>
    private void LookAt(Vector3 lookPosition, bool resetTarget)
    {
        Quaternion previousRotation = transform.rotation;
        if (agent == null)
        {
            transform.parent.LookAt(new Vector3(lookPosition.x, transform.parent.position.y, lookPosition.z));
        }
        else
        {
            agent.transform.LookAt(new Vector3(lookPosition.x, agent.transform.position.y, lookPosition.z));
        }
        transform.rotation = previousRotation;

        if (Mathf.Abs(transform.localRotation.eulerAngles.y) > 0.01f)
        {
            needUpdateRotation = true;
        }
        if (resetTarget)
        {
            lookTarget = null;
        }
    }

    /// <summary>
    /// Only a change of target (by instance ID) or a null on either side does anything; a non-null
    /// new target stops action animations and turns toward it at once, then becomes the tracked
    /// target.
    /// </summary>
    public void Look(Transform newLookTarget)
    {
        if (lookTarget == null || newLookTarget == null || lookTarget.GetInstanceID() != newLookTarget.GetInstanceID())
        {
            if (newLookTarget != null)
            {
                humanoidAnimator.StopActionsAnimation();
                LookAt(newLookTarget.position);
            }
            lookTarget = newLookTarget;
        }
    }
    
    public void StopLook()
    {
        lookTarget = null;
    }

    public bool IsLookingSomething()
    {
        return lookTarget != null;
    }

    /// <summary>
    /// Signed angle to the look target divided by lookAngleMax and clamped to -1..1; 0 with no
    /// target.
    /// </summary>
    public float GetLookRate()
    {
        if (lookTarget == null)
        {
            return 0;
        }
        return Mathf.Clamp(Utils.SignedAngle2D(lookTarget.transform.position - transform.position, transform.forward) / lookAngleMax, -1, 1);
    }

    /// <summary>
    /// Negated signed angle between facing and horizontal velocity, divided by 180; 0 when not
    /// moving horizontally or without an agent.
    /// </summary>
    public float GetMoveAngle()
    {
        if (agent == null || (agent.velocity.x == 0 && agent.velocity.z == 0))
        {
            return 0;
        }
        return -Utils.SignedAngle2D(transform.forward, agent.velocity) / 180;
    }

    /// <summary>
    /// Spots that force their target need an exact arrival (distance 0), others accept 0.1.
    /// </summary>
    public bool IsAtDestination()
    {
        if (spot.ForceTargetPosition())
        {
            return IsAtDestination(0);
        }
        else
        {
            return IsAtDestination(0.1f);            
        }
    }
    
    /// <summary>
    /// Requires both a straight-line distance under the limit plus 1 and the path's
    /// remainingDistance at or under the limit; not moving or no agent counts as arrived.
    /// </summary>
    public bool IsAtDestination(float targetDistanceMax)
    {
        if (IsMoving() && agent != null)
        {
            return (agent.transform.position - agent.destination).magnitude < targetDistanceMax + 1 && agent.remainingDistance <= targetDistanceMax;
        }
        return true;
    }

    public bool CheckIsAtClickPosition(float targetDistanceMax)
    {
        if (agent == null)
        {
            return true;
        }
        return Utils.Distance2D(agent.transform.position, GetCurrentSpot().GetTargetPosition()) <= targetDistanceMax;
    }

    /// <summary>
    /// Compares against the midpoint of walk and run speeds, e.g. walk 2 and run 6 means running
    /// above 4.
    /// </summary>
    public bool IsRunning()
    {
        return GetCurrentSpeed() > (walkSpeed + runSpeed) * 0.5;
    }
    
    public AbstractSpot GetCurrentSpot()
    {
        return spot;
    }

    /// <summary>
    /// Sends the agent to the nearest navmesh point and clears stopped-state flags; does nothing
    /// without an agent or navmesh. Since | binds tighter than ||, down becomes ((down &amp;&amp;
    /// !isGhost) | keepIsDown) || (keepOnAngle &amp;&amp; onAngle).
    /// </summary>
    public void MoveTo(Vector3 destination, bool keepOnAngle, bool keepIsDown)
    {
        NavMeshHit navMeshHit;
        if (agent != null && NavMesh.SamplePosition(destination, out navMeshHit, float.PositiveInfinity, NavMesh.AllAreas))
        {
            isMoving = true;
            inPause = false;
            down = (down && !isGhost) | keepIsDown || (keepOnAngle && onAngle);
            if (!keepOnAngle)
            {
                onAngle = false;
            }
            pick = -1;
            forceDisabled = false;
            SetObtacle(false);
            // The destination is set only on an enabled agent; SetObtacle above has just tried to
            // re-enable it.
            if (agent.enabled)
            {
                agent.destination = navMeshHit.position;
            }

            humanoidAnimator.StopAction();
        }
    }

    /// <summary>
    /// Teleports the agent to the nearest navmesh point (or the raw position when none is found)
    /// using the current door mask, optionally resets state, and snaps the visual onto the agent.
    /// lookDirection's y is used as world z.
    /// </summary>
    public void ChangePosition(Vector3 newPosition, Vector2 lookDirection, bool resetAgent)
    {
        if (agent != null)
        {
            SetObtacle(false);
            RefreshDoorLayer();
            NavMeshHit navMeshHit;
            if (NavMesh.SamplePosition(newPosition, out navMeshHit, float.PositiveInfinity, NavMesh.AllAreas))
            {
                agent.Warp(navMeshHit.position);
            }
            else
            {
                agent.Warp(newPosition);
            }

            if (resetAgent)
            {
                ResetAgent();
            }
            forcePosition = false;

            agent.transform.LookAt(agent.transform.position + new Vector3(lookDirection.x, 0, lookDirection.y));
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            onPortalArea = null;

            // Stop, Clear, Play discards particles emitted at the old position and restarts
            // emission.
            foreach(ParticleSystem p in particles)
            {
                p.Stop();
                p.Clear();
                p.Play();
            }
        }
    }

    /// <summary>
    /// Agentless humanoids mirror their static leader, or report not moving without one.
    /// </summary>
    public bool IsMoving()
    {
        if (agent == null)
        {
            if (staticLeader == null)
            {
                return false;
            }
            return staticLeader.IsMoving();
        }
        return isMoving;
    }

    public bool NeedUpdatePosition()
    {
        return needUpdatePosition;
    }

    public bool NeedUpdateRotation()
    {
        return needUpdateRotation;
    }

    public bool NeedUpdatePositionRotation()
    {
        return needUpdatePosition || needUpdateRotation;
    }

    /// <summary>
    /// Ends movement and sets the posture flags. With an agent it first hands the visual's current
    /// facing to the agent and zeroes the local rotation, so the stop causes no visible snap.
    /// ResetPath runs only on the navmesh; resetSpot swaps in an already-finished WalkSpot at the
    /// current position. It ends by trying to become an obstacle.
    /// </summary>
    public void Stop(bool newOnAngle, bool newDown, bool resetSpot, bool resetVelocity)
    {
        isMoving = false;
        inPause = false;
        pick = -1;
        onAngle = newOnAngle;
        down = newDown;
        if (agent != null)
        {
            agent.transform.rotation = transform.rotation;
            transform.localRotation = Quaternion.identity;
            SetObtacle(false);
            if (agent.isOnNavMesh)
            {
                agent.ResetPath();
            }
            if (resetVelocity)
            {
                agent.velocity = Vector3.zero;                
            }
            if (resetSpot)
            {
                spot = new WalkSpot(agent.transform.position, this, false, true);
                spot.ForceFinish(this);
            }
            SetObtacle(true);
        }
        walkBackTimeLeft = 0;

        humanoidAnimator.StopActionsAnimation();
    }

    public void Stop(bool newOnAngle, bool newDown, bool resetSpot = false)
    {
        Stop(newOnAngle, newDown, resetSpot, true);
    }

    public void CompleteStop()
    {
        return;
    }

    /// <summary>
    /// Halts the agent while recording whether it was moving; unlike Stop, the spot and posture
    /// flags are kept.
    /// </summary>
    public void Pause()
    {
        inPause = isMoving;
        isMoving = false;
        if (agent != null && agent.enabled)
        {
            agent.ResetPath();
            agent.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Restarts toward the current spot's target keeping the angle and down posture.
    /// </summary>
    public void Resume()
    {
        if (inPause)
        {
            MoveTo(spot.GetTargetPosition(), true, true);
        }
    }
    
    /// <summary>
    /// While the visual is still catching up, reports the catch-up rate rather than agent velocity,
    /// so the animator does not see zero speed during that slide.
    /// </summary>
    public float GetCurrentSpeed()
    {
        if (agent == null)
        {
            if (staticLeader == null)
            {
                return 0;
            }
            return staticLeader.GetCurrentSpeed();
        }
        if (needUpdatePosition)
        {
            if (IsMoving())
            {
                return onStartSpeed;
            }
            else
            {
                return onStopSpeed;
            }
        }
        else
        {
            return agent.velocity.magnitude; 
        }
    }

    /// <summary>
    /// Maps the vertical share of the velocity direction to -1..1 with a 0.1 dead zone: y 0.15
    /// gives 0.25, y 0.3 or more gives 1, y -0.15 gives -0.25.
    /// </summary>
    public float GetCurrentUpDownWay()
    {
        if (IsMoving() && agent != null)
        {
            float ratio = agent.velocity.normalized.y;
            if (ratio > 0)
            {
                return Mathf.Clamp01((ratio - 0.1f) * 5);
            }
            else
            {
                return -Mathf.Clamp01((-ratio - 0.1f) * 5);
            }
        }
        else
        {
            return 0;
        }
    }
    
    public void StartAction(HumanoidActionType actionType, HumanoidAnchor newActionAnchor, bool stayInPosition)
    {
        StartAnchor(newActionAnchor);
        humanoidAnimator.StartAction(actionType, stayInPosition);
    }

    /// <summary>
    /// Reparents the visual under the anchor transform; ForceY zeroes its local height. A missing
    /// anchor or anchor transform just clears actionAnchor.
    /// </summary>
    public void StartAnchor(HumanoidAnchor newActionAnchor)
    {
        if (newActionAnchor == null || newActionAnchor.GetAnchorTransform() == null)
        {
            actionAnchor = null;
        }
        else
        {
            actionAnchor = newActionAnchor;
            transform.parent = actionAnchor.GetAnchorTransform();
            if (newActionAnchor.ForceY())
            {
                transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
            }
        }
    }

    public HumanoidAnchor GetAnchor()
    {
        return actionAnchor;
    }

    public bool HasAnchor()
    {
        return actionAnchor != null;
    }

    public void StartTalk(HumanoidTalkType talkType, bool stayInPosition, SpeechUI talkSpeech)
    {
        humanoidAnimator.StartTalk(talkType, stayInPosition, talkSpeech);
    }

    /// <summary>
    /// With an anchor the anchor is stopped and released (which also stops the animator action);
    /// otherwise only the animator action stops.
    /// </summary>
    public void ForceStopAction()
    {
        pick = -1;
        if (actionAnchor != null)
        {
            actionAnchor.ForceStop();
            QuitAnchor();
        }
        else
        {
            humanoidAnimator.StopAction();
        }
        StopActionsAnimation();
    }

    /// <summary>
    /// Uses agent without a null check, so it needs an agent. Warps the agent to the nearest point
    /// on the allowed door layers under the visual, gives it a finished WalkSpot, reparents the
    /// visual back under it and turns it into an obstacle. The old spot's Quit runs last, after the
    /// replacement is in place.
    /// </summary>
    public void QuitAnchor()
    {
       
        AbstractSpot previousSpot = spot;
        SetObtacle(false);
        NavMeshHit navMeshHit;
        if (NavMesh.SamplePosition(transform.position, out navMeshHit, float.PositiveInfinity, maskArea))
        {
            agent.Warp(navMeshHit.position);
        }
        else
        {
            agent.Warp(transform.position);
        }
        agent.ResetPath();

        agent.destination = agent.transform.position;
        spot = new WalkSpot(agent.transform.position, this, false, true);
        spot.ForceFinish(this);
        actionAnchor = null;

        transform.parent = agent.transform;
        SetObtacle(true);
        humanoidAnimator.StopAction();
        humanoidAnimator.StopActionsAnimation();
        if (previousSpot != null)
        {
            previousSpot.Quit(this);
        }
    }

    public void StartIddle(int iddleId, bool forceIddle)
    {
        humanoidAnimator.StartIddle(iddleId, forceIddle);
    }

    public bool IsOnAction()
    {
        return humanoidAnimator.IsOnAction() || GameController.GetInstance().GetPlaceController().IsCurrentPlaceOnAction();
    }

    public bool IsOnTalk()
    {
        return humanoidAnimator.IsOnTalk();
    }

    public Vector3 GetSpeechAnchor()
    {
        return humanoidAnimator.lookPivot.position + speechAnchorOffset;
    }

    /// <summary>
    /// Resets the door mask to area bit 0 only.
    /// </summary>
    public void ResetDoorLayer()
    {
        if (agent != null)
        {
            maskArea = 1;
            if (agent.areaMask != maskArea)
            {
                agent.areaMask = maskArea;
            }
        }
    }
    
    /// <summary>
    /// Sets one area bit, e.g. id 3 turns mask 1 into 9; skipped in a FOLLOW spot, where Follow
    /// manages the agent's mask.
    /// </summary>
    public void AddDoorLayer(int doorLayerId)
    {
        if (agent != null)
        {
            if (spot.GetSpotType(this) != SpotType.FOLLOW)
            {
                maskArea |= 1 << doorLayerId;
                if (agent.areaMask != maskArea)
                {
                    agent.areaMask = maskArea;
                }
            }
        }
    }
    
    /// <summary>
    /// Clears one area bit, e.g. id 3 turns mask 9 back into 1; skipped in a FOLLOW spot like
    /// AddDoorLayer.
    /// </summary>
    public void RemoveDoorLayer(int doorLayerId)
    {
        if (agent != null)
        {
            if (spot.GetSpotType(this) != SpotType.FOLLOW)
            {
                maskArea &= ~(1 << doorLayerId);
                if (agent.areaMask != maskArea)
                {
                    agent.areaMask = maskArea;
                }
            }
        }
    }

    /// <summary>
    /// True when the sampled area shares a bit with the door mask; with currentAreaMask -1 every
    /// bit is set, so it reduces to maskArea &gt; 0.
    /// </summary>
    public bool IsOnAllowedDoorLayer()
    {
        return (maskArea & currentAreaMask) > 0;
    }
    
    public void RefreshDoorLayer()
    {
        if (agent != null && agent.areaMask != maskArea)
        {
            agent.areaMask = maskArea;
        }
    }

    /// <summary>
    /// Drives the agent by direct velocity instead of a path. Off the navmesh it swaps to a
    /// WalkSpot at the current position; otherwise it drops any path so path steering does not
    /// fight the velocity. The rotationSpeed parameter hides the field of the same name.
    /// </summary>
    public void UpdateVelocity(Vector3 newVelocity, Vector3 newDirection, float rotationSpeed)
    {
        if (agent != null)
        {
            isMoving = (newVelocity.magnitude >= 0.01f);
            inPause = false;
            if (!agent.isOnNavMesh)
            {
                ChangeSpot(new WalkSpot(transform.position, this, false, true), false);
            }
            else if (agent.hasPath)
            {
                ResetPath();
            }
            agent.velocity = newVelocity;
            if (newDirection.magnitude > 0.001f)
            {
                LerpRotation(Quaternion.LookRotation(newDirection, Vector3.up), rotationSpeed);
            }
        }
    }

    public void ResetPath()
    {
        if (agent != null && agent.isOnNavMesh)
        {
            agent.ResetPath();
        }
    }

    /// <summary>
    /// Walk-back lasts (distanceTargetMin − horizontal length of direction) / walkBackSpeed
    /// seconds, e.g. (3 − 1) / 2 = 1 second; a direction already at or past the minimum gives no
    /// time and no movement.
    /// </summary>
    public void StartWalkBack(Vector3 direction, float distanceTargetMin)
    {
        SetObtacle(false);
        if (agent != null)
        {
            agent.ResetPath();
        }
        walkBackTimeLeft = (distanceTargetMin - new Vector2(direction.x, direction.z).magnitude) / walkBackSpeed;
        UpdateWalkBack(direction);
    }

    /// <summary>
    /// Adds walkBackAcceleration to the current speed on each call, capped at walkBackSpeed, along
    /// the flattened direction, and counts the timer down by deltaTime; returns false once time
    /// runs out.
    /// </summary>
    public bool UpdateWalkBack(Vector3 direction)
    {
        if (agent != null && walkBackTimeLeft > 0)
        {
            agent.velocity = (new Vector3(direction.x, 0, direction.z)).normalized * Mathf.Min(agent.velocity.magnitude + walkBackAcceleration, walkBackSpeed);
            walkBackTimeLeft -= Time.deltaTime;
            return true;
        }
        return false;
    }

    public void StopWalkBack()
    {
        walkBackTimeLeft = 0;
        SetObtacle(true);
    }

    /// <summary>
    /// Also counts as walking back when the horizontal velocity points more than 90 degrees away
    /// from facing.
    /// </summary>
    public bool IsWalkBack()
    {
        if (walkBackTimeLeft > 0)
        {
            return true;
        }
        else if (agent != null && (agent.velocity.x != 0 || agent.velocity.z != 0))
        {
            return Utils.Angle2D(agent.velocity, transform.forward) > 90;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True only when the nearest point on the agent's allowed areas lies within 0.1 of the
    /// destination.
    /// </summary>
    public bool IsOnNavMesh(Vector3 destination)
    {
        if (agent == null)
        {
            return false;
        }
        else
        {
            NavMeshHit navMeshHit;
            if (NavMesh.SamplePosition(destination, out navMeshHit, float.PositiveInfinity, agent.areaMask))
            {
                return (navMeshHit.position - destination).magnitude < 0.1f;
            }
            else
            {
                return false;
            }
        }
    }

    public bool IsOnAngle()
    {
        return onAngle;
    }

    public bool IsDown()
    {
        return down;
    }

    public void SetDown(bool newDown)
    {
        down = newDown;
    }

    public void SetOnAngle(bool newOnAngle)
    {
        onAngle = newOnAngle;
    }

    /// <summary>
    /// Eye point at the look pivot's x/z, raised 0.6 when down or 1.6 when standing above the
    /// animator's base, each capped at maxSize.
    /// </summary>
    public Vector3 GetLookPosition(float maxSize)
    {
        if (down)
        {
            return new Vector3(humanoidAnimator.lookPivot.position.x, humanoidAnimator.transform.position.y + Mathf.Min(0.6f, maxSize), humanoidAnimator.lookPivot.position.z);
        }
        else
        {
            return new Vector3(humanoidAnimator.lookPivot.position.x, humanoidAnimator.transform.position.y + Mathf.Min(1.6f, maxSize), humanoidAnimator.lookPivot.position.z);
        }
    }
        
    public Vector3 GetLookDirection()
    {
        return new Vector3(humanoidAnimator.transform.forward.x, 0, humanoidAnimator.transform.forward.z);
    }

    public Vector3 GetMovementDirection()
    {
        return lastMovementDirection;
    }

    public bool IsInAnimationTransition()
    {
        return humanoidAnimator.IsInTransition();
    }

    public void Pick(HumanoidPickType pickType)
    {
        pick = (int)pickType;
    }

    /// <summary>
    /// A pick only counts while both the journal and the inventory are closed.
    /// </summary>
    public bool IsPicking()
    {
        GameController gameController = GameController.GetInstance();
        return pick >= 0 && gameController.GetJournal().IsClosed() && gameController.GetInventory().IsClosed();
    }

    public int GetPickType()
    {
        return pick;
    }

    public Vector3 GetAgentPosition()
    {
        if (agent == null)
        {
            return transform.position;
        }
        else
        {
            return agent.transform.position;
        }
    }

    /// <summary>
    /// Swaps between agent and NavMeshObstacle, since the two are never left enabled together here.
    /// Becoming an obstacle is refused in a cover zone; both directions are ignored for ghosts,
    /// when obstacles are disallowed or while the agent is force-disabled.
    /// </summary>
    public void SetObtacle(bool isObstacle)
    {
        if (agent != null && canBeObstacle && !forceDisabled)
        {
            if (isObstacle && !GameController.GetInstance().IsOnCoverZone())
            {
                agent.enabled = false;
                if (obstacle != null)
                {
                    obstacle.enabled = true;
                    obstacle.carving = false;
                }
            }
            else
            {
                if (obstacle != null)
                {
                    obstacle.enabled = false;
                }
                agent.enabled = true;
            }
        }
    }

    /// <summary>
    /// Disabling sets forceDisabled so SetObtacle cannot re-enable the agent; moving via MoveTo or
    /// Follow clears it.
    /// </summary>
    public void EnableAgent(bool isEnableAgent)
    {
        if (agent != null)
        {
            agent.enabled = isEnableAgent;
            forceDisabled = !isEnableAgent;
        }
    }

    public void SetCanBeObstacle(bool newCanBeObstacle)
    {
        canBeObstacle = newCanBeObstacle;
    }

    public void SetObtacleCarving(bool isCarving)
    {
        if (obstacle != null)
        {
            obstacle.carving = isCarving;
        }
    }

    public void RestartAnimator()
    {
        humanoidAnimator.Restart(this);
    }

    public void StopActionsAnimation()
    {
        humanoidAnimator.StopActionsAnimation();
    }

    public bool IsOnPortalArea()
    {
        return onPortalArea;
    }

    public int GetCurrentAreaMask()
    {
        return currentAreaMask;
    }

    public bool IsGhost()
    {
        return isGhost;
    }
    
    public HumanoidAnimator GetAnimator()
    {
        return humanoidAnimator;
    }

    public Vector3 GetDestination()
    {
        if (agent == null)
        {
            return transform.position;
        }
        else
        {
            return agent.destination;
        }
    }
    
    /// <summary>
    /// A PadSpot reports a fixed distance of 1 instead of the straight distance to the agent's
    /// destination.
    /// </summary>
    public float GetDestinationDistance()
    {
        if (agent == null)
        {
            return 0;
        }
        else if (spot.GetType().Equals(typeof(PadSpot)))
        {
            return 1;
        }
        else
        {
            return Vector3.Distance(transform.position, agent.destination);
        }
    }

    /// <summary>
    /// Saves the current world pose and overrides it; while active, Loop skips look, portal and
    /// lerp work. Calling it again overwrites the saved pose.
    /// </summary>
    public void StartForcePosition(Vector3 forcedPosition, Vector3 forcedRotation)
    {
        forcePosition = true;
        previousPosition = transform.position;
        previousRotation = transform.rotation;

        transform.position = forcedPosition;
        transform.eulerAngles = forcedRotation;
    }

    public void StopForcePosition()
    {
        if (forcePosition)
        {
            forcePosition = false;
            transform.position = previousPosition;
            transform.rotation = previousRotation;
        }
    }

    /// <summary>
    /// The spot's animator type wins unless it is DEFAULT, then the stored type applies; with no
    /// spot the result is DEFAULT. A DEFAULT result becomes STEALTH for cover-capable humanoids
    /// inside a cover zone.
    /// </summary>
    public HumanoidAnimatorType GetAnimatorType()
    {
        HumanoidAnimatorType spotAnimator = spot == null ? HumanoidAnimatorType.DEFAULT : GetCurrentSpot().GetAnimatorType();
        HumanoidAnimatorType resultAnimatorType;
        if (spotAnimator == HumanoidAnimatorType.DEFAULT && spot != null)
        {
            resultAnimatorType = animatorType;
        }
        else
        {
            resultAnimatorType = spotAnimator;
        }
        if (resultAnimatorType == HumanoidAnimatorType.DEFAULT && canCover && GameController.GetInstance().IsOnCoverZone())
        {
            return HumanoidAnimatorType.STEALTH;
        }
        return resultAnimatorType;
    }

    public void SetAnimatorType(HumanoidAnimatorType newAnimatorType)
    {
        animatorType = newAnimatorType;
    }
    
    /// <summary>
    /// Unlike SetAnimatorType, this makes the animator reapply the type right away.
    /// </summary>
    public void ForceAnimatorType(HumanoidAnimatorType newAnimatorType)
    {
        animatorType = newAnimatorType;
        humanoidAnimator.RestartAnimatorType(this);
    }

    public void ForceSpeed(float newSpeed)
    {
        if (agent != null)
        {
            agent.speed = newSpeed;
        }
    }

    public float GetMaxSpeed()
    {
        if (agent == null)
        {
            return 0;
        }
        return agent.speed;
    }

    public Vector3 GetVelocity()
    {
        if (agent == null)
        {
            return Vector3.zero;
        }
        return agent.velocity;
    }

    public void SetStaticLeader(HumanoidMove newStaticLeader)
    {
        staticLeader = newStaticLeader;
    }
}
