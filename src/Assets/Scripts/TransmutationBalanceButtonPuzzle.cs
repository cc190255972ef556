/*
 * Puzzle button that toggles between selected and unselected on each click and reports the click
 * to its puzzle. Given exactly its goodWeight, it switches on the weight indicator and launches
 * its powder. From OnEnter until AutoExit it is entered in the input UI and registered as a bloom
 * mesh, so its overMesh is outlined each frame while in game. It is displayed and usable only
 * while the puzzle is not on action.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class TransmutationBalanceButtonPuzzle : AbstractPuzzleElement, AbstractPostEffectMaskMesh
{
    public MeshRenderer overMesh;
    public TransmutationBalancePowder powder;
    public int goodWeight;
    public InvisibleSwitch weightIndicator;

    /// <summary>
    /// True in state 1; set only by ForceState.
    /// </summary>
    private bool selected;

    public void Init(AbstractPuzzle newPuzzle)
    {
        InitPuzzleElement(newPuzzle);
    }

    public void Resume()
    {
        ForceState(0);
    }

    public bool TryLaunchPowder(int weight)
    {
        // Only an exact match with goodWeight triggers; any other weight returns false without
        // side effects.
        if (weight != goodWeight)
        {
            return false;
        }
        weightIndicator.ForceState(1, false);
        powder.LaunchPowder();
        return true;
    }

    public override void OnEnter()
    {
        if (IsDisplayed())
        {
            GameController.GetInstance().GetInputsController().EnterUI(this);
            // Registered for bloom only when entered while the puzzle is not on action.
            PostEffectMaskRenderer.AddBloom(this);
        }
    }

    public override bool AutoExit(bool forceExit)
    {
        GameController.GetInstance().GetInputsController().ExitUI(this);
        // Always leaves the UI, unregisters the bloom, and allows the exit.
        PostEffectMaskRenderer.RemoveBloom(this);
        return true;
    }

    public void DrawOnFX(CommandBuffer commandBuffer, bool isBloom)
    {
        GameController gameController = GameController.GetInstance();
        if (gameController.IsInGame())
        {
            // Outline drawn only while in game, on submesh 0 of overMesh.
            commandBuffer.DrawRenderer(overMesh, gameController.GetUIController().outlineBloomMat, 0);
        }
    }

    public override InteractiveCursorType GetCursorType()
    {
        return InteractiveCursorType.BUTTON;
    }

    public override void CheckClick()
    {
        if (IsDisplayed() && GameController.GetInstance().GetInputsController().OnUiClic())
        {
            // The state flips before the puzzle is told, so ClicOnElement sees the new state.
            ForceState(selected ? 0 : 1);
            puzzle.ClicOnElement(puzzleElementId);
            PlaySound(0);
        }
    }

    public override bool TryOpenJournal()
    {
        return false;
    }

    public override bool IsDisplayed()
    {
        return !puzzle.IsOnAction();
    }

    public bool OnlyOneFrame()
    {
        return false;
    }

    public override int GetState()
    {
        if (!selected)
        {
            return 0;
        }
        return 1;
    }

    public override bool IsOnAction()
    {
        // On action while its powder is.
        return powder.IsOnAction();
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
        // Any positive state selects, so ForceState(2) acts like ForceState(1).
        selected = state > 0;
        if (selected)
        {
            // Selected pushes the over mesh 0.015 along local negative z; unselected returns it to
            // the origin.
            overMesh.transform.localPosition = new Vector3(0f, 0f, -0.015f);
        }
        else
        {
            overMesh.transform.localPosition = Vector3.zero;
        }
    }
}
