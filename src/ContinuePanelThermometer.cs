/*
 * Runs the continue popup countdown: each digit is shown while its scaler shrinks over
 * timeIncrement seconds, then the next lower digit follows. Below zero the completion sound plays
 * and the menu handles not continuing, with a separate path for daily missions. The starting count
 * comes from an environment key on move-in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinuePanelThermometer : MonoBehaviour {

	public int continueSeconds;
	public Text counter;
	public Transform scaler;
	public float fullSizeScale = 10f;
	public float timeIncrement = 1f;
	public SoundEventType countdownSoundEvent;
	public SoundEventType countdownCompleteSoundEvent;
	public bool forDailyMissions;

	int currentDigit;

	public void panelWillMoveOut()
	{
		StopAllCoroutines();
	}

	public void panelWillMoveIn()
	{
		continueSeconds = EnvironmentController.intForKey("continue popup seconds");

		counter.text = continueSeconds.ToString();
	}

	public void tapToGoAwayWasTapped()
	{
		StopAllCoroutines();

		// Skips ahead two digits: from 3 it shows 1; from 1 or 0 the value is negative and the
		// countdown ends at once.
		showDigit(currentDigit-2);
	}

	public void showDigit(int digit)
	{
		if(digit < 0)
		{
			SoundController.playSoundEvent(countdownCompleteSoundEvent);
            if (!forDailyMissions)
            {
                GameController.instance.menuController.doNotContinuePressed();
            }
            else
            {
                GameController.instance.menuController.doNotContinuePressedDailyMission();
            }
            return;
		}

		SoundController.playSoundEvent(countdownSoundEvent);

		currentDigit = digit;
		MDebug.LogGreen("[CONTINUE] Countdown: " + digit);

		//setup text
		counter.text = digit.ToString();
		scaler.localScale = Vector3.one * fullSizeScale;

		//lerp scale
		AnimationHelper.lerpMe(this, timeIncrement, AnimationHelper.Instance.easeIn,
		                       delegate(float lerp) 
		{
			// At lerp 1 the scale is fullSizeScale times 0.01, so 0.1 with the default of 10.
			scaler.localScale = Vector3.one * fullSizeScale * (1.01f - lerp);
		}
		, delegate { 
			showDigit(digit - 1);
		});
	}

	public void panelDidMoveIn()
	{
		showDigit(continueSeconds);//start counter
	}
}
