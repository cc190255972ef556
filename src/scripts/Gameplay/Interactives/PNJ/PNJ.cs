/*
 * Drives a scripted non-player character through an ordered array of steps, each naming a target,
 * a wait behaviour and transitions that point to other step indices. Init builds the skin, turns
 * step 0 into "stand where placed" and enters it; Loop then polls, each frame, either the mover's
 * spot state while travelling or the current step's transitions while idle, and calls GoToNextStep
 * when one fires, but only while the optional detector's level stays below 1. Player talk runs
 * PrepareInteraction, StartInteraction, then StopInteraction, moving the state field through
 * BEFORE_TALK, TALK or IDDLE, and AFTER_TALK, which Loop turns back to IDDLE after resuming
 * movement. The step field is the live index and prevStep the last step actually reached; GetState
 * reports prevStep and Resume re-enters it with a forced position. Characters following each other
 * form chains through FollowSpot leaders, which the Queue methods walk recursively.
 */
using AK.Wwise;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Inspector-configured fields come first; the private fields below them are runtime state set up
/// by Init and partly rebuilt by Resume.
/// </summary>
public class PNJ : AbstractStatefullInteractive, AbstractPostEffectMaskMesh
{

    public PNJSkinType skinType;
    public int skinVariationId;

    /// <summary>
    /// When false, GoToNextStep never walks to a step's target: it builds a WalkSpot at the current
    /// position and only turns to face the first step's target.
    /// </summary>
    public bool needAgent;
    public ObstacleAvoidanceType obstacleAvoidanceType;

    /// <summary>
    /// Passed unchanged to pnjMove.Init on both the step path and the no-step path.
    /// </summary>
    public float moveSpeedsRate;

    /// <summary>
    /// Indexed by step; every transition's targetState is an index into this array. Init overwrites
    /// tasks[0]'s target with a marker at the starting pose, so any target assigned to the first
    /// step is replaced.
    /// </summary>
    public PNJStep[] tasks;
    /// <summary>
    /// Read only by SetEnd: when true the character is hidden and end is set; when false end stays
    /// false and the character just becomes a carving obstacle.
    /// </summary>
    public bool hideInEnd;
    public InteractionSpot defaultSpot;

    public PNJDetector detectorTemplate;
    /// <summary>
    /// LaunchAttack calls ForceDetectPlayer(null) on each of these, so one attacking character
    /// alerts the others.
    /// </summary>
    public PNJ[] pnjsToAlert;

    /// <summary>
    /// AddDoorLayer and RemoveDoorLayer leave these doors' layers untouched by matching instance
    /// IDs, and ResetDoorLayer re-adds them. Init turns null into an empty array so those loops can
    /// run.
    /// </summary>
    public Door[] ignoredDoors;

    /// <summary>
    /// Filled by Init from each static follower's local position once it is parented here; Resume
    /// puts every static follower back at the offset with the same index.
    /// </summary>
    public Vector3[] staticFollowersInitialOffset;

    /// <summary>
    /// Next character behind this one in a chain; GetEndQueue follows these links to the tail, and
    /// InRadar only lists a followable character whose follower is null.
    /// </summary>
    public PNJ follower;
    public float followerDistance;
    public float followerDistanceInit;
    /// <summary>
    /// Both this and leaderOffsetY are handed to every FollowSpot built when a step's target is
    /// another character.
    /// </summary>
    public float followerTeleportDist;
    public float leaderOffsetY;
    public bool followableByPlayer;
    public PNJ[] staticFollowers;
    /// <summary>
    /// FollowableByPlayer returns false as soon as any of these operations is invalid; a null array
    /// imposes no condition.
    /// </summary>
    public AbstractInteractiveState.OperatedOperation[] followableConditions;
    public Collider followCollider;
    public InteractionPadInfo padInfos;
    public Renderer overRenderer;
    /// <summary>
    /// When null or empty, radar novelty falls back to hasBeenUsed; otherwise IsRadarNew reports
    /// new while any of these operations is invalid.
    /// </summary>
    public AbstractInteractiveState.OperatedOperation[] usedForRadar;

    private bool hasBeenUsed;

    /// <summary>
    /// Raycast mask for SeePlayer and GetTargetPosition, built once in Init.
    /// </summary>
    private int lookLayer;

    private HumanoidMove pnjMove;
    /// <summary>
    /// Current step index; it changes as soon as a move starts, while prevStep only catches up once
    /// the step's spot is reached or nothing has to be travelled to.
    /// </summary>
    private int step;
    /// <summary>
    /// Last reached step. GetState returns it, so a state read in the middle of a walk reports the
    /// step being left, not the one being walked to.
    /// </summary>
    private int prevStep;
    /// <summary>
    /// Seconds spent idle in the current step, compared against each transition's waitTime;
    /// GoToNextStep resets it to 0.
    /// </summary>
    private float waitTime;

    private PNJState state;
    /// <summary>
    /// True while walking to a non-static interaction spot; Loop then waits on the spot state
    /// instead of evaluating transitions.
    /// </summary>
    private bool goToNextSpot;
    private bool isCinematic;
    private SpeechUI speechUI;
    private DetectionUI detectionUI;
    /// <summary>
    /// Only SetEnd with hideInEnd sets this true; once true, Loop stops advancing steps and only
    /// clears a finished cinematic.
    /// </summary>
    private bool end;
    /// <summary>
    /// Fallback returned by GetStep and GetPrevStep when tasks is empty; its empty transitions make
    /// GetNextStep return -1 and HasNextStep false.
    /// </summary>
    private static readonly PNJStep NO_STEP = new PNJStep { transitions = new PNJTransition[0] };
    /// <summary>
    /// Set by StopInteraction; for the WAIT_TALK kinds of step, waitTime only starts accumulating
    /// after this becomes true.
    /// </summary>
    private bool hasTalked;

    private PNJDetector detector;

    /// <summary>
    /// Facing restored by StopInteraction after a talk on a NONE wait step, so the character turns
    /// back from the player.
    /// </summary>
    private Vector3 orientationBeforeTalk;

    /// <summary>
    /// Passed by reference to the detector's PhysicLoop, which may set it; ForceDetectPlayer sets
    /// it and StopAttack and Resume clear it.
    /// </summary>
    private bool forceRun;

    private Renderer[] renderers;
    private ParticleSystem[] particles;
    private NavMeshObstacle[] obstacles;
    /// <summary>
    /// Set by HideSkin and cleared by ShowSkin; while true, detection is ignored and most use
    /// checks return false.
    /// </summary>
    private bool isHide;

    #region Init

    /// <summary>
    /// Order matters here: the skin and the mover must exist before step 0 is entered, and the
    /// detector and followers are set up after the mover is initialised.
    /// </summary>
    override public void Init()
    {
        // Scenery and player layers, so a ray toward the player stops at the first wall or decor
        // in the way.
        lookLayer = LayerMask.GetMask("Decors", "DecorsNonCliquable", "Player");

        isHide = false;

        if (ignoredDoors == null)
        {
            ignoredDoors = new Door[0];
        }

        hasBeenUsed = false;

        SearchPlace();

        obstacles = GetComponentsInChildren<NavMeshObstacle>();

        // The skin prefab for skinType is instantiated as a child and reset to the local origin,
        // so it sits exactly on this object.
        PNJSkin skin = Instantiate(GameController.GetInstance().pnjSkinLoader.GetSkin(skinType), transform);
        skin.transform.localPosition = Vector3.zero;
        skin.transform.localRotation = Quaternion.identity;
        skin.Init(skinVariationId, false);
        // Cached so HideSkin and ShowSkin can toggle every renderer and particle system of the
        // skin.
        renderers = skin.GetComponentsInChildren<Renderer>();
        particles = skin.GetComponentsInChildren<ParticleSystem>();

        InitColliders();

        pnjMove = GetComponentInChildren<HumanoidMove>();

        step = 0;
        prevStep = 0;
        // Only index 0 is acted on: a new GameObject with this object's current position and
        // rotation, placed beside it under the same parent, becomes the first step's target, so
        // step 0 means return to the placed pose.
        if (tasks.Length > 0)
        {
            for(int i = 0; i < tasks.Length; i++)
            {
                if(i== 0)
                {
                    GameObject spotGO = new GameObject(name + "-InitSpot");
                    spotGO.transform.parent = transform.parent;
                    spotGO.transform.position = transform.position;
                    spotGO.transform.rotation = transform.rotation;
                    tasks[0].SetTargetSpot(spotGO.AddComponent<CinematicTarget>());
                    tasks[0].GetTargetSpot().Init();
                }
            }
            // init=true makes GoToNextStep call pnjMove.Init rather than ChangeSpot; the Stop
            // right after halts any movement that call started, so the character begins standing
            // still.
            GoToNextStep(step, true, false, false);
            pnjMove.Stop(false, false, false);
            end = false;
        }
        else
        {
            // With no steps the mover is initialised on a spot at its own position with the
            // default animator, and SetEnd applies hideInEnd straight away.
            pnjMove.Init(new WalkSpot(transform.position, pnjMove, false, false), false, needAgent, moveSpeedsRate, HumanoidAnimatorType.DEFAULT, 0, obstacleAvoidanceType);
            goToNextSpot = false;
            isCinematic = false;
            SetEnd();
        }

        // Captured after the mover is initialised so it reflects the starting facing.
        orientationBeforeTalk = pnjMove.transform.forward;

        hasTalked = false;
        state = PNJState.IDDLE;
        waitTime = 0;
        forceRun = false;

        if (detectorTemplate == null)
        {
            detector = null;
        }
        else
        {
            // Each character gets its own instance of the template, so detection state is never
            // shared between characters.
            detector = Instantiate(detectorTemplate);
            detector.Init();
        }

        if (followCollider != null)
        {
            // Reparented under the mover's transform so the follow collider moves with the walking
            // body rather than with the root.
            followCollider.transform.parent = pnjMove.transform;
        }


        // Static followers become children with identity rotation, and their local positions at
        // this point are stored as the offsets Resume restores.
        if (staticFollowers == null)
        {
            staticFollowersInitialOffset = new Vector3[0];
        }
        else
        {
            staticFollowersInitialOffset = new Vector3[staticFollowers.Length];
            for (int i = 0; i < staticFollowers.Length; i++)
            {
                PNJ staticFollower = staticFollowers[i];
                staticFollower.transform.parent = transform;
                staticFollower.transform.localRotation = Quaternion.identity;
                staticFollowersInitialOffset[i] = staticFollower.transform.localPosition;
            }
        }
    }

    #endregion

    #region Loops

    /// <summary>
    /// Per-frame update: reads the detection level, runs the step state machine only when that
    /// level is below 1, and always ticks the mover at the end.
    /// </summary>
    override public void Loop()
    {
        float detectionState;

        // A hidden character or one without a detector counts as level 0, so it never blocks its
        // own step logic.
        if (detector == null || isHide)
        {
            detectionState = 0;
        }
        else
        {
            detectionState = detector.GetDetectionLevel();
            if (detectionUI != null)
            {
                detectionUI.UpdateState(detectionState);
            }
        }

        // A level of 1 or more skips all step progress and speech handling for this frame; only
        // the mover keeps running.
        if (detectionState < 1)
        {
            switch (state)
            {
                case PNJState.IDDLE:

                    // A hidden, finished character only releases a running cinematic once nothing
                    // it depends on is busy.
                    if (end)
                    {
                        if (isCinematic && !IsOnAction())
                        {
                            StopCinematic();
                        }
                    }
                    else if (step < tasks.Length)
                    {
                        // While travelling, Loop waits until the spot leaves LAUNCH; SUCCESS marks
                        // arrival and any other state re-issues the same step.
                        if (goToNextSpot)
                        {
                            SpotState spotState = pnjMove.GetCurrentSpot().GetSpotState();
                            if (spotState != SpotState.LAUNCH)
                            {
                                if (spotState == SpotState.SUCCESS)
                                {
                                    PNJStep nextStep = GetStep();
                                    goToNextSpot = false;
                                    // Arrival is the point where the saved step catches up with
                                    // the live one.
                                    prevStep = step;
                                    if(nextStep.HasNextStep())
                                    {
                                        waitTime = 0;
                                        // Navmesh carving is switched on only for steps that wait
                                        // for the player to talk, so the character blocks paths
                                        // while waiting to be addressed.
                                        pnjMove.SetObtacleCarving(nextStep.waitType == PNJWaitType.WAIT_TALK || nextStep.waitType == PNJWaitType.WAIT_TALK_LOOK || nextStep.waitType == PNJWaitType.WAIT_TALK_NO_CINEMATIC);
                                    }
                                    else
                                    {
                                        SetEnd();
                                    }
                                    orientationBeforeTalk = pnjMove.transform.forward;

                                    // On arrival at a step marked with a save portal, the current
                                    // place is saved.
                                    if(!goToNextSpot && nextStep.hasSavePortal)
                                    {
                                        GameController.GetInstance().GetPlaceController().GetGameSave().SavePlace(GetPlace());
                                    }
                                    
                                }
                                else
                                {
                                    GoToNextStep(step, false, false, true);
                                }

                                if (speechUI != null)
                                {
                                    speechUI.StopSpeech();
                                }

                                hasTalked = false;
                            }
                        }
                        else
                        {
                            // Transitions are evaluated only while nothing tied to this character
                            // is busy and it is not mid-talk.
                            if(!goToNextSpot && !IsOnAction() && !pnjMove.IsOnTalk())
                            {
                                PNJStep pnjStep = GetStep();
                                int nextstep = -1;
                                // For the WAIT_TALK kinds, time only counts after a talk, so a
                                // transition with waitTime 2 fires two seconds after
                                // StopInteraction rather than two seconds after arrival. The null
                                // item means transitions that need an item never fire here; only
                                // OnItem can trigger those.
                                if((pnjStep.waitType != PNJWaitType.WAIT_TALK && 
                                    pnjStep.waitType != PNJWaitType.WAIT_TALK_LOOK &&
                                    pnjStep.waitType != PNJWaitType.WAIT_TALK_NO_CINEMATIC) ||
                                    hasTalked)
                                {
                                    waitTime += Time.deltaTime;
                                    nextstep = pnjStep.GetNextStep(waitTime, null);
                                }

                                if (nextstep >= 0)
                                {
                                    GoToNextStep(nextstep, false, false, true);

                                    if (speechUI != null)
                                    {
                                        speechUI.StopSpeech();
                                    }

                                    hasTalked = false;
                                }
                                else
                                {
                                    // With no transition ready, a cinematic that is still running
                                    // is ended.
                                    if (isCinematic)
                                    {
                                        StopCinematic();
                                    }
                                }
                            }
                        }
                    }


                    // Look and speech handling runs even for an ended character, and only when it
                    // is not travelling.
                    PlayerController player = GameController.GetInstance().GetPlayerController();
                    if (!goToNextSpot)
                    {
                        PNJStep nextStep = GetStep();
                        // ACTION_LOOK tracks the player every frame, even while the player or this
                        // character is busy.
                        if (nextStep.waitType == PNJWaitType.ACTION_LOOK)
                        {
                            pnjMove.LookAt(player.transform.position);
                        }
                        else if (!player.IsOnAction() && !IsOnAction())
                        {
                            // Sitting characters never turn to the player.
                            if (GetAnimatorType() != HumanoidAnimatorType.SIT && (nextStep.waitType == PNJWaitType.CALL_PLAYER || nextStep.waitType == PNJWaitType.LOOK_PLAYER || nextStep.waitType == PNJWaitType.WAIT_TALK_LOOK))
                            {
                                pnjMove.LookAt(player.transform.position);
                            }

                            // CALL_PLAYER and TALK_ALONE show an ambient bubble only while the
                            // speech anchor is on screen: it is stopped when the anchor leaves the
                            // view and restarted when it comes back.
                            if (speechUI != null && (nextStep.waitType == PNJWaitType.CALL_PLAYER || nextStep.waitType == PNJWaitType.TALK_ALONE) && !pnjMove.NeedUpdatePositionRotation() && !pnjMove.GetAnimator().IsOnTalk())
                            {
                                if (speechUI.IsDiplayed())
                                {
                                    if (!Utils.IsSeen(pnjMove.GetSpeechAnchor()))
                                    {
                                        speechUI.StopSpeech();
                                    }
                                }
                                else if (Utils.IsSeen(pnjMove.GetSpeechAnchor()))
                                {
                                    Speech speech = nextStep.speech;
                                    if (speech != null)
                                    {
                                        speechUI.StartSpeech(speech, this, pnjMove.GetAnimator(), true);
                                        // A speech flagged noTalkAction fires its speech event at
                                        // once instead of waiting for the talk animation to
                                        // trigger it.
                                        if(speech.noTalkAction)
                                        {
                                            speechUI.OnSpeechEvent();
                                        }
                                        else
                                        {
                                            pnjMove.StartTalk(speech.talkAction, nextStep.waitType == PNJWaitType.TALK_ALONE, speechUI);
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }

                    break;

                // AFTER_TALK lasts one frame: the mover paused by PrepareInteraction is resumed
                // and the state returns to IDDLE.
                case PNJState.AFTER_TALK:

                    pnjMove.Resume();
                    state = PNJState.IDDLE;
                    break;
            }
        }
        // Runs every frame whatever the detection level; the first argument is true only in IDDLE.
        pnjMove.Loop(state == PNJState.IDDLE, false, forceRun, GetAnimatorType());
    }

    /// <summary>
    /// The detector runs first because it may set forceRun by reference, and the mover reads it in
    /// the same physics step.
    /// </summary>
    public override void PhysicLoop()
    {
        if (detector != null && !isHide)
        {
            detector.PhysicLoop(this, ref forceRun);
        }
        pnjMove.PhysicLoop(forceRun, false);
    }

    /// <summary>
    /// Marks the character as finished; with hideInEnd false, end stays false and the character
    /// only becomes a carving obstacle.
    /// </summary>
    private void SetEnd()
    {
        if (hideInEnd)
        {
            HideSkin();
            end = true;
        }
        else
        {
            pnjMove.SetObtacleCarving(true);
            end = false;
        }
    }

    /// <summary>
    /// Only acts when hidden, restoring everything HideSkin turned off, including the current
    /// step's footstep sound id.
    /// </summary>
    private void ShowSkin()
    {
        if (isHide)
        {
            foreach (Collider collider in colliders)
            {
                collider.enabled = true;
            }
            if (followCollider != null)
            {
                followCollider.gameObject.SetActive(true);
            }
            foreach (Renderer renderer in renderers)
            {
                renderer.enabled = true;
            }
            foreach (ParticleSystem particle in particles)
            {
                particle.gameObject.SetActive(true);
            }
            foreach(NavMeshObstacle obstacle in obstacles)
            {
                obstacle.enabled = true;
            }
            pnjMove.EnableAgent(true);
            pnjMove.SetObtacleCarving(true);
            pnjMove.SetObtacle(true);
            pnjMove.SetCanBeObstacle(true);
            pnjMove.GetAnimator().SetFootStepId(GetStep().footStepId);

            isHide = false;
        }
    }

    /// <summary>
    /// No guard on isHide, so it can run again on an already hidden character; footstep id -1
    /// silences steps while hidden.
    /// </summary>
    public void HideSkin()
    {
        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }
        if (followCollider != null)
        {
            followCollider.gameObject.SetActive(false);
        }
        foreach (NavMeshObstacle obstacle in obstacles)
        {
            obstacle.enabled = false;
        }
        foreach (Renderer renderer in renderers)
        {
            renderer.enabled = false;
        }
        foreach (ParticleSystem particle in particles)
        {
            particle.gameObject.SetActive(false);
        }
        pnjMove.SetObtacleCarving(false);
        pnjMove.SetObtacle(false);
        pnjMove.EnableAgent(false);
        pnjMove.SetCanBeObstacle(false);
        pnjMove.GetAnimator().SetFootStepId(-1);

        isHide = true;
    }

    #endregion



    #region Transition

    /// <summary>
    /// Central step change. The step indices are updated before GetStep is called so task is the
    /// new step, and ShowSkin runs first so a hidden character reappears before HIDE is tested
    /// again.
    /// </summary>
    public void GoToNextStep(int nextStep, bool init, bool forcePosition, bool save)
    {
        GameController gameController = GameController.GetInstance();

        prevStep = step;
        step = nextStep;
        PNJStep task = GetStep();
        
        ShowSkin();
        #region Comportement
        AbstractSpot spot;
        // Without an agent the character stays where it is: the player cinematic for the step is
        // launched if one is set, otherwise a running one is stopped.
        if (!needAgent)
        {
            spot = new WalkSpot(transform.position, pnjMove, false, false);
            goToNextSpot = false;

            if(task.playerCinematic == null)
            {
                StopCinematic();
            }
            else
            {
                gameController.GetPlayerController().LaunchCinematic(task.playerCinematic, false);
                isCinematic = true;
            }

            // Unless the step looks at the player, the character turns to the forward of the first
            // step's target, the start-pose marker made by Init.
            if(task.waitType != PNJWaitType.ACTION_LOOK && task.waitType != PNJWaitType.LOOK_PLAYER && task.waitType != PNJWaitType.WAIT_TALK_LOOK)
            {
                pnjMove.LookToward(tasks[0].targetSpot.transform.forward);
            }
        }
        else if (task.GetTargetSpot() == null)
        {
            spot = new WalkSpot(transform.position, pnjMove, false, false);
            goToNextSpot = false;
            StopCinematic();
        }
        else
        {
            // Only an exact PNJ type (not a subclass) becomes a FollowSpot; following is not
            // tracked as travel, so goToNextSpot stays false.
            if (task.GetTargetSpot().GetType().Equals(typeof(PNJ)))
            {
                spot = new FollowSpot((PNJ)task.GetTargetSpot(), true, leaderOffsetY, followerTeleportDist);
                goToNextSpot = false;
            }
            else
            {
                InteractionSpot interactionSpot = task.GetTargetSpot().GetNewInteractionSpot(pnjMove);
                spot = interactionSpot;
                // A static interaction spot counts as already reached, so the step is treated as
                // arrived immediately.
                goToNextSpot = !interactionSpot.staticPosition;
            }

            isCinematic = task.moveType == PNJMoveType.CINEMATIC || task.moveType == PNJMoveType.CINEMATIC_LOOK;
        }

        if (init)
        {
            // The first-time path initialises the mover with step 0's animator type, whatever step
            // is being entered.
            pnjMove.Init(spot, false, needAgent, moveSpeedsRate, tasks[0].animatorType, task.footStepId, obstacleAvoidanceType);
        }
        else
        {
            // If the mover refuses the new spot, any cinematic is ended.
            if (!pnjMove.ChangeSpot(spot, false))
            {
                StopCinematic();
            }
        }
        #endregion

        pnjMove.StopActionsAnimation();

        // HIDE hides at once only when there is nothing to walk to, the destination is already
        // reached, or the position is forced; otherwise the character stays visible and starts its
        // idle animation.
        if (task.waitType == PNJWaitType.HIDE && ((!goToNextSpot || pnjMove.IsAtDestination()) || forcePosition))
        {
            HideSkin();
        }
        else
        {
            pnjMove.StartIddle(task.iddleAnimation, true);

            // Step actions start only once nothing has to be travelled to.
            if ((task.waitType == PNJWaitType.ACTION || task.waitType == PNJWaitType.ACTION_LOOK) && !goToNextSpot)
            {
                pnjMove.StartAction(task.actionType, null, true);
            }
        }

        #region Force position
        // Forced positioning teleports onto the spot's target, facing the target's forward
        // projected onto the horizontal plane, then forces the spot to finish, so the step counts
        // as reached in the same call.
        if (task.GetTargetSpot() != null && !init && forcePosition)
        {
            StopCinematic();
            pnjMove.ChangePosition(spot.GetTargetPosition(), new Vector2(task.GetTargetSpot().transform.forward.x, task.GetTargetSpot().transform.forward.z), true);
            spot.ForceLook(pnjMove);
            goToNextSpot = false;
            state = PNJState.IDDLE;
            spot.ForceFinish(pnjMove);

            if (!end)
            {
                // Carving is re-applied only for steps that wait to be talked to, and not once the
                // character has ended.
                pnjMove.SetObtacleCarving(task.waitType == PNJWaitType.WAIT_TALK || task.waitType == PNJWaitType.WAIT_TALK_NO_CINEMATIC || task.waitType == PNJWaitType.WAIT_TALK_LOOK);
            }
        }
        #endregion

        waitTime = 0;

        // With nothing to walk to, the saved step catches up immediately; a TALK move step instead
        // starts its speech while walking.
        if (!goToNextSpot)
        {
            prevStep = step;
        }
        else if(task.moveType == PNJMoveType.TALK && task.speech != null)
        {
            speechUI.StartSpeech(task.speech, this, pnjMove.GetAnimator(), true);
            speechUI.OnSpeechEvent();
        }

        // Saving requires the caller to ask for it and the step to be reached, so a step that is
        // still being walked to is saved later by Loop on arrival.
        if(save && !goToNextSpot && task.hasSavePortal)
        {
            gameController.GetPlaceController().GetGameSave().SavePlace(GetPlace());
        }

        // Skipped while hidden so the -1 footstep id set by HideSkin stays in place.
        if(!isHide)
        {
            pnjMove.GetAnimator().SetFootStepId(task.footStepId);
        }

        hasTalked = false;
    }

    #endregion



    #region Interaction

    /// <summary>
    /// Rebuilds runtime links and re-enters the last reached step. A speech UI is requested only if
    /// at least one step has a speech; otherwise speechUI stays null.
    /// </summary>
    override public void Resume()
    {
        pnjMove.ForceStopAction();

        speechUI = null;
        foreach (PNJStep step in tasks)
        {
            if (step.speech != null)
            {
                speechUI = GameController.GetInstance().GetUIController().GetAvailableSpeechUI(pnjMove);
                break;
            }
        }

        // Static followers are reattached at their Init offsets and bound to this mover as their
        // static leader.
        if (staticFollowers != null)
        {
            for (int i = 0; i < staticFollowers.Length; i++)
            {
                PNJ staticFollower = staticFollowers[i];
                staticFollower.transform.parent = transform;
                staticFollower.transform.localRotation = Quaternion.identity;
                staticFollower.transform.localPosition = staticFollowersInitialOffset[i];
                staticFollower.GetHumanoid().SetStaticLeader(pnjMove);
            }
        }

        // Rolling back to prevStep and forcing position puts the character onto the last reached
        // step rather than midway along a walk.
        step = prevStep;
        state = PNJState.IDDLE;
        GoToNextStep(step, false, true, false);

        if (detector == null)
        {
            detectionUI = null;
        }
        else
        {
            if (detector.hideUI)
            {
                detectionUI = null;
            }
            else
            {
                detectionUI = GameController.GetInstance().GetUIController().GetAvailableDetectionUI(this);
            }

            detector.Resume();
        }

        forceRun = false;

        // For the last step SetEnd applies; for example, with 3 steps, step 2 ends the character.
        if (step == tasks.Length - 1)
        {
            SetEnd();
        }
        else if(!goToNextSpot || pnjMove.IsAtDestination())
        {
            PNJStep pnjStep = GetStep();
            // Otherwise a transition that does not wait for talk is tried with waitTime 0, so a
            // zero-wait transition whose conditions already hold is taken at once.
            if (pnjStep.waitType != PNJWaitType.WAIT_TALK && pnjStep.waitType != PNJWaitType.WAIT_TALK_LOOK && pnjStep.waitType != PNJWaitType.WAIT_TALK_NO_CINEMATIC)
            {
                int nextstep = pnjStep.GetNextStep(waitTime, null);
                if (nextstep != -1)
                {
                    GoToNextStep(nextstep, false, false, false);
                }
            }
        }

        pnjMove.RestartAnimator();

        // A step targeting another character gets a new FollowSpot, built with its second argument
        // false instead of the true used by GoToNextStep.
        AbstractInteractive followable = GetStep().GetTargetSpot();
        if(followable != null && followable.GetType().Equals(typeof(PNJ)))
        {
            pnjMove.ChangeSpot(new FollowSpot((PNJ)followable, false, leaderOffsetY, followerTeleportDist), false);
            goToNextSpot = false;
            isCinematic = false;
        }
    }

    /// <summary>
    /// Runs before a talk: the mover is paused and, unless sitting or the step keeps its rotation,
    /// turns to the player. Steps waiting for an item skip all of this.
    /// </summary>
    override public void PrepareInteraction(HumanoidMove humanoid)
    {
        if (!CanReceiveItem())
        {
            PNJStep step = GetStep();
            pnjMove.Pause();
            state = PNJState.BEFORE_TALK;
            pnjMove.SetDown(false);
            if (GetAnimatorType() != HumanoidAnimatorType.SIT && !step.rotationStatic)
            {
                pnjMove.Look(GameController.GetInstance().GetPlayerController().transform);
            }
        }
    }

    /// <summary>
    /// Flags use for the radar first. An item-waiting step answers with a refusal action from the
    /// player; otherwise the step's speech starts and the next state depends on the wait type.
    /// </summary>
    override public void StartInteraction(HumanoidMove humanoid, ItemDefinition item)
    {
        FlagHasBeenUsed();
        if (CanReceiveItem())
        {
            humanoid.StartAction(HumanoidActionType.NOPE, null, false);
        }
        else
        {
            PNJStep step = GetStep();
            Speech speech = step.speech;
            if (speech != null)
            {
                speechUI.StartSpeech(speech, this, pnjMove.GetAnimator(), true);
                if(speech.noTalkAction)
                {
                    speechUI.OnSpeechEvent();
                }
                else
                {
                    pnjMove.StartTalk(speech.talkAction, true, speechUI);
                }
                if (speech.hasPlayerAction)
                {
                    GameController.GetInstance().GetPlayerController().GetHumanoid().StartAction(speech.playerAction, null, true);
                }
                
            }
            // Carving is turned off during the conversation.
            pnjMove.SetObtacleCarving(false);

            // WAIT_TALK and WAIT_TALK_LOOK also launch the player cinematic; both these and the
            // no-cinematic variant stay IDDLE so Loop can keep running during the talk.
            if (step.waitType == PNJWaitType.WAIT_TALK || step.waitType == PNJWaitType.WAIT_TALK_LOOK)
            {
                state = PNJState.IDDLE;

                GameController.GetInstance().GetPlayerController().LaunchCinematic();
                
            }
            else if (step.waitType == PNJWaitType.WAIT_TALK_NO_CINEMATIC)
            {
                state = PNJState.IDDLE;
            }
            else
            {
                // Any other wait type enters TALK, which freezes the step logic in Loop until
                // StopInteraction.
                state = PNJState.TALK;
            }
        }
    }

    /// <summary>
    /// Ends a talk. Ambient bubbles and talks during travel go through AFTER_TALK so Loop resumes
    /// the paused mover; other talks go straight back to IDDLE.
    /// </summary>
    override public void StopInteraction(HumanoidMove humanoid)
    {
        if (!CanReceiveItem())
        {
            PNJStep step = GetStep();

            if (state == PNJState.TALK)
            {
                if (step.waitType != PNJWaitType.CALL_PLAYER && step.waitType != PNJWaitType.TALK_ALONE && !goToNextSpot)
                {
                    state = PNJState.IDDLE;
                }
                else
                {
                    state = PNJState.AFTER_TALK;
                }
            }


            // An ambient bubble survives the end of a talk unless the character is travelling.
            if (speechUI != null && ((step.waitType != PNJWaitType.CALL_PLAYER && step.waitType != PNJWaitType.TALK_ALONE) || goToNextSpot))
            {
                speechUI.StopSpeech();
            }
            GameController.GetInstance().GetPlayerController().GetHumanoid().StopActionsAnimation();
            if (step.waitType == PNJWaitType.NONE && GetAnimatorType() != HumanoidAnimatorType.SIT)
            {
                pnjMove.LookToward(orientationBeforeTalk);
            }
            pnjMove.StopActionsAnimation();

            // Lets WAIT_TALK steps start counting waitTime toward their transitions.
            hasTalked = true;
        }
    }

    override public void LoopInteraction(HumanoidMove humanoid)
    {

    }

    /// <summary>
    /// While this character is moving, the player is told to run.
    /// </summary>
    override public bool ForcePlayerToRun()
    {
        return pnjMove.IsMoving();
    }

    override public bool ForcePlayerToWalk()
    {
        return false;
    }

    override public bool ForceTransition(HumanoidMove humanoid)
    {
        return false;
    }

    /// <summary>
    /// The player may quit only when there is nothing to say (travelling, no speech or no lines) or
    /// an item is awaited, and then not during a TALK move or an interruptible step's talk. For
    /// example, a step with no speech and move type NONE returns true.
    /// </summary>
    public override bool ForceQuit(HumanoidMove humanoid)
    {
        PNJStep step = GetStep();
        if (goToNextSpot || step.speech == null || step.speech.speechLines.Length == 0 || CanReceiveItem())
        {
            return step.moveType != PNJMoveType.TALK && (step.moveType != PNJMoveType.INTERRUPTIBLE || state != PNJState.TALK);
        }
        return false;
    }

    override public bool IsEndInteraction(HumanoidMove humanoid)
    {
        return false;
    }

    #endregion



    #region Other

    /// <summary>
    /// Reports the last reached step, so saves never record a step that is only being walked to.
    /// </summary>
    public override int GetState()
    {
        return prevStep;
    }

    public HumanoidMove GetHumanoid()
    {
        return pnjMove;
    }

    /// <summary>
    /// Never busy while following. Otherwise busy if any condition's associated interactive is
    /// busy, in AFTER_TALK, the mover is busy, or the current spot type is anything other than NONE
    /// or AIM.
    /// </summary>
    public override bool IsOnAction()
    {
        if (pnjMove.GetCurrentSpot().GetSpotType(pnjMove) != SpotType.FOLLOW)
        {
            if (step >= 0)
            {
                foreach (PNJTransition transition in GetStep().transitions)
                {
                    foreach (AbstractInteractiveState.OperatedOperation condition in transition.conditions)
                    {
                        if (condition.associated.IsOnAction())
                        {
                            return true;
                        }
                    }
                }
            }

            return state == PNJState.AFTER_TALK || pnjMove.IsOnAction() || (pnjMove.GetCurrentSpot().GetSpotType(pnjMove) != SpotType.NONE && pnjMove.GetCurrentSpot().GetSpotType(pnjMove) != SpotType.AIM);
        }
        return false;
    }

    /// <summary>
    /// A step-specific spot overrides the default spot.
    /// </summary>
    private InteractionSpot GetInteractionSpot()
    {
        PNJStep step = GetStep();
        if(step.hasSpecificSpot)
        {
            return step.specificSpot;
        }

        return defaultSpot;
    }

    /// <summary>
    /// When an item is awaited, the player gets a fresh static spot looking at this transform;
    /// otherwise a copy of the current step's spot.
    /// </summary>
    public override InteractionSpot GetNewInteractionSpot(HumanoidMove humanoid)
    {
        if(CanReceiveItem())
        {
            return new InteractionSpot(this, 180)
            {
                staticPosition = true,
                lookAt = transform,
            };
        }
        else
        {
            return GetInteractionSpot().GetCopy(this, 0, humanoid);
        }
    }

    /// <summary>
    /// An index past the end clamps to the last step, so with 3 steps an index of 5 returns
    /// tasks[2]; with none, NO_STEP.
    /// </summary>
    private PNJStep GetStep()
    {
        if (step < tasks.Length)
        {
            return tasks[step];
        }

        return tasks.Length > 0 ? tasks[tasks.Length - 1] : NO_STEP;
    }

    /// <summary>
    /// Same clamping as GetStep, applied to prevStep.
    /// </summary>
    private PNJStep GetPrevStep()
    {
        if (prevStep < tasks.Length)
        {
            return tasks[prevStep];
        }

        return tasks.Length > 0 ? tasks[tasks.Length - 1] : NO_STEP;
    }

    /// <summary>
    /// An awaited item shows ITEM only when the character is free, else MOVE; TALK needs IDDLE and
    /// no displayed bubble.
    /// </summary>
    public override InteractiveCursorType GetCursorType()
    {
        PNJStep step = GetStep();
        if (step.NeedItem(waitTime))
        {
            if (!goToNextSpot && !IsOnAction() && !pnjMove.IsOnTalk())
            {
                return InteractiveCursorType.ITEM;
            }

            return InteractiveCursorType.MOVE;
        }

        if (state == PNJState.IDDLE && !IsOnSpeech(true))
        {
            return InteractiveCursorType.TALK;
        }
        return InteractiveCursorType.MOVE;
    }

    /// <summary>
    /// WALK when waiting for an item, TALK when idle or talking with no speech animation running,
    /// TRANSITION otherwise.
    /// </summary>
    public override SpotType GetSpotType()
    {
        if (CanReceiveItem())
        {
            return SpotType.WALK;
        }

        if ((state == PNJState.IDDLE || state == PNJState.TALK) && !pnjMove.IsOnTalk() && (speechUI == null || !speechUI.IsTalking()))
        {
            return SpotType.TALK;
        }
        return SpotType.TRANSITION;
    }

    /// <summary>
    /// Also reports a cinematic after a talk on a WAIT_TALK or WAIT_TALK_LOOK step, until the
    /// character ends.
    /// </summary>
    public override bool IsCinematic()
    {
        PNJStep step = GetStep();
        return isCinematic || (hasTalked && (step.waitType == PNJWaitType.WAIT_TALK || step.waitType == PNJWaitType.WAIT_TALK_LOOK) && !end);
    }

    public override bool NeedLookOnCinematic()
    {
        PNJStep step = GetStep();
        return (isCinematic && step.moveType == PNJMoveType.CINEMATIC_LOOK) || (hasTalked && (step.waitType == PNJWaitType.WAIT_TALK || step.waitType == PNJWaitType.WAIT_TALK_LOOK) && !end);
    }

    /// <summary>
    /// Three cases. TALK_ALONE is usable only when the character is standing still with a displayed
    /// bubble. A TALK move step is usable only while travelling. Otherwise the step needs a speech
    /// or a talk wait type and must not be busy or travelling, unless it is interruptible. With a
    /// non-mouse controller, ambient and calling steps are usable only when an item is awaited.
    /// </summary>
    public override bool CanBeUsed(HumanoidMove humanoid)
    {
        PNJStep nextStep = GetStep();
        if(nextStep.waitType == PNJWaitType.TALK_ALONE)
        {
            return !goToNextSpot && !isHide && nextStep.speech != null && speechUI.IsDiplayed() && (GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.MOUSE || nextStep.NeedItem(waitTime));
        }

        if (nextStep.moveType == PNJMoveType.TALK)
        {
            return goToNextSpot && !isHide && nextStep.speech != null && speechUI.IsDiplayed() && (GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.MOUSE || nextStep.NeedItem(waitTime));
        }

        if ((nextStep.speech != null || nextStep.waitType == PNJWaitType.WAIT_TALK || nextStep.waitType == PNJWaitType.WAIT_TALK_LOOK || nextStep.waitType == PNJWaitType.WAIT_TALK_NO_CINEMATIC) &&
            (nextStep.waitType != PNJWaitType.CALL_PLAYER || GameController.GetInstance().GetInputsController().GetControllerType() == InputsController.ControllerType.MOUSE || nextStep.NeedItem(waitTime)) &&
            !IsOnAction() && (!goToNextSpot || nextStep.moveType == PNJMoveType.INTERRUPTIBLE))
        {
            return !isHide;
        }
        return false;
    }

    public override int GetNbState()
    {
        return tasks.Length;
    }

    public override bool OpenKeys()
    {
        return true;
    }

    public override void LookAtInteractive(HumanoidMove humanoid)
    {
        humanoid.Look(transform);
    }

    public override Vector3 GetLookDirection(HumanoidMove humanoid)
    {
        return transform.position - humanoid.transform.position;
    }

    public override bool IsPlayerOnAction()
    {
        return false;
    }

    public override bool ReUse()
    {
        return false;
    }

    public override bool IsReady()
    {
        return !pnjMove.NeedUpdateRotation();
    }

    /// <summary>
    /// Does nothing while the step's wait type is CINEMATIC; the player's look is released only
    /// when the player is not on a cinematic spot.
    /// </summary>
    private void StopCinematic()
    {
        if (GetStep().waitType != PNJWaitType.CINEMATIC)
        {
            PlayerController player = GameController.GetInstance().GetPlayerController();
            isCinematic = false;
            if (player != null && !player.IsOnCinematicSpot())
            {
                player.GetHumanoid().StopLook();
            }
        }
    }

    /// <summary>
    /// Where the player walks to. Sitting, static or offset spots (targetDelta longer than 0.1,
    /// since the squared threshold is 0.01) use this position. Otherwise the point is 0.5 units
    /// toward the player on the horizontal plane, unless a wall lies within that distance; for
    /// example, a player 3 units east gives the position plus 0.5 east.
    /// </summary>
    public override Vector3 GetTargetPosition()
    {
        if(GetAnimatorType() == HumanoidAnimatorType.SIT || GetInteractionSpot().staticPosition || GetInteractionSpot().targetDelta.sqrMagnitude > 0.01f)
        {
            return transform.position;
        }

        Vector3 dir = GameController.GetInstance().GetPlayerController().GetHumanoid().transform.position - transform.position;

        if(Physics.Raycast(transform.position, dir, out RaycastHit hit, 0.5f, lookLayer))
        {
            return transform.position;
        }

        return transform.position + new Vector3(dir.x, 0, dir.z).normalized * 0.5f;
    }

    /// <summary>
    /// Vision test. A distMax of 0 never sees, and a negative lookAngleMax skips the cone check;
    /// with 60 degrees, a target 70 degrees off the look direction is not seen. The horizontal
    /// distance must be under distMax and the first raycast hit must belong to the player, unless
    /// the player counts as hidden.
    /// </summary>
    public bool SeePlayer(float lookAngleMax, bool checkIfHide, float distMax)
    {
        if(distMax == 0)
        {
            return false;
        }

        GameController gameController = GameController.GetInstance();
        HumanoidMove player = gameController.GetPlayerController().GetHumanoid();

        Vector3 look = pnjMove.GetLookPosition(detector == null ? Mathf.Infinity : detector.maxSize);
        Vector3 target = player.GetLookPosition(detector == null ? Mathf.Infinity : detector.maxSize);
        Vector3 dir = target - look;

        if (lookAngleMax < 0  || Utils.Angle2D(pnjMove.GetLookDirection(), dir) <= lookAngleMax)
        {
            if(Utils.Distance2D(look, target) < distMax && Physics.Raycast(look, dir, out RaycastHit hit, distMax, lookLayer))
            {
                if(checkIfHide && gameController.GetInputsController().IsHide(player, transform.position, dir))
                {
                    return false;
                }
                PlayerController playerController = hit.collider.GetComponentInParent<PlayerController>();
                if (playerController != null)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Handles the player bumping into a visible character, with separate rules for characters
    /// without a detector, characters that are not attacking, and attacking ones.
    /// </summary>
    public void OnPlayerCollision()
    {
        if(!isHide)
        {
            GameController gameController = GameController.GetInstance();
            HumanoidMove player = gameController.GetPlayerController().GetHumanoid();
            Place place = gameController.GetPlaceController().GetCurrentPlace();

            if (detector == null)
            {
                if (goToNextSpot)
                {
                    if (followCollider == null)
                    {
                        // The vector points from this character to the player; an angle above 150
                        // degrees with the player's forward means the player is heading into it. A
                        // still, slow (under 0.1) or head-on player is pushed back along that
                        // vector.
                        Vector3 movement = player.transform.position - pnjMove.transform.position;
                        if (!player.IsMoving() ||
                            player.GetCurrentSpeed() < 0.1f ||
                            Utils.Angle2D(movement, player.transform.forward) > 150)
                        {
                            player.ChangeSpot(new WalkBackSpot(movement, 1.5f), false);
                        }
                    }
                }
                else
                {
                    if (followCollider == null)
                    {
                        // A standing character becomes a carving obstacle and the player stops
                        // counting as one.
                        pnjMove.SetObtacleCarving(true);
                    }
                    player.SetObtacle(false);
                }
            }
            else if(!detector.skipCoverTest && !place.CanCover() || !detector.IsOnAttack())
            {
                // Do not alert the PNJ because the player is only following this PNJ
                if (!player.GetCurrentSpot().GetType().Equals(typeof(FollowSpot)))
                {
                    // Bumping into a detector character outside an attack, or where cover does not
                    // apply, makes it see the player at once.
                    detector.ForceSeePlayer();
                    detector.OnUncoverCollision(pnjMove);
                }
            }
            else if(!detector.HasCaught() && place.CanCatchPlayer() && !gameController.GetUIController().cutoffUI.IsOnTransition())
            {
                // During an attack where cover applies, the player is caught, unless already
                // caught, the place forbids it, or a cutoff transition is running.
                player.ChangeSpot(new CaughtSpot(player.GetAgentPosition(), detector.blinkType), false);
                detector.Catch(pnjMove);

                place.SetOnCatch();
            }

        }

    }

    /// <summary>
    /// Skips a change to the same step unless positioning is forced, skips a busy mover unless
    /// forceStopAction is set, and never interrupts an attack.
    /// </summary>
    public void ChangeState(int newState, bool forcePosition, bool forceStopAction)
    {
        if ((step != newState || forcePosition) && (forceStopAction || !pnjMove.IsOnAction()))
        {
            if (detector == null || !detector.IsOnAttack())
            {
                if (forceStopAction && pnjMove.IsOnAction())
                {
                    ForceStopAll();
                }
                else if (speechUI != null)
                {
                    speechUI.StopSpeech();
                }
                pnjMove.Stop(false, false, true);
                goToNextSpot = false;
                GoToNextStep(newState, false, forcePosition, false);
            }
        }
    }

    /// <summary>
    /// Same as ChangeState without any of its guards.
    /// </summary>
    public void ForceChangeState(int newState, bool forcePosition)
    {
        pnjMove.ForceStopAction();
        pnjMove.Stop(false, false, true);
        goToNextSpot = false;
        GoToNextStep(newState, false, forcePosition, false);
    }

    /// <summary>
    /// The detector is alerted even when ChangeState declined the change.
    /// </summary>
    public void OnTargetHit(int newState, bool forcePosition, float actionTimeMin)
    {
        ChangeState(newState, forcePosition, false);
        if(detector != null)
        {
            detector.ForceAlert(actionTimeMin);
        }
    }

    /// <summary>
    /// Without transition, the indices are set directly with no movement or spot change; the null
    /// check allows this to run before Init has found the mover.
    /// </summary>
    public override void ForceState(int newState, bool allowTransition)
    {
        if (allowTransition)
        {
            ChangeState(newState, false, false);
        }
        else
        {
            step = newState;
            prevStep = newState;
            waitTime = 0;

            if (pnjMove != null)
            {
                pnjMove.RestartAnimator();
            }
        }
    }

    public override void OnZoomCut(HumanoidMove humanoid)
    {

    }

    public override void OnUnZoomCut(HumanoidMove humanoid)
    {

    }

    public override void OnUnZoomEnd(HumanoidMove humanoid)
    {

    }

    public bool OnGoToNextSpot()
    {
        return goToNextSpot;
    }

    /// <summary>
    /// Colliders are enabled only when the character is visible and its interaction spot is usable
    /// from the new camera.
    /// </summary>
    public override void OnChangeCamera(AbstractZoneCamera newCamera)
    {
        EnableColliders(!isHide && GetInteractionSpot().CanBeUsedOnCamera(newCamera));
    }

    /// <summary>
    /// True once the character has ended, has passed the target, or sits on it after arriving; for
    /// example, when walking to step 3, targets of 2 return true and 3 returns false.
    /// </summary>
    public bool IsSuperiorState(int targetState)
    {
        return end || targetState < step || (targetState == step && !goToNextSpot);
    }

    public override void IsOverMouse()
    {

    }

    public override void OnOver()
    {
        GameController.GetInstance().PlayGlobalSound("Play_world_hover", true);
    }

    public override void SearchPlaceToLoad(HashSet<PlaceId> linkedPlace)
    {
        
    }

    public override bool CanBeEscaped()
    {
        return !(pnjMove.IsOnTalk() || (speechUI != null && speechUI.IsTalking()));
    }

    public override bool ToSave()
    {
        return true;
    }

    public override int GetDefaultState()
    {
        return 0;
    }

    public override bool NeedInteraction()
    {
        return true;
    }

    public override InteractiveCursorType GetAimCursor()
    {
        return InteractiveCursorType.MOVE;
    }

    /// <summary>
    /// Clears the mover's door layers, then re-adds the ignored doors so they stay passable.
    /// </summary>
    public void ResetDoorLayer()
    {
        pnjMove.ResetDoorLayer();
        foreach(Door ignoredDoor in ignoredDoors)
        {
            pnjMove.AddDoorLayer(ignoredDoor.doorLayerId);
        }
    }

    /// <summary>
    /// Ignored doors are matched by instance ID and never added twice this way.
    /// </summary>
    public void AddDoorLayer(Door door)
    {
        foreach(Door ignoredDoor in ignoredDoors)
        {
            if(ignoredDoor.GetInstanceID().Equals(door.GetInstanceID()))
            {
                return;
            }
        }

        pnjMove.AddDoorLayer(door.doorLayerId);
    }

    public void RemoveDoorLayer(Door door)
    {
        foreach (Door ignoredDoor in ignoredDoors)
        {
            if (ignoredDoor.GetInstanceID().Equals(door.GetInstanceID()))
            {
                return;
            }
        }

        pnjMove.RemoveDoorLayer(door.doorLayerId);
    }

    public bool IsVisible()
    {
        return !isHide;
    }

    /// <summary>
    /// During an attack, a character with an agent uses the detector's attack animation instead of
    /// the step's.
    /// </summary>
    public HumanoidAnimatorType GetAnimatorType()
    {
        if(needAgent && detector != null && detector.IsOnAttack())
        {
            return detector.attackAnimation;
        }
        return GetStep().animatorType;
    }

    /// <summary>
    /// Item drop: only when the step awaits an item and the player is free. A transition accepting
    /// this item moves to its target step; otherwise the player turns to this character and plays a
    /// refusal.
    /// </summary>
    public override void OnItem(ItemDefinition item)
    {
        PNJStep step = GetStep();
        if (step.NeedItem(waitTime))
        {
            int nextstep = step.GetNextStep(waitTime, item);
            HumanoidMove player = GameController.GetInstance().GetPlayerController().GetHumanoid();
            if (!player.IsOnAction())
            {
                player.Stop(false, false, true);
                if (nextstep >= 0)
                {
                    if (speechUI != null)
                    {
                        speechUI.StopSpeech();
                    }
                    GoToNextStep(nextstep, false, false, true);
                }
                else
                {
                    player.LookAt(transform.position);
                    player.StartAction(HumanoidActionType.NOPE, null, false);
                }
            }
        }
    }

    /// <summary>
    /// True only when an item transition is ready and the character is standing still, free and not
    /// talking.
    /// </summary>
    public override bool CanReceiveItem()
    {
        return GetStep().NeedItem(waitTime) && !goToNextSpot && !IsOnAction() && !pnjMove.IsOnTalk();
    }

    public override void OnDragOver()
    {
        PostEffectMaskRenderer.AddBloom(this);
    }

    #endregion



    #region Queue

    public bool OnlyOneFrame()
    {
        return true;
    }

    /// <summary>
    /// Draws the hover renderer with the shared outline bloom material, if one is set.
    /// </summary>
    public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
    {
        if(overRenderer != null)
        {
            commandBuffer.DrawRenderer(overRenderer, GameController.GetInstance().GetUIController().outlineBloomMat);
        }
    }

    /// <summary>
    /// Recursive walk to the last character of the chain.
    /// </summary>
    public PNJ GetEndQueue()
    {
        if (follower == null)
        {
            return this;
        }
        return follower.GetEndQueue();
    }

    /// <summary>
    /// Start slot in a chain. The head takes its previous step's target, shifted sideways along its
    /// own current right by the offset and back along the target's forward by its
    /// followerDistanceInit; each follower steps back from its leader by its own
    /// followerDistanceInit. Head distance 1 and follower distance 2, at a target at the origin
    /// facing +z with offset 0, give (0,0,-1) and (0,0,-3).
    /// </summary>
    public Vector3 GetInitialFollowPosition(float followerOffsetY)
    {
        PNJ leader = GetLeader();
        if(leader == null)
        {
            return GetPrevStep().GetTargetSpot().transform.position + pnjMove.transform.right * followerOffsetY - GetInitialFollowDirection() * followerDistanceInit;
        }
        else
        {
            return leader.GetInitialFollowPosition(followerOffsetY) - leader.GetInitialFollowDirection() * followerDistanceInit;
        }
    }

    /// <summary>
    /// Every character in a chain uses the head's previous step target forward.
    /// </summary>
    public Vector3 GetInitialFollowDirection()
    {
        PNJ leader = GetLeader();
        if (leader == null)
        {
            return GetPrevStep().GetTargetSpot().transform.forward;
        }
        else
        {
            return leader.GetInitialFollowDirection();
        }
    }

    /// <summary>
    /// The head gives its live position offset sideways; a follower gives its own move destination.
    /// </summary>
    public Vector3 GetFollowPosition(float followerOffsetY)
    {
        if(GetLeader() == null)
        {
            return pnjMove.transform.position + pnjMove.transform.right * followerOffsetY;
        }
        else
        {
            return pnjMove.GetDestination();
        }
    }

    /// <summary>
    /// Every configured condition must hold, the flag must be set, the character must be visible,
    /// and a detector character is followable only where the place cannot cover.
    /// </summary>
    public bool FollowableByPlayer()
    {
        if (followableConditions != null)
        {
            foreach (AbstractInteractiveState.OperatedOperation followableCondition in followableConditions)
            {
                if (!followableCondition.IsValid())
                {
                    return false;
                }
            }
        }
        return !isHide && followableByPlayer && (detector == null || !GameController.GetInstance().GetPlaceController().GetCurrentPlace().CanCover());
    }

    public float GetFollowerDistance()
    {
        return followerDistance;
    }

    /// <summary>
    /// Recursive walk to the chain's head mover.
    /// </summary>
    public HumanoidMove GetLeaderHumanoid()
    {
        PNJ leader = GetLeader();
        if (leader == null)
        {
            return pnjMove;
        }
        else
        {
            return leader.GetLeaderHumanoid();
        }
    }

    /// <summary>
    /// Asks the head whether it is moving or still needs to move; a head in an attack counts as not
    /// moving.
    /// </summary>
    public bool HeadIsMoving()
    {
        PNJ leader = GetLeader();
        if (leader == null)
        {
            return (pnjMove.IsMoving() || pnjMove.NeedUpdatePosition()) && (detector == null || !detector.IsOnAttack());
        }
        else
        {
            return leader.HeadIsMoving();
        }
    }

    /// <summary>
    /// A leader exists only when the current spot is exactly a FollowSpot.
    /// </summary>
    private PNJ GetLeader()
    {
        if(pnjMove.GetCurrentSpot().GetType().Equals(typeof(FollowSpot)))
        {
            return ((FollowSpot)pnjMove.GetCurrentSpot()).GetLeader();
        }
        else
        {
            return null;
        }
    }

    #endregion



    public override void Hide()
    {

    }

    public override bool CanBeUsedByPlayer()
    {
        return colliderEnabled && CanBeUsed(GameController.GetInstance().GetPlayerController().GetHumanoid());
    }

    /// <summary>
    /// Requires a detector; also makes the character run.
    /// </summary>
    public void ForceDetectPlayer(TargetInteractive target)
    {
        if(detector != null)
        {
            detector.ForceDetectPlayer(this, pnjMove, target);
            forceRun = true;
        }
    }


    /// <summary>
    /// The browser id combines this object's and the speech's instance IDs, so an unchanged bubble
    /// keeps its previous browser. Talk-wait steps pass this character to the browser and other
    /// steps pass null.
    /// </summary>
    public override AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        if(IsOnSpeech(false))
        {
            Speech speech = GetStep().speech;
            string browserId = GetInstanceID().ToString();

            if (speech != null)
            {
                browserId += "-" + speech.GetInstanceID();
            }

            if(previousBrowser != null && previousBrowser.GetBrowserId().Equals(browserId))
            {
                return previousBrowser;
            }

            if (GetStep().waitType == PNJWaitType.WAIT_TALK || GetStep().waitType == PNJWaitType.WAIT_TALK_LOOK || GetStep().waitType == PNJWaitType.WAIT_TALK_NO_CINEMATIC)
            {
                return new PnjInteractiveBrowser(browserId, this, speechUI.GetAdditionnalPadInteractives());
            }
            else
            {
                return new PnjInteractiveBrowser(browserId, null, speechUI.GetAdditionnalPadInteractives());
            }
        }

        return null;
    }

    public override PNJ GetFollowable()
    {
        return this;
    }

    public void ForceStopAll()
    {
        pnjMove.ForceStopAction();
        if (speechUI != null)
        {
            speechUI.StopSpeech();
        }
    }

    /// <summary>
    /// Static followers are released to this character's parent and lose their static leader;
    /// linked characters are alerted; the footstep id is set to 0.
    /// </summary>
    public void LaunchAttack()
    {
        if(staticFollowers != null)
        {
            foreach(PNJ staticFollower in staticFollowers)
            {
                staticFollower.GetHumanoid().SetStaticLeader(null);
                staticFollower.transform.parent = transform.parent;
            }
        }

        if(pnjsToAlert != null)
        {
            foreach(PNJ pnj in pnjsToAlert)
            {
                pnj.ForceDetectPlayer(null);
            }
        }
        pnjMove.GetAnimator().SetFootStepId(0);
    }

    /// <summary>
    /// Only acts during an attack: the detector is resumed, the mover stopped, running cleared and
    /// the detection UI told to leave attack mode.
    /// </summary>
    public void StopAttack()
    {
        if (detector != null && detector.IsOnAttack())
        {
            detector.Resume();
            pnjMove.Stop(false, false, true, true);
            forceRun = false;
            if (detectionUI != null)
            {
                detectionUI.ForceQuitAttack();
            }
        }
    }

    public void ForceSeePlayer()
    {
        if(detector != null)
        {
            detector.ForceSeePlayer();
        }
    }

    /// <summary>
    /// Step-specific pad infos override the character's own.
    /// </summary>
    protected override InteractionPadInfo GetPadInfos()
    {
        PNJStep step = GetStep();

        if (step != null && step.hasSpecificPadInfos)
        {
            return step.padInfos;
        }

        return padInfos;
    }

    /// <summary>
    /// Focuses the first bubble of an ambient bubble, or of a talk given while walking; otherwise
    /// there is no UI to enter.
    /// </summary>
    public override OverableUI TryEnterUI(bool onSelect)
    {
        PNJStep step = GetStep();
        if ((step.waitType == PNJWaitType.TALK_ALONE || step.waitType == PNJWaitType.CALL_PLAYER) && !goToNextSpot)
        {
            return speechUI.GetFirstBulle().trad.TryEnterUI(onSelect);
        }

        if(step.moveType == PNJMoveType.TALK && goToNextSpot)
        {
            return speechUI.GetFirstBulle().trad.TryEnterUI(onSelect);
        }

        return null;
    }

    /// <summary>
    /// No cursor over ambient or walking-talk bubbles; otherwise the cursor is hidden while the
    /// character can be followed.
    /// </summary>
    public override bool DisplayCursor()
    {
        PNJStep step = GetStep();
        if(CanReceiveItem())
        {
            return !FollowableByPlayer();
        }

        if((step.waitType == PNJWaitType.TALK_ALONE || step.waitType == PNJWaitType.CALL_PLAYER) && !goToNextSpot)
        {
            return false;
        }

        if (step.moveType == PNJMoveType.TALK && goToNextSpot)
        {
            return false;
        }

        return !FollowableByPlayer();
    }

    public override ItemReceiver GetItemReceiver()
    {
        if (CanBeUsedByPlayer() && CanReceiveItem())
        {
            return this;
        }
        return null;
    }

    /// <summary>
    /// A followable character shows on the radar only at a chain's tail and while the player is not
    /// already following; others need pad distances and a step that is not ambient or walking talk,
    /// unless an item is awaited.
    /// </summary>
    public override bool InRadar()
    {
        if(FollowableByPlayer())
        {
            return follower == null && !GameController.GetInstance().GetPlayerController().GetHumanoid().GetCurrentSpot().GetType().Equals(typeof(FollowSpot));
        }
        else
        {
            PNJStep step = GetStep();
            return padInfos.dists.Length > 0 && ((step.moveType != PNJMoveType.TALK && step.waitType != PNJWaitType.CALL_PLAYER && step.waitType != PNJWaitType.TALK_ALONE) || CanReceiveItem());
        }
    }

    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        return InGameInteractiveBrowser.GetDefaultRadarInteractives(this);
    }

    /// <summary>
    /// With includeSpeechAnimation false, a bubble that is still animating its talk does not count.
    /// </summary>
    public bool IsOnSpeech(bool includeSpeechAnimation)
    {
        return speechUI != null && speechUI.IsDiplayed() && (includeSpeechAnimation || !speechUI.IsTalking());
    }

    public SpeechUI GetSpeechUI()
    {
        return speechUI;
    }

    public override AbstractPadUI GetUIBrowser()
    {
        return null;
    }

    /// <summary>
    /// With no radar conditions, novelty is simply not having been used; otherwise it stays new
    /// while any condition fails.
    /// </summary>
    public override bool IsRadarNew()
    {
        if (usedForRadar == null || usedForRadar.Length == 0)
        {
            return !hasBeenUsed;
        }

        foreach (AbstractInteractiveState.OperatedOperation operation in usedForRadar)
        {
            if (!operation.IsValid())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stays false when radar conditions exist, leaving novelty to IsRadarNew's conditions.
    /// </summary>
    public override void FlagHasBeenUsed()
    {
        hasBeenUsed = usedForRadar == null || usedForRadar.Length == 0;
    }

    public override bool HasBeenFlagUsed()
    {
        return hasBeenUsed;
    }

    #region SubClass

    /// <summary>
    /// Loop acts only on IDDLE and AFTER_TALK, so BEFORE_TALK and TALK freeze step progress until
    /// StopInteraction.
    /// </summary>
    public enum PNJState
    {
        IDDLE,
        BEFORE_TALK,
        TALK,
        AFTER_TALK,
    }

    /// <summary>
    /// Read by Loop, GoToNextStep and the talk checks to choose looking, calling, ambient speech,
    /// hiding, actions and talk-gated waiting.
    /// </summary>
    public enum PNJWaitType
    {
        NONE,
        LOOK_PLAYER,
        CALL_PLAYER,
        WAIT_TALK,
        WAIT_TALK_LOOK,
        CINEMATIC,
        HIDE,
        ACTION,
        ACTION_LOOK,
        TALK_ALONE,
        WAIT_TALK_NO_CINEMATIC
    }

    /// <summary>
    /// CINEMATIC and CINEMATIC_LOOK set isCinematic, INTERRUPTIBLE allows talking while travelling,
    /// and TALK speaks while walking.
    /// </summary>
    public enum PNJMoveType
    {
        NONE,
        INTERRUPTIBLE,
        CINEMATIC_LOOK,
        CINEMATIC,
        TALK,
    }

    /// <summary>
    /// One guarded edge of the step graph; targetState is the tasks index to enter.
    /// </summary>
    [Serializable]
    public class PNJTransition
    {
        public float waitTime;
        public bool waitPlayerIddle;
        public AbstractInteractiveState.OperatedOperation[] conditions;
        public bool needItem;
        public ItemType itemType;
        public int targetState;

        /// <summary>
        /// All checks must pass, in order: player idle if required, enough wait time, the matching
        /// owned item if one is needed, then every condition valid with its associated interactive
        /// not busy.
        /// </summary>
        public bool IsConditionValid(float currentWaitTime, ItemDefinition itemDefinition)
        {
            if(waitPlayerIddle && GameController.GetInstance().GetPlayerController().IsOnAction())
            {
                return false;
            }

            if(currentWaitTime < waitTime)
            {
                return false;
            }

            if(needItem)
            {
                if(itemDefinition == null || !itemDefinition.IsOwned() || itemDefinition.itemType != itemType)
                {
                    return false;
                }
            }

            foreach(AbstractInteractiveState.OperatedOperation condition in conditions)
            {
                if(!condition.IsValid() || condition.associated.IsOnAction())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True only for item transitions whose other checks already pass, meaning the step is
        /// ready to accept an item; the item itself is not checked here.
        /// </summary>
        public bool NeedItem(float currentWaitTime)
        {
            if(needItem)
            {
                if (waitPlayerIddle && GameController.GetInstance().GetPlayerController().IsOnAction())
                {
                    return false;
                }

                if (currentWaitTime < waitTime)
                {
                    return false;
                }

                foreach (AbstractInteractiveState.OperatedOperation condition in conditions)
                {
                    if (!condition.IsValid() || condition.associated.IsOnAction())
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }
    }

    [Serializable]
    public class PNJStep
    {
        public AbstractInteractive targetSpot;
        public AbstractInteractive playerCinematic;
        public PNJWaitType waitType;
        public int iddleAnimation;
        public HumanoidActionType actionType;
        public PNJMoveType moveType;
        public Speech speech;
        public bool rotationStatic;
        public PNJTransition[] transitions;

        public bool hasSpecificSpot;
        public InteractionSpot specificSpot;
        public bool hasSavePortal;
        public HumanoidAnimatorType animatorType;
        public int footStepId;
        public bool hasSpecificPadInfos;
        public InteractionPadInfo padInfos;

        /// <summary>
        /// The first valid transition in array order wins, so order sets priority; -1 means none is
        /// ready.
        /// </summary>
        public int GetNextStep(float currentWaitTime, ItemDefinition itemDefinition)
        {
            foreach(PNJTransition transition in transitions)
            {
                if(transition.IsConditionValid(currentWaitTime, itemDefinition))
                {
                    return transition.targetState;
                }
            }
            return -1;
        }

        /// <summary>
        /// True when any transition is ready to accept an item.
        /// </summary>
        public bool NeedItem(float currentWaitTime)
        {
            foreach (PNJTransition transition in transitions)
            {
                if (transition.NeedItem(currentWaitTime))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A step with no transitions is terminal; Loop calls SetEnd on reaching it.
        /// </summary>
        public bool HasNextStep()
        {
            return transitions.Length > 0;
        }

        public AbstractInteractive GetTargetSpot()
        {
            return targetSpot;
        }

        public void SetTargetSpot(AbstractInteractive newTargetSpot)
        {
            targetSpot = newTargetSpot;
        }
    }
    #endregion
}
