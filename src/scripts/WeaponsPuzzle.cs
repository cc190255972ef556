/*
 * A weapon puzzle whose state is a bitmask, one bit per element id, where ids 0 and 1, 2 and 3,
 * and 4 and 5 exclude each other. Weapon colliders are enabled on zoom cut and disabled when
 * interaction stops, and the pad browser and radar expect at least nine weapons.
 */
using UnityEngine;

public class WeaponsPuzzle : AbstractPuzzle {

	[Header ("Weapons")]
	public WeaponPuzzle[] weapons;

	public override void Init (AbstractInteractive result) {

		// Init resets the mask to 0; Resume only re-inits the weapons and keeps the state.
		this.SetState (0);

		foreach (WeaponPuzzle weapon in this.weapons) {
			weapon.Init (this);
		}

	}

	public override void Resume () {

		foreach (WeaponPuzzle weapon in this.weapons) {
			weapon.Init (this);
		}

	}

	public override void StartInteraction (HumanoidMove humanoid) {}

	protected override void ResumePuzzleElementRunes () {}

	public override void StopInteraction (HumanoidMove humanoid) {

		foreach (WeaponPuzzle weapon in this.weapons) {
			weapon.EnableColliders (false); 
		}
	}

	public override void LoopInteraction (HumanoidMove humanoid) {}

	public override void PhysicLoop () {}

	public override void ClicOnElement (int elementId) {

		// A negative id clears every bit.
		if (elementId < 0) {
			this.SetState (0);
			return;
		}

		int state = this.GetState();

		int flag = 1 << elementId;

		int excludedElementId; 

		// Ids 6 and above fall to the default and, like 0, clear bit 1.
		switch (elementId) {
		case 1:
			excludedElementId = 0;
			break;
		case 2:
			excludedElementId = 3;
			break;
		case 3:
			excludedElementId = 2; 
			break;
		case 4:
			excludedElementId = 5; 
			break;
		case 5:
			excludedElementId = 4;
			break;
		default:
			excludedElementId = 1;
			break;
		}

		// The partner bit is cleared first, then the clicked bit toggles: with 4 (element 2 on),
		// clicking 3 clears bit 2 and sets bit 3, giving 8; clicking 3 again gives 0.
		state = state & ~(1 << excludedElementId); 

		if ((state & flag) == 0) {			
			state = state | flag; 
		} else {			
			state = state & ~flag; 
		}

		this.SetState (state);

	}

	public override void ForceElementState (int elementId, int newState) {
		// newState is ignored; forcing toggles the element like a click.
		this.ClicOnElement (elementId); 
	}

	public override bool ElementIsDisplayed (int elementId) {
		UIController uiController = GameController.GetInstance().GetUIController(); 
		// elementId is ignored; elements show only while zoomed and the cutoff UI is not
		// transitioning.
		return !uiController.cutoffUI.IsOnTransition () && uiController.closeZoomUI.IsOnZoom (); 
	}

	public override bool OnAction () {
		return false;
	}

	public override void OnZoomCut (HumanoidMove humanoid) {

		foreach (WeaponPuzzle weapon in this.weapons) {
			weapon.EnableColliders (true); 
		}

	}

	public override void OnUnZoomCut (HumanoidMove humanoid) {}
	public override void OnUnZoomEnd (HumanoidMove humanoid) {}

	public override bool IsEnd () {
		return false; 
	}

	public override AbstractPadInteractiveBrowser GetRefreshedBrowser (AbstractPadInteractiveBrowser previousBrowser) {

		if (previousBrowser != null) {
			// The previous browser is reused when its id equals this puzzle's instance ID as a
			// string.
			if (previousBrowser.GetBrowserId ().Equals (this.GetInstanceID ().ToString ())) {
				return previousBrowser; 
			}
		}

		// Two rows of four pad targets; weapons[1] appears in both rows.
		AbstractPadInteractive[][] grid = new AbstractPadInteractive[][] {
			new AbstractPadInteractive[] {
				this.weapons [6],
				this.weapons [1],
				this.weapons [4],
				this.weapons [8]
			},
			new AbstractPadInteractive[] {
				this.weapons [5],
				this.weapons [1],
				this.weapons [0],
				this.weapons [7]
			}
		};

		return new ZoomInteractiveBrowser (this.weapons[0], grid, this.GetInstanceID ());
	}

	public override int GetNbState () {
		return 99; 
	}

	public override AbstractPadInteractive[] GetRadarInteractives () {

		return ZoomInteractiveBrowser.GetDefaultRadarInteractives (
			new AbstractPadInteractive[] { 
				this.weapons [0],
				this.weapons [1], 
				this.weapons [2],
				this.weapons [3],  
				this.weapons [4], 
				this.weapons [5], 
				this.weapons [6], 
				this.weapons [7],
				this.weapons [8] 								
			});

	}

	protected override AbstractRuneTip[] GetRuneTips () {
		return new AbstractRuneTip[0]; 
	}

	public override AbstractPadUI GetUIBrowser () {
		return null; 
	}

}
