/*
 * Drives a block that slides along one axis, x or z when vertical, between nbState fixed positions
 * spaced scale units apart. State 0 sits at initialPosition and each higher state is one step
 * further along the negative axis. CanBeUsed turns the input direction into a target nextState,
 * using a raycast on the Puzzle layer to stop before obstacles. OnStartInteraction commits that
 * target and starts the move, and OnLoopInteraction eases the block along moveCurve each frame.
 * The easing slope gives a speed value, exposed by GetSpeed and sent to a Wwise RTPC. While
 * hovered, an outline mesh is moved to the target position and drawn into the bloom command
 * buffer.
 */
using AK.Wwise;
using Rewired;
using UnityEngine;
using UnityEngine.Rendering;
public class DragInteractive : AbstractTargetInteractive, AbstractPostEffectMaskMesh, HumanoidAnchor
{
    public BoxCollider dragableCollider;
    /// <summary>
    /// World units per state step. It also divides the raycast distance in CanBeUsed using integer
    /// division.
    /// </summary>
    public int scale;
    public int nbState;
    public int initialState;
    /// <summary>
    /// Size of the block along its move axis; rays in CanBeUsed start half of this plus 0.1 beyond
    /// the center.
    /// </summary>
    public float width;
    public bool vertical;
    public bool verticalForPad;
    public AnimationCurve moveCurve;
    public float moveSpeed;
    public float speedAnimationScale;
    public Renderer oultineMesh;
    public string moveRTPC;
    public float moveRTPCSpeedScale;
    /// <summary>
    /// World position of state 0; every state position is derived from it by GetNextPosition.
    /// </summary>
    private Vector3 initialPosition;
    private int currentState;
    private int puzzleLayer;
    private int nextState;
    /// <summary>
    /// Remaining distance of the current move in world units, not seconds; a positive value means
    /// the block is moving.
    /// </summary>
    private float moveTimeLeft;
    /// <summary>
    /// One over the full move distance, which scales the remaining distance into 1 at the start and
    /// 0 at the end for the curve.
    /// </summary>
    private float moveRate;
    private Vector3 originPos;
    private float speed;

    protected override void OnInit()
    {
        oultineMesh.enabled = false;
        if (vertical)
        {
            // Works back from where the block is placed, which is taken to be initialState. For
            // example, initialState 2 and scale 1 with the block at x=5 gives initialPosition x=7,
            // so state 2 maps back to 5 and state 0 to 7.
            initialPosition = dragableCollider.transform.position + new Vector3(0, 0, initialState) * scale;
        }
        else
        {
            initialPosition = dragableCollider.transform.position + new Vector3(initialState, 0, 0) * scale;
        }
        currentState = initialState;
        puzzleLayer = LayerMask.GetMask("Puzzle");
        nextState = currentState;
        moveTimeLeft = 0;
    }

    protected override void OnResume()
    {
        // Snaps to the saved state with no animation and zero speed, so the RTPC starts from rest.
        dragableCollider.transform.position = GetNextPosition(currentState);
        moveTimeLeft = 0;
        speed = 0;
        // Plays sound index 1, the same one played when a move finishes.
        PlaySound(1);
        SetMoveRTPC();
    }

    public override void IsOverMouse()
    {
        if (pickInteractive!=null)
        {
            PostEffectMaskRenderer.AddBloom(this);
            // Previews where the next drag would end by placing the outline at nextState.
            oultineMesh.transform.position = GetNextPosition(nextState);
        }
    }

    private Vector3 GetNextPosition(int targetState)
    {
        if (vertical)
        {
            return initialPosition - new Vector3(0, 0, targetState) * scale;
        }
        else
        {
            return initialPosition - new Vector3(targetState, 0, 0) * scale;
        }
    }

    protected override void OnStartInteraction(HumanoidMove humanoid)
    {
        currentState = nextState;
        if (vertical)
        {
            // The move length is the axis distance from the current position to the target;
            // moveSpeed later consumes it per second.
            moveTimeLeft = Mathf.Abs(GetNextPosition(currentState).z - dragableCollider.transform.position.z);
        }
        else
        {
            moveTimeLeft = Mathf.Abs(GetNextPosition(currentState).x - dragableCollider.transform.position.x);
        }
        if(moveTimeLeft > 0)
        {
            // For example, a distance of 2 gives a rate of 0.5. A zero distance would divide by
            // zero, so the rate falls back to 1.
            moveRate = 1 / moveTimeLeft;
        }
        else
        {
            moveRate = 1;
        }
        originPos = dragableCollider.transform.position;
        speed = 0;
        // If the target lies more than 90 degrees from where the humanoid faces, the humanoid
        // pulls; otherwise it pushes.
        if(Utils.Angle2D(humanoid.transform.forward, GetNextPosition(currentState)-originPos)>90)
        {
            humanoid.StartAction(HumanoidActionType.GRAB_PULL, this, false);
        }
        else
        {
            humanoid.StartAction(HumanoidActionType.GRAB_PUSH, this, false);
        }
        PlaySound(0);
        SetMoveRTPC();
    }

    protected override void OnLoopInteraction(HumanoidMove humanoid)
    {
        Vector3 targetPos = GetNextPosition(currentState);
        float speedStep = Time.deltaTime * moveSpeed;
        // When the last step would overshoot, the block snaps exactly to the target and the move
        // ends.
        if (moveTimeLeft < speedStep)
        {
            moveTimeLeft = 0;
            dragableCollider.transform.position = targetPos;
            speed = 0;
            PlaySound(1);
        }
        else
        {
            moveTimeLeft -= speedStep;
            // Normalized remaining distance runs from 1 to 0. Lerp returns originPos at a curve
            // value of 1 and targetPos at 0, so the curve shapes the whole slide.
            float time = moveCurve.Evaluate(moveTimeLeft * moveRate);
            dragableCollider.transform.position = Vector3.Lerp(targetPos, originPos, time);
            // Finite-difference slope of the curve over a 0.001 step, taken as an absolute value.
            // A linear curve gives 1 before scaling, so speed is per normalized distance, not per
            // second.
            speed = Mathf.Abs(time - moveCurve.Evaluate(moveTimeLeft * moveRate + 0.001f)) / 0.001f;
            speed *= speedAnimationScale;
        }

        SetMoveRTPC();
    }

    private void SetMoveRTPC()
    {
        // The RTPC value is clamped to 0..100 whatever the speed and scale.
        SoundUtils.SetRTPCValue(moveRTPC, Mathf.Clamp(speed * moveRTPCSpeedScale, 0, 100), gameObject);
    }

    protected override void OnStopInteraction(HumanoidMove humanoid)
    {
        speed = 0;
        humanoid.ForceStopAction();
    }

    public override void LookAtInteractive(HumanoidMove humanoid)
    {
    }

    public override Vector3 GetLookDirection(HumanoidMove humanoid)
    {
        return humanoid.transform.forward;
    }
    
    public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
    {
        Material outlineMat = GameController.GetInstance().GetUIController().outlineBloomMat;
        // Draws each material slot of the outline renderer with the shared outline bloom material.
        for (int i = 0; i < oultineMesh.materials.Length; i++)
        {
            commandBuffer.DrawRenderer(oultineMesh, outlineMat, i);
        }
    }

    public bool OnlyOneFrame()
    {
        return true;
    }

    public override void ForceState(int newState, bool allowTransition)
    {
        // Jumps straight to the state without animation; nextState is left unchanged.
        currentState = newState;
        dragableCollider.transform.position = GetNextPosition(currentState);
    }

    public override int GetDefaultState()
    {
        return initialState;
    }

    public override int GetNbState()
    {
        return nbState;
    }

    public override int GetState()
    {
        return currentState;
    }

    public override bool ToSave()
    {
        return true;
    }

    public override bool CanBeUsed(HumanoidMove humanoid)
    {
        // The target is recomputed only while not waiting for an interaction, so a target chosen
        // earlier is not replaced mid-use.
        if (!waitInteraction)
        {
            Vector3 dir = GameController.GetInstance().GetInputsController().MoveDirection(dragableCollider.transform.position);
            Vector3 pos = dragableCollider.transform.position;
            int nextDir;
            if (vertical)
            {
                if (dir.z > 0)
                {
                    // The ray starts just past the block's face on the side it will move toward,
                    // so it begins outside the block itself.
                    pos += new Vector3(0, 0, width * 0.5f + 0.1f);
                }
                else
                {
                    pos -= new Vector3(0, 0, width * 0.5f + 0.1f);
                }
                RaycastHit hit;
                if (Physics.Raycast(pos, new Vector3(0, 0, dir.z), out hit, float.MaxValue, puzzleLayer))
                {
                    // Adds 0.1 and truncates the distance to the nearest Puzzle hit, then caps it
                    // to the input amount. For example, dir.z 3.4 and a hit 2.05 away give 2.
                    // Moving negative, -1.95 becomes -1, and max(-1, -3) keeps -1.
                    nextDir = (int)(hit.point.z - pos.z + 0.1f);
                    if (dir.z > 0)
                    {
                        nextDir = Mathf.Min(nextDir, (int)dir.z);
                    }
                    else
                    {
                        nextDir = Mathf.Max(nextDir, (int)dir.z);
                    }
                }
                else
                {
                    // With nothing in the way, the whole truncated input amount is used.
                    nextDir = (int)dir.z;
                }
            }
            else
            {
                if (dir.x > 0)
                {
                    pos += new Vector3(width * 0.5f + 0.1f, 0, 0);
                }
                else
                {
                    pos -= new Vector3(width * 0.5f + 0.1f, 0, 0);
                }
                RaycastHit hit;
                if (Physics.Raycast(pos, new Vector3(dir.x, 0, 0), out hit, float.MaxValue, puzzleLayer))
                {
                    nextDir = (int)(hit.point.x - pos.x + 0.1f);
                    if(dir.x > 0)
                    {
                        nextDir = Mathf.Min(nextDir, (int)dir.x);
                    }
                    else
                    {
                        nextDir = Mathf.Max(nextDir, (int)dir.x);
                    }
                }
                else
                {
                    nextDir = (int)dir.x;
                }
            }
            // Integer division by scale: 3 units with scale 2 gives 1 step.
            nextDir = nextDir / scale;
            // Subtracts because higher states lie along the negative axis, then clamps. For
            // example, state 1 with a step of 2 gives -1, which clamps to 0.
            nextState = Mathf.Clamp(currentState - nextDir, 0, nbState - 1);
        }
        // Usable while already waiting for an interaction or while a pick interactive is attached.
        return waitInteraction || pickInteractive!=null;
    }

    protected override bool IsOnAction(HumanoidMove humanoid)
    {
        return moveTimeLeft > 0;
    }

    /// <summary>
    /// The humanoid anchors to the moving block, not to this object's own transform.
    /// </summary>
    public Transform GetAnchorTransform()
    {
        return dragableCollider.transform;
    }

    public float GetSpeed()
    {
        return speed;
    }

    public override bool NeedInteraction()
    {
        return true;
    }

    public override InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.GRAB_MOVE;
    }

    public override void OnItem(ItemDefinition item)
    {
    }

    public override void OnDragOver()
    {
    }

    public override bool CanReceiveItem()
    {
        return false;
    }

    public override void Hide()
    {
    }

    public override bool CanBeUsedByPlayer()
    {
        return CanBeUsed(GameController.GetInstance().GetPlayerController().GetHumanoid());
    }

    public override AbstractPadInteractiveBrowser GetRefreshedBrowser(AbstractPadInteractiveBrowser previousBrowser)
    {
        return null;
    }

    public override PNJ GetFollowable()
    {
        return null;
    }

    public void ForceStop()
    {
    }

    protected override AbstractInteractive.InteractionPadInfo GetPadInfos()
    {
        return null;
    }

    public override OverableUI TryEnterUI(bool onSelect)
    {
        // Selecting through the UI path shows the same hover highlight and preview as the mouse
        // and opens no UI.
        IsOverMouse();
        return null;
    }

    public override bool DisplayCursor()
    {
        return false;
    }

    /// <summary>
    /// Exposes the previewed target that CanBeUsed computed, before it is committed.
    /// </summary>
    public int GetNextState()
    {
        return nextState;
    }

    public override ItemReceiver GetItemReceiver()
    {
        return null;
    }

    public bool ForceY()
    {
        return false;
    }

    public override bool InRadar()
    {
        return false;
    }

    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        return new AbstractPadInteractive[0];
    }

    public override AbstractPadUI GetUIBrowser()
    {
        return null;
    }

    public override bool IsRadarNew()
    {
        return false;
    }

    public override void FlagHasBeenUsed()
    {
    }

    public override bool HasBeenFlagUsed()
    {
        return false;
    }
}
