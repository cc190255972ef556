/*
 * Rings the bell when the state goes from 0 to 1, state 1 being the serving window at the start of
 * each step once firstTimeFlag is set. Resume sends bellDistance to the Bell_distance sound
 * parameter and runs one Loop.
 */
using System;
using UnityEngine;

public class CafeteriaRingPuzzle : AbstractOperated
{
	public ExternalState firstTimeFlag;
	public float stepDuration;
	public float servingDuration;
	[Range(0, 100)]
	public int bellDistance;
	private int previousState;

	public override void Init()
	{
		this.InitSound();
	}

	public override void Resume()
	{
		// Starting from -1 means Resume never rings even if it falls inside the serving window.
		previousState = -1;
		SoundUtils.SetRTPCValue("Bell_distance", bellDistance, base.gameObject);
		Loop();
	}

	public override void Loop()
	{
		int state = GetState();
		if (previousState == 0 && state == 1)
		{
			this.PlaySound(SoundStateIdType.PUZZLE_BELL_PLAY);
		}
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
		return 2;
	}

	public override int GetState()
	{
		// Example: step 60, serving 10, clock 605 gives remainder 5 < 10, so 1.
		if (this.firstTimeFlag.GetState() > 0 && GameController.GetInstance().GetClockTime() % this.stepDuration < this.servingDuration)
		{
			return 1;
		}
		return 0;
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
