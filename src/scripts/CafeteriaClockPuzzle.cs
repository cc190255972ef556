/*
 * Drives a clock face from the game clock and derives a four-way state from it. ComputeSate seeds
 * the game clock with initialClockTime the first time it runs, returns 3 when autoCloseDoor is 0
 * or during the serving window at the start of each step, and otherwise the step index modulo 3.
 * Loop turns the needles each frame and, on entering state 3, plays the bell when autoCloseDoor is
 * set and makes the player quit their current spot.
 */
using UnityEngine;

public class CafeteriaClockPuzzle : AbstractOperated
{
	public InvisibleSwitch firstTimeFlag;
	public InvisibleSwitch autoCloseDoor;
	public float stepDuration;
	public float servingDuration;
	public int nbServing;
	public Transform needle;
	public Transform littleNeedle;
	public PNJ alchimistTalk;
	private int previousState;

	public override void Init()
	{
		this.InitSound();
	}

	public override void Resume()
	{
		// Starting from -1 lets the Loop call in Resume treat a current state 3 as a fresh entry.
		previousState = -1;
		SoundUtils.SetRTPCValue("Bell_distance", 0f, base.gameObject);
		this.Loop();
	}

	public override void Loop()
	{
		GameController instance = GameController.GetInstance();
		int state = ComputeSate(false);
		// One full turn per stepDuration × nbServing: with step 60 and 3 servings, a turn every
		// 180 units; the little needle turns 12 times as often.
		float needleTurns = instance.GetClockTime() / (this.stepDuration * this.nbServing);
		if (previousState != 3 && state == 3)
		{
			HumanoidMove humanoid = instance.GetPlayerController().GetHumanoid();
			if (this.autoCloseDoor.GetState() > 0)
			{
				this.PlaySound(SoundStateIdType.PUZZLE_BELL_PLAY);
			}
			// The player leaves their current spot on entering state 3, whether or not the bell
			// plays.
			humanoid.GetCurrentSpot().Quit(humanoid);
		}
		this.needle.localEulerAngles = new Vector3(0f, 0f, needleTurns % 1f * 360f);
		this.littleNeedle.localEulerAngles = new Vector3(0f, 0f, needleTurns * 12f % 1f * 360f);
		previousState = state;
	}

	public override void PhysicLoop()
	{
		
	}

	public override void LateLoop()
	{
	}

	public override int GetNbState()
	{
		return 4;
	}

	public int ComputeSate(bool checkAlchimist)
	{
		GameController instance = GameController.GetInstance();
		if (this.firstTimeFlag.GetState() == 0)
		{
			instance.SetClockTime(instance.initialClockTime);
			this.firstTimeFlag.ForceState(1, false);
		}
		// When checkAlchimist is true, an ongoing alchimistTalk speech suppresses the serving
		// window. Example: step 60, serving 10, time 125 gives remainder 5, so 3; time 135 gives
		// remainder 15, so (int)2.25 % 3 = 2.
		if (this.autoCloseDoor.GetState() == 0 || (instance.GetClockTime() % this.stepDuration < this.servingDuration && (!checkAlchimist || !this.alchimistTalk.IsOnSpeech(true))))
		{
			return 3;
		}
		return (int)(instance.GetClockTime() / this.stepDuration) % 3;
	}

	public override int GetState()
	{
		// Unlike Loop, the reported state takes the alchimist's speech into account.
		return this.ComputeSate(true);
	}

	public override bool IsCinematic()
	{
		return false;
	}

	public override bool IsOnAction()
	{
		return false;
	}

	public override bool IsOnAnimation()
	{
		return false;
	}


}
