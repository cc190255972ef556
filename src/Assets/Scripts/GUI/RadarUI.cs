/*
 * Keeps a growing pool of RadarItemUI markers cloned from a template, one marker per interactive
 * shown on the radar. Each call to DisplayInteractives is a full frame pass: it prepares every
 * item, claims items for the interactives that pass the filters, then loops every item. That last
 * step animates out the unclaimed ones. LateLoop positions the items and computes one pulsing
 * alpha shared by all found markers. Items are never removed from the pool, only reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadarUI : MonoBehaviour {
	public RadarItemUI radarItemTemplate;
	public AnimationCurve newPointCurve;
	public float newPointLoopTime;

	private List<RadarItemUI> radarItems;

	/// <summary>
	/// The template itself becomes the first pool entry. Init must run first because it creates the
	/// list the other methods iterate.
	/// </summary>
	public void Init() {
		radarItemTemplate.Init();
		radarItems = new List<RadarItemUI>();
		radarItems.Add(radarItemTemplate);
		this.gameObject.SetActive(true);
	}

	public void Hide() {
		foreach(RadarItemUI radarItem in radarItems) {
			radarItem.Hide();
		}
	}

	/// <summary>
	/// Nothing is claimed during a close zoom, a cutoff transition or a cinematic, so the final
	/// Loop animates out every displayed item. With nearTest and no selection, only near
	/// interactives show as non-targets. With a selection, only the selected one shows, as the
	/// target. Without nearTest, every unselected interactive shows normally, and the selected one
	/// shows as the target only when displaySelected is set.
	/// </summary>
	public void DisplayInteractives(AbstractPadInteractive selected, AbstractPadInteractive[] interactives, bool nearTest, bool displaySelected) {
		GameController gameController = GameController.GetInstance();
		UIController uiController = gameController.GetUIController();
		foreach(RadarItemUI radarItem in radarItems) {
			radarItem.Prepare();
		}
		if(!uiController.closeZoomUI.IsOnZoom() && !uiController.cutoffUI.IsOnTransition() && !gameController.GetPlayerController().IsOnCinematic()) {
			HumanoidMove humanoid = gameController.GetPlayerController().GetHumanoid();
			Place currentPlace = gameController.GetPlaceController().GetCurrentPlace();

			if(interactives != null) {
				foreach(AbstractPadInteractive newInteractive in interactives) {
					if(newInteractive.InRadar()) {
						if(nearTest) {
							if(selected == null) {
								if(newInteractive.IsNear(humanoid.transform.position, humanoid.transform.forward)) {
									this.DisplayInteractive(newInteractive, false);
								}
							}
							else if(selected.GetInstanceId() == newInteractive.GetInstanceId()) {
								this.DisplayInteractive(newInteractive, true);
							}
						}
						else {
							if(selected == null) {
								this.DisplayInteractive(newInteractive, false);
							}
							else if(selected.GetInstanceId() != newInteractive.GetInstanceId()) {
								this.DisplayInteractive(newInteractive, false);
							}
							else if(displaySelected) {
								this.DisplayInteractive(newInteractive, true);
							}
						}
					}
				}
			}
			// Radar flags are skipped while the humanoid's current spot is of type AIM. With
			// nearTest, they must also pass IsNear.
			if(currentPlace.radarFlags != null && humanoid.GetCurrentSpot().GetSpotType(humanoid) != SpotType.AIM) {
				foreach(AbstractPadInteractive radarFlag in currentPlace.radarFlags) {
					if(radarFlag.CanBeUsedByPlayer()) {
						if(!nearTest || radarFlag.IsNear(humanoid.transform.position, humanoid.transform.forward)) {
							this.DisplayInteractive(radarFlag, false);
						}
					}
				}
			}
		}
		foreach(RadarItemUI radarItem in radarItems) {
			radarItem.Loop();
		}
	}

	/// <summary>
	/// An item already bound to the interactive wins, even if free items come before it. Otherwise
	/// the last free item found is used. Example: pool [A bound elsewhere, B ready, C ready] picks
	/// C. With no free item, a clone of the template is made under the same parent.
	/// </summary>
	private void DisplayInteractive(AbstractPadInteractive interactive, bool target) {
		RadarItemUI current = null;
		foreach(RadarItemUI radarItem in radarItems) {
			if(radarItem.UseInteractive(interactive)) {
				current = radarItem;
				break;
			}
			if(radarItem.IsAvailable()) {
				current = radarItem;
			}
		}
		if(current == null) {
			current = GameObject.Instantiate<RadarItemUI>(radarItemTemplate, radarItemTemplate.transform.parent);
			current.Init();
			radarItems.Add(current);
		}
		current.DisplayInteractive(interactive, target);
	}

	public void LateLoop() {
		GameController gameController = GameController.GetInstance();
		Camera mainCamera = gameController.GetCameraController().GetCamera();
		// Example: a game time of 7.5 with a loop time of 2 gives 1.5 / 2 = 0.75 as the curve
		// input.
		float time = gameController.GetGameTime() % newPointLoopTime / newPointLoopTime;
		float newPointAlpha = newPointCurve.Evaluate(time);
		foreach(RadarItemUI radarItem in radarItems) {
			radarItem.LateLoop(mainCamera, newPointAlpha);
		}
	}

	public void CleanOnPlaceChange() {
		foreach(RadarItemUI radarItem in radarItems) {
			radarItem.CleanOnPlaceChange();
		}
	}

	/// <summary>
	/// True while any item is not READY, including items still animating in or out.
	/// </summary>
	public bool IsDisplayed() {
		foreach(RadarItemUI radarItem in radarItems) {
			if(!radarItem.IsAvailable()) {
				return true;
			}
		}
		return false;
	}
}
