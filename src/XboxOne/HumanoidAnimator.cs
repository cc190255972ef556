/*
 * Drives a humanoid's Unity Animator from the state of a HumanoidMove each frame. Init caches the
 * Animator, its trigger names and which animation-type float parameters exist. Restart snaps every
 * parameter to the humanoid's current state, and Loop then eases the floats toward their targets
 * through BlendParam and fires the Stop, Move or ActionPick trigger. StartAction and StartTalk
 * fire a named trigger and set flags that stop Loop from replacing that animation until StopAction
 * and StopActionsAnimation clear them. Playback speed is picked per frame from locomotion curves,
 * then replaced by an anchor's speed and finally by pause.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps an input value onto an animation speed through a curve, with a floor of 0.5.
/// </summary>
[Serializable]
public class AnimationSpeed
{
	public float minValue;
	public float maxValue;
	public float rate;
	public AnimationCurve curve;

	/// <summary>
	/// Normalises value into 0..1 over minValue..maxValue, evaluates the curve there and scales by
	/// rate; e.g. min 0, max 10, value 5 gives curve(0.5) * rate. When minValue equals maxValue the
	/// raw value is used without the curve or rate, and any result below 0.5 is raised to 0.5.
	/// </summary>
	public float ComputeSpeed(float value)
	{
		float dif = maxValue - minValue;
		float speed = dif == 0 ? value : curve.Evaluate(Mathf.Clamp01((value - minValue) / dif)) * rate;

		return Mathf.Max(speed, 0.5f);
	}
}

public class HumanoidAnimator : MonoBehaviour
{
	private const string IDDLE = "Stop";
	private const string IDDLE_LONG = "StopLong";
	private const string MOVE = "Move";
	private const string PICK = "ActionPick";

	/// <summary>
	/// Index i matches the int value of HumanoidAnimatorType, and each name is also an Animator
	/// float used as that type's blend weight, so the order must follow the enum.
	/// </summary>
	private static string[] ANIMATION_TYPES = new string[] { "DefaultAnimation", "PreyAnimation", "TorchAnimation", "PatrolAnimation", "LanceAnimation", "BigBoxAnimation", "LittleBoxAnimation", "SwordAnimation", "SitAnimation", "StealthAnimation", "BottleAnimation", "BraseroAnimation", "LanternAnimation" };
	/// <summary>
	/// Looked up by (int)HumanoidActionType in StartAction, so entries must stay in the enum's
	/// order; each entry is fired as a trigger name.
	/// </summary>
	private static string[] ACTION_TYPES = new string[] { "ActionOn", "ActionOff", "ActionUnlock", "ActionPull", "ActionLaunch", "ActionOpen", "ActionClose", "ActionPush", "ActionLookAround", "ActionSurprised", "ActionTryUnlock", "ActionSearch", "ActionJournal", "ActionCaught", "ActionGrabPull", "ActionGrabPush", "ActionGrabEchelle", "ActionNope", "ActionLookDown", "ActionGiveDown", "ActionTakeDown", "ActionSearchDown", "ActionFoundDown", "ActionTakeTable", "ActionGuardOpen", "ActionGuardClose", "ActionTurn", "ActionPickDown", "ActionUseLens", "ActionNewTatoo", "ActionPickLance", "ActionPushLance", "ActionPickUp", "ActionRun", "ActionTerminal", "ActionDownHitLeft", "ActionDownHitRight", "ActionPickBigBox", "ActionPoseBigBox", "ActionPoseUpBigBox", "ActionPickLittleBox", "ActionPoseLittleBox", "ActionPoseUpLittleBox", "ActionPoseUp2BigBox", "ActionPickBottle", "ActionPoseBottle", "ActionPoseUpBottle", "ActionPickEpee", "ActionPoseEpee", "ActionPickBrasero", "ActionPoseBrasero", "ActionRunShort", "ActionRunFailed", "ActionPickFilterItem", "ActionPickBottleItem", "ActionPoseFilterItem", "ActionLookTelescope", "ActionPoseBottleItem", "ActionTakeTool", "ActionTakeFruit", "ActionJump", "ActionSearchWayDow", "ActionSearchWater", "ActionGiveItem", "ActionTakeItem", "ActionPickTorch", "ActionLookFloor", "ActionPickLantern", "ActionLookLantern", "ActionPickAlliage", "ActionFairyDoorOK", "ActionFairyDoorKO", "ActionBadEndingJournal", "ActionBadEndingAbandon", "ActionEndMachine", "ActionStun", "ActionStun2", "ActionElectrocute", "ActionFear", "ActionWakeUp", "ActionFalseEndingAbandon", "ActionFearIdle", "ActionPodWakeUp", "ActionWagonDown", "ActionPickLingot", "ActionSwitchBroken", "ActionFearMonster", "ActionTelepherique", "ActionPetTheCat", "ActionDropAlliage", "ActionFindBriquet" };
	/// <summary>
	/// Looked up by (int)HumanoidTalkType in StartTalk, so entries must stay in the enum's order.
	/// </summary>
	private static string[] TALK_TYPES = new string[] { "TalkRandom", "TalkNegative", "TalkHey", "TalkThanks", "TalkShow", "TalkCome", "TalkMe", "TalkGive", "TalkStop", "TalkRead", "TalkTake", "TalkHey2", "TalkGive2", "TalkCome2", "TalkNegative2", "TalkShow2", "TalkLaugh", "TalkSing", "TalkAngry" };

	[Header("IDDLE")]
	public int nbIddleAnimation;
	public bool autoChangeIddle;
	/// <summary>
	/// Bounds in seconds of the random delay between automatic idle changes.
	/// </summary>
	public float iddleChangeTimeMin;
	public float iddleChangeTimeMax;
	
	//GESTION IK
	public Transform lookPivot;
	public Transform leftHandPivot;
	public Transform rightHandPivot;
	public Transform thoraxPivot;
	public Transform headPivot;
	public Transform leftArmPivot;
	public Transform rightArmPivot;

	/// <summary>
	/// Indexed directly by PlaySubAnimator and StopSubAnimator.
	/// </summary>
	public Animator[] subAnimators;

	[Header("MOVE")]
	public AnimationCurve walkRunCurve;
	public bool canMoveBack;

	[Header("BLEND")]
	public float iddleBlendSpeed;
	public float runWalkBlendSpeed;
	public float upDownBlendSpeed;
	public float leftRightBlendSpeed;

	[Header("TALK")]
	public int nbTalkAnimation;

	[Header("COVER")]
	public AnimationCurve coverDownMoveCurve;
	public AnimationSpeed coverRunAnimationSpeed;
	public Vector3 coverPositionOffset;
	/// <summary>
	/// Local offset used while carrying a big box outside an action; see GetPositionOffset.
	/// </summary>
	public Vector3 bixBoxPositionOffset;

	[Header("SOUND")]
	public FootStepSound footStepSound;
	public string[] soundEvents;

	private Animator humanoidAnimator;

	private string previousAnimation;
	private float newIddleTimeLeft;
	private int currentIddleAnimation;
	/// <summary>
	/// Current blend weight for each ANIMATION_TYPES entry, or -1 when the controller has no float
	/// of that name, so those entries are never written.
	/// </summary>
	private float[] refAnimationTypes;
	/// <summary>
	/// action and talkAction mark a running action or talk until StopAction; actionAnimation and
	/// talkAnimation stay set until StopActionsAnimation. Loop skips locomotion while any of the
	/// four is true.
	/// </summary>
	private bool action;
	private bool actionAnimation;
	private bool talkAction;
	private bool talkAnimation;
	private bool canCover;
	/// <summary>
	/// Every trigger name of the controller, reset before each new trigger so a stale one cannot
	/// fire later.
	/// </summary>
	private List<string> triggers;
	private int footStepId;
	private bool playFootStep;
	private string currentTalkAnimation;
	private SpeechUI talkSpeech;
	private bool onPause;

	/// <summary>
	/// Last value written to each blended float; BlendParam steps these toward their targets.
	/// </summary>
	private float walkRunOld;
	private float upDownOld;
	private float randomIddleOld;
	private float lookPlayerOld;
	private float leftRightOld;
	private float coverOld;
	private float angleOld;
	private float moveBackOld;

	/// <summary>
	/// Must run before Restart or Loop, since it fetches the child Animator both use and sorts its
	/// parameters into trigger names and float names. Animation types missing from the controller
	/// get the -1 marker.
	/// </summary>
	public void Init(bool newCanCover, int newFootStepId)
	{
		humanoidAnimator = GetComponentInChildren<Animator>();
		footStepId = newFootStepId;

		HashSet<string> animatorFloatParameters = new HashSet<string>();

		triggers = new List<string>();
		foreach(AnimatorControllerParameter param in humanoidAnimator.parameters)
		{
			if(param.type == AnimatorControllerParameterType.Trigger)
			{
				triggers.Add(param.name);
			}
			else if(param.type == AnimatorControllerParameterType.Float)
			{
				animatorFloatParameters.Add(param.name);
			}
		}

		walkRunOld = 0f;
		upDownOld = 0f;
		randomIddleOld = 0f;
		lookPlayerOld = 0f;
		leftRightOld = 0f;
		coverOld = 0f;
		angleOld = 0f;
		moveBackOld = 0f;

		humanoidAnimator.SetFloat("WalkRun", 0f);
		humanoidAnimator.SetFloat("UpDown", 0f);
		humanoidAnimator.SetFloat("RandomIddle", 0f);

		this.canCover = newCanCover;

		humanoidAnimator.SetFloat("LeftRight", 0f);
		if (canCover)
		{
			humanoidAnimator.SetFloat("Cover", 0f);
			humanoidAnimator.SetFloat("Angle", 0f);
		}
		if (canMoveBack)
		{
			humanoidAnimator.SetFloat("MoveBack", 0f);
		}

		refAnimationTypes = new float[ANIMATION_TYPES.Length];
		for (int i = 0; i < ANIMATION_TYPES.Length; i++)
		{
			if (animatorFloatParameters.Contains(ANIMATION_TYPES[i]))
			{
				refAnimationTypes[i] = 0f;
				humanoidAnimator.SetFloat(ANIMATION_TYPES[i], 0f);
			}
			else
			{
				refAnimationTypes[i] = -1f;
			}
		}

		currentIddleAnimation = 0;
		this.action = false;
		this.actionAnimation = false;
		this.talkAction = false;
		this.talkAnimation = false;
		talkSpeech = null;
		playFootStep = false;

		// Adds the sound engine's game object component with environment awareness off when it is
		// absent, before the footstep sound is initialised on this object.
		if (GetComponent<AkGameObj>() == null)
		{
			gameObject.AddComponent<AkGameObj>().isEnvironmentAware = false;
		}

		footStepSound.Init(gameObject);

		onPause = false;
	}

	/// <summary>
	/// Snaps instead of blending: each float is written straight to its value for the humanoid's
	/// current pose, and the idle timer is re-armed.
	/// </summary>
	public void Restart(HumanoidMove humanoid)
	{
		previousAnimation = IDDLE;
		if (autoChangeIddle)
		{
			newIddleTimeLeft = UnityEngine.Random.Range(iddleChangeTimeMin, iddleChangeTimeMax);
		}
		else
		{
			newIddleTimeLeft = 0f;
		}

		this.action = false;
		this.actionAnimation = false;
		this.talkAction = false;
		this.talkAnimation = false;
		currentTalkAnimation = "";
		talkSpeech = null;

		walkRunOld = 0f;
		upDownOld = 0f;
		// RandomIddle keeps the current idle index, while Cover and Angle below start at 1 or 0
		// from IsDown and IsOnAngle, so a humanoid restarting in cover shows no blend-in.
		randomIddleOld = currentIddleAnimation;
		leftRightOld = 0f;

		humanoidAnimator.SetFloat("WalkRun", 0f);
		humanoidAnimator.SetFloat("UpDown", 0f);
		humanoidAnimator.SetFloat("RandomIddle", currentIddleAnimation);
		humanoidAnimator.SetFloat("LeftRight", 0f);
		// LookPlayer is only driven in manual idle mode, matching Loop.
		if (!autoChangeIddle)
		{
			lookPlayerOld = 0f;
			humanoidAnimator.SetFloat("LookPlayer", 0f);
		}
		if (canCover)
		{
			coverOld = humanoid.IsDown() ? 1 : 0;
			angleOld = humanoid.IsOnAngle() ? 1 : 0;
			humanoidAnimator.SetFloat("Cover", coverOld);
			humanoidAnimator.SetFloat("Angle", angleOld);
		}
		if (canMoveBack)
		{
			moveBackOld = 0f;
			humanoidAnimator.SetFloat("MoveBack", 0f);
		}

		RestartAnimatorType(humanoid);

		// The offset is set directly here; Loop only eases toward it while the humanoid moves.
		transform.localPosition = GetPositionOffset(humanoid);
	}

	/// <summary>
	/// Sets the weight of the humanoid's current type to 1 and every other present type to 0 at
	/// once, skipping types marked -1.
	/// </summary>
	public void RestartAnimatorType(HumanoidMove humanoid)
	{
		HumanoidAnimatorType animatorType = humanoid.GetAnimatorType();
		for (int i = 0; i < ANIMATION_TYPES.Length; i++)
		{
			if (refAnimationTypes[i] != -1f)
			{
				float weight = i == (int)animatorType ? 1 : 0;
				refAnimationTypes[i] = weight;
				humanoidAnimator.SetFloat(ANIMATION_TYPES[i], weight);
			}
		}
	}

	/// <summary>
	/// The cover offset wins when crouched down, unless the current spot's exact runtime type is
	/// LinkSpot (a subclass still gets it). Otherwise the big-box offset applies when carrying a
	/// big box outside an action, and zero in all other cases.
	/// </summary>
	private Vector3 GetPositionOffset(HumanoidMove humanoid)
	{
		if (humanoid.IsDown() && !humanoid.GetCurrentSpot().GetType().Equals(typeof(LinkSpot)))
		{
			return coverPositionOffset;
		}
		else if (!humanoid.IsOnAction() && humanoid.GetAnimatorType() == HumanoidAnimatorType.BIG_BOX)
		{
			return bixBoxPositionOffset;
		}

		return Vector3.zero;
	}

	/// <summary>
	/// Call once per frame after Init and Restart. Movement facts are derived first, then
	/// locomotion, idle and type floats are blended, then the trigger and playback speed are
	/// chosen.
	/// </summary>
	public void Loop(HumanoidMove humanoid)
	{
		GameController gameController = GameController.GetInstance();

		float upDownWay = humanoid.GetCurrentUpDownWay();
		float currentSpeed = humanoid.GetCurrentSpeed();
		// Counts as moving when following a path with speed or still more than 0.1 from the
		// destination, or when a position update runs above speed 0.1.
		bool isMoving = (humanoid.IsMoving() && (currentSpeed > 0f || humanoid.GetDestinationDistance() > 0.1f)) || ((humanoid.NeedUpdatePosition() && currentSpeed > 0.1f));
		bool isLookingSomething = humanoid.IsLookingSomething() || humanoid.NeedUpdateRotation();
		bool isDown = humanoid.IsDown();
		bool isAngle = humanoid.IsOnAngle();
		HumanoidAnimatorType animatorType = humanoid.GetAnimatorType();
		bool walkBack = canMoveBack && humanoid.IsWalkBack();

		float walkRunValue;
		// WalkRun spans -1..1, with -1 standing, 0 walk speed and 1 run speed. E.g. walk 2, run 6:
		// speed 4 gives (4-2)/(6-2) = 0.5, and speed 1 gives 1/2 - 1 = -0.5. The else branch also
		// covers runSpeed not above walkSpeed, which caps the value at 0.
		if (currentSpeed >= humanoid.walkSpeed && humanoid.walkSpeed < humanoid.runSpeed)
		{
			walkRunValue = Mathf.Clamp((currentSpeed - humanoid.walkSpeed) / (humanoid.runSpeed - humanoid.walkSpeed), 0f, 1f);
		}
		else
		{
			walkRunValue = Mathf.Clamp(currentSpeed / humanoid.walkSpeed, 0f, 1f) - 1f;
		}

		BlendParam("WalkRun", walkRunValue, runWalkBlendSpeed, ref walkRunOld);
		BlendParam("UpDown", upDownWay, upDownBlendSpeed, ref upDownOld);

		// Manual idle mode sets RandomIddle directly and blends LookPlayer. Auto mode blends
		// RandomIddle instead, toward -1 while looking at something outside an action.
		if (!autoChangeIddle)
		{
			if (currentIddleAnimation != randomIddleOld)
			{
				randomIddleOld = currentIddleAnimation;
				humanoidAnimator.SetFloat("RandomIddle", currentIddleAnimation);
			}

			BlendParam("LookPlayer", isLookingSomething ? 1 : 0, leftRightBlendSpeed, ref lookPlayerOld);
		}
		else if(isLookingSomething && !humanoid.IsOnAction())
		{
			BlendParam("RandomIddle", -1f, iddleBlendSpeed, ref randomIddleOld);
		}
		else
		{
			BlendParam("RandomIddle", currentIddleAnimation, iddleBlendSpeed, ref randomIddleOld);
		}

		// LeftRight follows the input cover direction in cover, the move angle while moving, and
		// the look rate otherwise.
		if (isDown || isAngle)
		{
			BlendParam("LeftRight", gameController.GetInputsController().GetCoverDirection(humanoid), leftRightBlendSpeed, ref leftRightOld);
		}
		else if(isMoving)
		{
			BlendParam("LeftRight", humanoid.GetMoveAngle(), leftRightBlendSpeed, ref leftRightOld);
		}
		else
		{
			BlendParam("LeftRight", humanoid.GetLookRate(), leftRightBlendSpeed, ref leftRightOld);
		}

		// Right after an action or talk ends, type weights jump to their targets instead of
		// blending.
		bool breakAnimation = !action && !talkAction && (previousAnimation.Contains("Action") || previousAnimation.Contains("Talk"));
		for (int i = 0; i < ANIMATION_TYPES.Length; i++)
		{
			if (refAnimationTypes[i] != -1f)
			{
				if (breakAnimation)
				{
					float weight = i == (int)animatorType ? 1 : 0;
					if (weight != refAnimationTypes[i])
					{
						refAnimationTypes[i] = weight;
						humanoidAnimator.SetFloat(ANIMATION_TYPES[i], weight);
					}
				}
				else
				{
					BlendParam(ANIMATION_TYPES[i], i == (int)animatorType ? 1 : 0, iddleBlendSpeed, ref refAnimationTypes[i]);
				}
			}
		}

		if (canCover)
		{
			BlendParam("Cover", isDown ? 1 : 0, upDownBlendSpeed, ref coverOld);
			BlendParam("Angle", isAngle ? 1 : 0, iddleBlendSpeed, ref angleOld);
		}

		if (canMoveBack)
		{
			BlendParam("MoveBack", walkBack ? 1 : 0, upDownBlendSpeed, ref moveBackOld);
		}

		// Footsteps are allowed only with a valid id and a max speed above 0.02; FootStep and
		// FootStepZoom read this flag.
		playFootStep = footStepId >= 0 && humanoid.GetMaxSpeed() > 0.02f;

		// While an action or talk runs, no locomotion trigger is fired and playback stays at
		// normal speed.
		if (action || talkAction || talkAnimation || actionAnimation)
		{
			humanoidAnimator.speed = 1f;
		}
		else
		{
			string currentAnimation;
			bool isAction;
			if (humanoid.IsPicking())
			{
				humanoidAnimator.SetFloat("PickType", humanoid.GetPickType());
				currentAnimation = PICK;
				isAction = true;
			}
			else if (isMoving || walkBack)
			{
				currentAnimation = MOVE;
				isAction = false;
			}
			else
			{
				currentAnimation = IDDLE;
				isAction = false;
			}

			ChangeAnimation(currentAnimation, isAction, false);

			if (footStepId >= 0)
			{
				footStepSound.UpdateSwitches(humanoid);
			}

			switch(currentAnimation)
			{
				case IDDLE:
					{
						// The timer only counts down while not looking at something. At zero it
						// re-arms and picks an idle index from 0 to nbIddleAnimation - 1.
						if (!isLookingSomething && autoChangeIddle && newIddleTimeLeft > 0f)
						{
							newIddleTimeLeft -= Time.deltaTime;
							if (newIddleTimeLeft <= 0f)
							{
								newIddleTimeLeft = UnityEngine.Random.Range(iddleChangeTimeMin, iddleChangeTimeMax);
								currentIddleAnimation = UnityEngine.Random.Range(0, nbIddleAnimation);
							}
						}

						humanoidAnimator.speed = 1f;

						break;
					}

				case MOVE:
					{
						// During a transition the speed is floored at 1. The cover curve applies
						// only to crouched DEFAULT or STEALTH types.
						if (IsInTransition())
						{
							if (isDown && (animatorType == HumanoidAnimatorType.DEFAULT || animatorType == HumanoidAnimatorType.STEALTH))
							{
								humanoidAnimator.speed = Mathf.Max(coverDownMoveCurve.Evaluate(walkRunValue), 1f);
							}
							else
							{
								humanoidAnimator.speed = Mathf.Max(walkRunCurve.Evaluate(walkRunValue), 1f);
							}
						}
						else
						{
							if (isDown && (animatorType == HumanoidAnimatorType.DEFAULT || animatorType == HumanoidAnimatorType.STEALTH))
							{
								humanoidAnimator.speed = coverDownMoveCurve.Evaluate(walkRunValue);
							}
							else
							{
								humanoidAnimator.speed = walkRunCurve.Evaluate(walkRunValue);
							}
						}

						break;
					}

				default:
					{
						humanoidAnimator.speed = 1f;
						break;
					}
			}
		}

		// An anchor's speed replaces whatever was chosen above.
		if (humanoid.HasAnchor())
		{
			humanoidAnimator.speed = humanoid.GetAnchor().GetSpeed();
		}

		// The offset is only eased while moving, so an offset change made while standing waits for
		// the next move or Restart.
		if (humanoid.IsMoving())
		{
			LerpOffset(GetPositionOffset(humanoid));
		}

		// Applied last, so pause overrides both anchor and locomotion speeds.
		if (onPause)
		{
			humanoidAnimator.speed = 0f;
		}
	}

	public void SetPause(bool newPause)
	{
		onPause = newPause;
	}

	/// <summary>
	/// Each frame moves a fraction deltaTime * 10 of the remaining distance (about 0.16 at 60 fps),
	/// then snaps once within 0.01 so the approach ends.
	/// </summary>
	private void LerpOffset(Vector3 offset)
	{
		if(Vector3.Distance(transform.localPosition, offset) < 0.01f)
		{
			transform.localPosition = offset;
		}
		else
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, offset, Time.deltaTime * 10f);
		}
	}

	/// <summary>
	/// Steps oldValue toward newValue by speed * deltaTime without overshooting, and writes the
	/// parameter only when it changes. E.g. speed 4 at deltaTime 0.02 moves 0.08 per frame, so
	/// going from 0 to 1 takes 13 frames.
	/// </summary>
	private void BlendParam(string paramName, float newValue, float speed, ref float oldValue)
	{
		if(newValue > oldValue)
		{
			oldValue = Mathf.Min(oldValue + speed * Time.deltaTime, newValue);
			humanoidAnimator.SetFloat(paramName, oldValue);
		}
		else if(newValue < oldValue)
		{
			oldValue = Mathf.Max(oldValue - speed * Time.deltaTime, newValue);
			humanoidAnimator.SetFloat(paramName, oldValue);
		}
	}

	/// <summary>
	/// Ignored while an action is running. Without stayInPosition the animation flags are cleared
	/// at once, so Loop may resume locomotion as soon as StopAction clears action.
	/// </summary>
	public void StartAction(HumanoidActionType actionType, bool stayInPosition)
	{
		if (!action)
		{
			ChangeAnimation(ACTION_TYPES[(int)actionType], true, false);
			if (!stayInPosition)
			{
				StopActionsAnimation();
			}
		}
	}

	/// <summary>
	/// Ignored while a talk runs. A RANDOM talk picks a RandomTalk variant from 0 to
	/// nbTalkAnimation - 1 only when no talk animation is playing. The speech is kept for
	/// StartSpeech.
	/// </summary>
	public void StartTalk(HumanoidTalkType talkType, bool stayInPosition, SpeechUI newTalkSpeech)
	{
		if (!talkAction)
		{
			if (talkType == HumanoidTalkType.RANDOM && !talkAnimation)
			{
				humanoidAnimator.SetFloat("RandomTalk", UnityEngine.Random.Range(0, nbTalkAnimation));
			}
			ChangeAnimation(TALK_TYPES[(int)talkType], false, true);
			if (!stayInPosition)
			{
				StopActionsAnimation();
			}
			this.talkSpeech = newTalkSpeech;
		}
	}

	public void StartIddle(int iddleId, bool forceIddle)
	{
		StartIddle(iddleId, forceIddle, true);
	}

	/// <summary>
	/// With clamp, the index is limited to 0..nbIddleAnimation inclusive. forceIddle writes
	/// RandomIddle at once; otherwise Loop applies it, directly in manual mode or by blending in
	/// auto mode.
	/// </summary>
	public void StartIddle(int iddleId, bool forceIddle, bool clamp)
	{
		if (clamp)
		{
			currentIddleAnimation = Mathf.Clamp(iddleId, 0, nbIddleAnimation);
		}
		else
		{
			currentIddleAnimation = iddleId;
		}

		if (forceIddle)
		{
			humanoidAnimator.SetFloat("RandomIddle", currentIddleAnimation);
		}
	}

	/// <summary>
	/// Ends the logical action or talk; the animation flags stay set until StopActionsAnimation.
	/// </summary>
	public void StopAction()
	{
		action = false;
		talkAction = false;
	}

	public void StopActionsAnimation()
	{
		talkAnimation = false;
		actionAnimation = false;
	}

	public bool IsOnAction()
	{
		return action;
	}

	public bool IsOnTalk()
	{
		return talkAction;
	}

	/// <summary>
	/// Fires only for a new animation name, or to restart a talk or action that is not playing.
	/// While layer 0 is in transition, it fires only for actions, talks or Move. All triggers are
	/// reset first, and going from an action or talk back to Stop uses the StopLong trigger. The
	/// four action and talk flags are then overwritten from isAction and isTalk.
	/// </summary>
	private void ChangeAnimation(string newAnimation, bool isAction, bool isTalk)
	{
		if (!newAnimation.Equals(previousAnimation) || (isTalk && !talkAction) || (isAction && !actionAnimation))
		{
			if ((!IsInTransition() || isAction || isTalk || newAnimation.Equals(MOVE)))
			{
				foreach (string triggerParam in triggers)
				{
					humanoidAnimator.ResetTrigger(triggerParam);
				}

				if (newAnimation.Equals(IDDLE) && (previousAnimation.Contains("Action") || previousAnimation.Contains("Talk")))
				{
					humanoidAnimator.SetTrigger(IDDLE_LONG);
				}
				else
				{
					humanoidAnimator.SetTrigger(newAnimation);
				}

				previousAnimation = newAnimation;
				action = isAction;
				actionAnimation = isAction;
				talkAction = isTalk;
				talkAnimation = isTalk;
				if (isTalk)
				{
					currentTalkAnimation = newAnimation;
				}
			}
		}
	}

	public bool IsInTransition()
	{
		return humanoidAnimator.IsInTransition(0);
	}

	/// <summary>
	/// Plays the footstep through FootStepSound; the zoom variant below passes true to the same
	/// call.
	/// </summary>
	public void FootStep()
	{
		if (playFootStep && footStepId >= 0)
		{
			footStepSound.PlaySound(footStepId, false);
		}
	}

	public void FootStepZoom()
	{
		if (playFootStep && footStepId >= 0)
		{
			footStepSound.PlaySound(footStepId, true);
		}
	}

	public void SetFootStepId(int newFootStepId)
	{
		footStepId = newFootStepId;
	}

	/// <summary>
	/// Plays soundEvents[soundId] only with a valid footstep id and an index inside the array;
	/// other ids are ignored.
	/// </summary>
	public void PlaySound(int soundId)
	{
		if (footStepId >= 0 && soundId >= 0 && soundId < soundEvents.Length)
		{
			PlaySound(soundEvents[soundId]);
		}
	}

	/// <summary>
	/// Null or whitespace-only events are ignored; other events are trimmed and posted on this
	/// object.
	/// </summary>
	public void PlaySound(string soundEvent)
	{
		if (soundEvent != null)
		{
			string ev = soundEvent.Trim();
			if (!ev.Equals(""))
			{
				SoundUtils.PostEvent(ev, gameObject);
			}
		}
	}

	public string GetTalkAnimation()
	{
		return currentTalkAnimation;
	}

	/// <summary>
	/// Asks the inventory UI to refresh for the current place.
	/// </summary>
	public void RefreshItems()
	{
		GameController gameController = GameController.GetInstance();
		gameController.GetUIController().inventoryUI.RefreshItems(true, true, gameController.GetPlaceController().GetCurrentPlace());
	}

	/// <summary>
	/// Fires the stored speech event once, then forgets it, so later calls do nothing until the
	/// next StartTalk.
	/// </summary>
	public void StartSpeech()
	{
		if (talkSpeech != null)
		{
			talkSpeech.OnSpeechEvent();
			talkSpeech = null;
		}
	}

	/// <summary>
	/// Sub-animators start with a Play trigger and return with the Stop trigger.
	/// </summary>
	public void PlaySubAnimator(int animatorId)
	{
		subAnimators[animatorId].SetTrigger("Play");
	}

	public void StopSubAnimator(int animatorId)
	{
		subAnimators[animatorId].SetTrigger(IDDLE);
	}
}
