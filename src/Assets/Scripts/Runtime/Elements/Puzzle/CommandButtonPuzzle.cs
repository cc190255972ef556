/*
 * A two-state push button used as a puzzle element. Each UI click toggles pushed, plays the button
 * sound and moves the visible mesh to match, and GetState reports 1 while pushed. Clicks count
 * only while the owning puzzle is not on action, and ForceState sets the state from outside.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CommandButtonPuzzle : AbstractPuzzleElement, AbstractPostEffectMaskMesh
{
    public MeshRenderer overMesh;

    private bool pushed;

    public void Init(AbstractPuzzle newPuzzle)
    {
        this.InitPuzzleElement(newPuzzle);
        this.InitSound();
        pushed = false;
        // Puts the mesh at its released position to match pushed being false.
        Refresh();

    }

    public override void OnEnter()
    {
        if(IsDisplayed())
        {
            GameController.GetInstance().GetInputsController().EnterUI(this);
            PostEffectMaskRenderer.AddBloom(this);
        }
    }

    public override bool AutoExit(bool forceExit)
    {
        GameController.GetInstance().GetInputsController().ExitUI(this);
        PostEffectMaskRenderer.RemoveBloom(this);
        return true;
    }

    public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
    {
        GameController gameController = GameController.GetInstance();
        // Nothing is drawn when overMesh is null.
        if (gameController.IsInGame() && overMesh != null)
        {
            commandBuffer.DrawRenderer(overMesh, gameController.GetUIController().outlineBloomMat);
        }
    }

    public override InteractiveCursorType GetCursorType()
	{
		return InteractiveCursorType.BUTTON;
	}

    public override void CheckClick()
    {
        if (IsDisplayed())
        {
            if (GameController.GetInstance().GetInputsController().OnUiClic())
            {
                // Each click flips the state; two clicks bring it back.
                pushed = !pushed;
                PlaySound(Sound.SoundType.BUTTON);
                Refresh();
            }
        }
    }
    
    public override bool TryOpenJournal()
    {
        return false;
    }

    public override bool IsDisplayed()
    {
        // Hidden while the owning puzzle is on action, so clicks during it are ignored.
        return !puzzle.IsOnAction();
    }

    public bool OnlyOneFrame()
    {
        return false;
    }

    public override int GetState()
    {
        if (!pushed)
        {
            return 0;
        }
        return 1;
    }

    public override bool IsOnAction()
    {
        return false;
    }

    public override int GetNbState()
    {
        return 2;
    }

    protected override bool IsActiveRune()
	{
		return false;
	}

    public override ItemReceiver GetItemReceiver()
	{
		return null;
	}

    public override bool CanBeUsedByPlayer()
	{
		return IsDisplayed();
	}

    public override bool DisplayCursor()
	{
		return false;
	}

    public override Vector3 GetCursorWorldPosition()
	{
		return transform.position;
	}

    public void ForceState(int state)
    {
        // Any state above 0 pushes the button; 0 or below releases it.
        pushed = state > 0;
        Refresh();
    }

    private void Refresh()
    {
        if (pushed)
        {
            // A pushed mesh sits 0.035 units back along local z, and a released one sits at the
            // local origin.
            overMesh.transform.localPosition = new Vector3(0f, 0f, -0.035f);
        }
        else
        {
            overMesh.transform.localPosition = Vector3.zero;
        }
    }
}
