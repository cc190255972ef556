/*
 * Makes one clickable element of a puzzle, shown and hit-tested through its owning puzzle. Init
 * links the puzzle, collects the child colliders and disables them. EnableColliders turns them on
 * or off later and needs Init to have run first. While displayed, entering registers the element
 * with the input controller's UI and the bloom mask, and AutoExit undoes both. Clicks pass the
 * element id to the puzzle and play sound 0.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class WeaponPuzzle : AbstractPuzzleElement,  AbstractPostEffectMaskMesh {

	public MeshRenderer[] hilights;

	private Collider[] colliders;

	public void Init (AbstractPuzzle newPuzzle) {

		this.InitPuzzleElement (newPuzzle);

		this.colliders = this.GetComponentsInChildren<Collider> (); 
		this.EnableColliders (false);
	}

	public void EnableColliders (bool enableCollider) {
		foreach (Collider collider in this.colliders) {
			collider.enabled = enableCollider;
		}
	}

	public override void OnEnter () {

		if (this.IsDisplayed ()) {
			GameController game = GameController.GetInstance ();
			game.GetInputsController ().EnterUI (this); 
			PostEffectMaskRenderer.AddBloom (this);
		}

	}

	/// <summary>
	/// Unregisters even if OnEnter skipped registering, and always reports that it can exit.
	/// </summary>
	public override bool AutoExit (bool forceExit) {

		GameController game = GameController.GetInstance ();
		game.GetInputsController ().ExitUI (this); 
		PostEffectMaskRenderer.RemoveBloom (this);

		return true;

	}

	/// <summary>
	/// Draws every hilight renderer with the outline bloom material in pass 0, but only in game and
	/// while the close zoom UI is zoomed. isBloom does not change what is drawn.
	/// </summary>
	public void DrawOnFX (CommandBuffer commandBuffer, bool isBloom) {

		GameController game = GameController.GetInstance ();
		UIController uiController = game.GetUIController (); 
		if (game.IsInGame ()) {

			if (this.hilights != null) {							

				if (uiController.closeZoomUI.IsOnZoom ()) {

					foreach (MeshRenderer hilight in this.hilights) {
						commandBuffer.DrawRenderer (hilight, uiController.outlineBloomMat, 0);
					}
				}
			}

		}

	}

	public override InteractiveCursorType GetCursorType () {
		return InteractiveCursorType.BUTTON; 		
	}

	public override void CheckClick () {

		if (this.IsDisplayed () && GameController.GetInstance ().GetInputsController ().OnUiClic ()) {
			this.puzzle.ClicOnElement (this.puzzleElementId); 
			this.PlaySound (0); 
		}

	}

	public override bool IsDisplayed () {

		// With no puzzle the element counts as hidden, which also blocks clicks, entering and
		// player use.
		if (this.puzzle == null ) {
			return false;
		}

		return this.puzzle.ElementIsDisplayed (this.puzzleElementId);
	}

	public bool OnlyOneFrame () {
		return false;
	}

	public override int GetState () {
		return 0;
	}

	public override bool IsOnAction () {
		return false;
	}

	public override int GetNbState () {
		return 1;
	}

	public override bool TryOpenJournal () {
		return false; 
	}

	protected override bool IsActiveRune () {
		return false; 
	}

	public override ItemReceiver GetItemReceiver () {
		return null; 
	}

	public override bool CanBeUsedByPlayer () {
		return this.IsDisplayed ();
	}

	public override bool DisplayCursor () {
		return false; 
	}

	public override Vector3 GetCursorWorldPosition () {
		return this.transform.position; 
	}

}
