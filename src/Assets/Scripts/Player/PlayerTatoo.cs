/*
 * Tracks which of five languages already show a tattoo and, once new ones become translated, moves
 * the player into a TatooSpot and marks one language at a time for its particle flash.
 * TrySetNeedUpgradeTatoos flags the matching journal tabs and raises the upgrade flag. Loop, run
 * by PlayerController, consumes that flag one language per accepted call. The flash and animator
 * methods are called from outside to show and reset the particles.
 */
using UnityEngine;

public class PlayerTatoo : MonoBehaviour {
	public ParticleSystem[] tatooParticles;

	private bool needUpgradeTatoos;
	private Animator tatooAnimator;
	/// <summary>
	/// Indexed by (int)LanguageType in the loops, in the same order as tatooParticles.
	/// </summary>
	private bool[] hasTatoos;
	private int tatooToFlash;
	private bool onAnimation;
	
	/**
	 * Initialize the tatoo of the player
	 */
	public void Init() {
		tatooAnimator = GetComponent<Animator>();
		// Left disabled until the first StartTatooAnimation, which enables the animator instead of
		// setting the trigger.
		tatooAnimator.enabled = false;
		InitTatoo();
	}

	/**
	 * Initialize the tatoo animation
	 */
	public void InitTatoo() {
		LanguageController languageController = GameController.GetInstance().GetLanguageController();

		needUpgradeTatoos = false;
		// Languages already translated at Init count as owned, so they never trigger an upgrade.
		hasTatoos = new bool[] {
			languageController.GetLanguageData(LanguageType.DEVOTS).IsTranslated(),
			languageController.GetLanguageData(LanguageType.GUERRIERS).IsTranslated(),
			languageController.GetLanguageData(LanguageType.BARDES).IsTranslated(),
			languageController.GetLanguageData(LanguageType.ALCHIMISTES).IsTranslated(),
			languageController.GetLanguageData(LanguageType.RECLUS).IsTranslated()
		};
		tatooToFlash = 0;

		Refresh();
	}

	/**
	 * Logic loop of the tatoo class
	 */
	public void Loop() {
		PlayerController playerController = GameController.GetInstance().GetPlayerController();
		if(needUpgradeTatoos) {
			LanguageController languageController = GameController.GetInstance().GetLanguageController();
			
			HumanoidMove humanoidMove = playerController.GetHumanoid();
			AbstractSpot currentSpot = humanoidMove.GetCurrentSpot();
			// The upgrade waits until the spot is finished or is a PadSpot; an escapable spot is
			// quit first (and a PNJGhost forced out), so a later call can proceed.
			if(currentSpot.IsFinish() || currentSpot.GetType().Equals(typeof(PadSpot))) {
				humanoidMove.ChangeSpot(new TatooSpot(), false);

				// Only the first new language is marked per upgrade; for example, with languages 1
				// and 3 newly translated, 1 flashes now, and the second loop keeps the flag set
				// for 3.
				for(int i = 0; i < 5; ++i) {
					if(!hasTatoos[i] && languageController.GetLanguageData((LanguageType) i).IsTranslated()) {
						hasTatoos[i] = true;
						tatooToFlash = i;
						break;
					}
				}

				needUpgradeTatoos = false;
				for(int i = 0; i < 5; ++i) {
					if(!hasTatoos[i] && languageController.GetLanguageData((LanguageType) i).IsTranslated()) {
						needUpgradeTatoos = true;
						break;
					}
				}
			} else if(currentSpot.CanBeEscaped()) {
				currentSpot.Quit(humanoidMove);
				if(currentSpot.GetType().Equals(typeof(InteractionSpot))) {
					InteractionSpot interactionSpot = (InteractionSpot) currentSpot;
					if(interactionSpot.GetInteractive().GetType().Equals(typeof(PNJGhost))) {
						((PNJGhost) interactionSpot.GetInteractive()).ForceQuit();
					}
				}
			}
		}
	}

	/**
	 * Start the animator of the tatoo
	 */
	public void StartTatooAnimation() {
		if(tatooAnimator.enabled) {
			tatooAnimator.SetTrigger("Tatoo");
		} else {
			tatooAnimator.enabled = true;
		}
		onAnimation = true;
	}

	/**
	 * Check if the tatoo animator can be upgraded
	 */
	public void TrySetNeedUpgradeTatoos() {
		// Skipped while an upgrade is pending; every newly translated tab is flagged, and
		// validation is attempted even when none is.
		if(!needUpgradeTatoos) {
			GameController gameController = GameController.GetInstance();
			LanguageController languageController = gameController.GetLanguageController();
			Journal journal = gameController.GetJournal();

			bool needOngletValidate = false;
			for(int i = 0; i < 5; ++i) {
				if(!hasTatoos[i] && languageController.GetLanguageData((LanguageType) i).IsTranslated()) {
					needOngletValidate = true;
					journal.GetJournalLanguageUI((LanguageType) i).FlagOngletToValid();
				}
			}
			if(needOngletValidate) {
				needUpgradeTatoos = true;
			}
			journal.TryLaunchOngletValidation();
		}
	}

	/**
	 * Revert the tatoo to default display
	 */
	private void Refresh() {
		foreach(ParticleSystem tatooParticle in tatooParticles) {
			tatooParticle.gameObject.SetActive(false);
		}
		onAnimation = false;
	}

	/**
	 * Display the tatoo flash particle
	 */
	public void StartFlashTatoo() {
		// tatooToFlash must be a valid index into tatooParticles.
		tatooParticles[tatooToFlash].gameObject.SetActive(true);
	}

	/**
	 * Revert the tatoo to default
	 */
	public void StopFlashTatoo() {
		Refresh();
	}

	/**
	 * Is the player on tatoo animation
	 */
	public bool IsOnAnimation() {
		return onAnimation;
	}
}
