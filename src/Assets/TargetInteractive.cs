/*
 * A target that the humanoid either acts on up close or throws at. When the interaction stops with
 * the inherited interact flag set, the target plays its hit. It animates or plays a sound, alerts
 * PNJ components in a sphere around it, and tells each TargetAction's PNJ it was hit. It then
 * clears interact, so each hit is handled once. Use depends on the base class's waitInteraction,
 * pickInteractive or canBeClic, plus all useConditions. While hovered with a pick interactive, it
 * adds itself as a bloom post-effect mask, and DrawOnFX draws its outline mesh.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Rendering;

public class TargetInteractive : AbstractTargetInteractive, AbstractPostEffectMaskMesh
{
	/// <summary>
	/// DrawOnFX draws this renderer once per material slot, using the UI controller's outline bloom
	/// material.
	/// </summary>
	public Renderer oultineMesh;
	public HumanoidActionType clicAction;
	/// <summary>
	/// Optional. It stays disabled until the first hit; the first hit enables it, and later hits
	/// fire the "Hit" trigger.
	/// </summary>
	public Animator targetAnimator;
	/// <summary>
	/// Used as both the sphere radius and the cast distance when searching for PNJ to alert.
	/// </summary>
	public float instantDetectZone;
	public AbstractInteractiveState.OperatedOperation[] useConditions = null;
	/// <summary>
	/// Passed as the last argument to each action's PNJ.OnTargetHit.
	/// </summary>
	public float actionTimeMin = 0;
	public InteractionPadInfo padInfos;
	/// <summary>
	/// While any of these is invalid, IsRadarNew reports the target as new.
	/// </summary>
	public AbstractInteractiveState.OperatedOperation[] usedForRadar;

	private const string hitTrigger = "Hit";
	/// <summary>
	/// Mask of the "PNJ" and "PNJNonCliquable" layers. OnInit builds it, and the sphere cast in
	/// OnStopInteraction uses it.
	/// </summary>
	private int pnjLayer;

	protected override void OnInit()
	{
		if (targetAnimator != null)
		{
			targetAnimator.enabled = false;
		}
		pnjLayer = LayerMask.GetMask("PNJ", "PNJNonCliquable");
	}

	/// <summary>
	/// The animator is disabled again on resume, so the next hit restarts it by enabling it rather
	/// than by trigger.
	/// </summary>
	protected override void OnResume()
	{
		if (targetAnimator != null)
		{
			targetAnimator.enabled = false;
		}
	}

	public override void IsOverMouse()
	{
		if (pickInteractive != null)
		{
			PostEffectMaskRenderer.AddBloom(this);
		}
	}

	protected override void OnStartInteraction(HumanoidMove humanoid)
	{
		// The threshold is twice the 2D length of the spot's targetDelta. For example, a delta of
		// length 1.5 gives 3: at distance 2.9 clicAction runs, and at 3.0 LAUNCH runs.
		if (Utils.Distance2D(transform.position, humanoid.transform.position) < interactionSpot.targetDelta.magnitude * 2)
		{
			humanoid.StartAction(clicAction, null, true);
		} else
		{
			humanoid.StartAction(HumanoidActionType.LAUNCH, null, true);
		}
	}

    protected override void OnLoopInteraction(HumanoidMove humanoid)
    {
		
	}

	protected override void OnStopInteraction(HumanoidMove humanoid)
    {
		// Only acts while interact is set; it is cleared below, so a second stop without a new
		// interaction does nothing.
		if (interact)
		{
			if (targetAnimator != null)
			{
				// A running animator gets the trigger. A disabled one is only enabled on this hit,
				// with no trigger set.
				if (targetAnimator.isActiveAndEnabled)
				{
					targetAnimator.SetTrigger(hitTrigger);
				}
				else
				{
					targetAnimator.enabled = true;
				}
			}
			else
			{
				// With no animator, sound 0 plays instead.
				PlaySound(0);
			}
			// Sweeps a sphere of radius instantDetectZone upward over the same distance, limited
			// to the PNJ layers; each hit holding a PNJ is made to detect the player.
			RaycastHit[] hits = Physics.SphereCastAll(transform.position, instantDetectZone, Vector3.up, instantDetectZone, pnjLayer);
			foreach (RaycastHit hit in hits)
			{
				if (hit.collider != null)
				{
					PNJ pnj = hit.collider.GetComponent<PNJ>();
					if (pnj != null)
					{
						pnj.ForceDetectPlayer(this);
					}
				}
			}
			GameController.GetInstance().GetUIController().soundUI.LaunchSound(this);
			interact = false;
			// Every configured action's PNJ is told of the hit with its target state and
			// actionTimeMin.
			foreach (TargetAction action in actions)
			{
				action.pnj.OnTargetHit(action.state, false, actionTimeMin);
			}
		}
	}

	public override void LookAtInteractive(HumanoidMove humanoid)
	{
		humanoid.LookAt(transform.position);
	}

	public override Vector3 GetLookDirection(HumanoidMove humanoid)
	{
		return transform.position - humanoid.transform.position;
	}

	public override void ForceState(int newState, bool allowTransition)
	{
	}

    public override int GetDefaultState()
    {
        return 0;
    }

    public override int GetNbState()
	{
		return 0;
	}

	public override int GetState()
	{
		return 0;
	}

	public override bool ToSave()
	{
		return false;
	}

	public override bool CanBeUsed(HumanoidMove humanoid)
	{
		// At least one of the three availability flags must hold, and all use conditions must hold
		// as well.
		return (waitInteraction || pickInteractive != null || canBeClic) && CheckUseCondition();
	}

    protected override bool IsOnAction(HumanoidMove humanoid)
    {
		return humanoid.IsOnAction();
	}

    public override bool NeedInteraction()
	{
		return true;
	}

	public override InteractiveCursorType GetCursorType()
	{
		// The action cursor appears only when the target is directly clickable and has no pick
		// interactive; every other case shows the throw cursor.
		if (canBeClic && pickInteractive == null)
		{
			return InteractiveCursorType.ACTION;
		}
		return InteractiveCursorType.THROW;
	}

    public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
    {
		Material outlineBloomMat = GameController.GetInstance().GetUIController().outlineBloomMat;
		// One draw per material index, so every submesh of the outline renderer gets the bloom
		// material.
		for (int j = 0; j < oultineMesh.materials.Length; j++)
		{
			commandBuffer.DrawRenderer(oultineMesh, outlineBloomMat, j);
		}
	}

    public bool OnlyOneFrame()
    {
		return true;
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

    private bool CheckUseCondition()
    {
        if (useConditions != null)
        {
            foreach (AbstractInteractiveState.OperatedOperation operation in useConditions)
            {
                if (!operation.IsValid())
                {
                    return false;
                }
            }
        }
        return true;
    }

    protected override InteractionPadInfo GetPadInfos()
    {
        return padInfos;
    }

    public override OverableUI TryEnterUI(bool onSelect)
    {
        // Applies the same hover highlight when reached through UI selection, then reports no UI
        // to enter.
        IsOverMouse();
        return null;
    }

    public override bool DisplayCursor()
    {
        // Shown only when padInfos lists at least one distance; InRadar uses the same test.
        return padInfos.dists.Length != 0;
    }

    public override ItemReceiver GetItemReceiver()
    {
        return null;
    }

    public override bool InRadar()
    {
        return padInfos.dists.Length != 0;
    }

    public override AbstractPadInteractive[] GetRadarInteractives()
    {
        return new AbstractPadInteractive[0];
    }

    public override AbstractPadUI GetUIBrowser()
    {
        return null;
    }

    /// <summary>
    /// Returns true at the first invalid condition. Null, empty or all-valid lists give false.
    /// </summary>
    public override bool IsRadarNew()
    {
        if (usedForRadar != null)
        {
            foreach (AbstractInteractiveState.OperatedOperation operation in usedForRadar)
            {
                if (!operation.IsValid())
                {
                    return true;
                }
            }
        }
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
