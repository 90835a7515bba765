/*
 * Posts SpawnPowerupNotification on a repeating, randomized timer. startDropping stores the base
 * delay and randomness and replaces any running generator, stopDropping halts it, and restart
 * resumes it only while autodropperIsActive is still set.
 */
using UnityEngine;
using System.Collections;

public class PowerupAutoDropper : MonoBehaviour {
	public const string POWERUP_AUTO_DROP_RANDOM_KEY = "PowerupAutoDrops";

	public float powerupDelay;
	public float powerupRandomness;
	public bool autodropperIsActive=false;


	/// <summary>
	/// Divides each repeat delay, so 2 drops powerups twice as often.
	/// </summary>
	internal float rateMultiplier = 1;

	public void startDropping(float delay, float randomness){
		StopAllCoroutines();
		
		this.powerupDelay = delay;
		this.powerupRandomness = randomness;
		
		StartCoroutine(powerupGenerator());
		
	}
	
	public void stopDropping(){
		StopAllCoroutines();
	}	
	
	public void restart(){
		if(!autodropperIsActive){
			return;
		}
		StartCoroutine(powerupGenerator());
	}
	
	/// <summary>
	/// The first drop comes after a random 0 to randomness seconds; later drops wait the base delay
	/// plus or minus randomness, divided by rateMultiplier. For example a delay of 10, randomness
	/// of 2 and a multiplier of 2 give 4 to 6 seconds. A multiplier of zero or less waits 1000
	/// seconds, and a paused game is checked again every 0.5 seconds.
	/// </summary>
	IEnumerator powerupGenerator(){
		float delay = DeterministicController.instance.
			RandomForKey(POWERUP_AUTO_DROP_RANDOM_KEY).
				Range(0f,this.powerupRandomness);
		
		autodropperIsActive = true;
		yield return new WaitForSeconds(delay);
		NotificationServer.instance.postNotification("SpawnPowerupNotification");
		while(true){
			if(GameController.instance.gameIsPaused){
				yield return new WaitForSeconds(0.5f);
				continue;
			}
			delay = this.powerupDelay + DeterministicController.instance.RandomForKey(POWERUP_AUTO_DROP_RANDOM_KEY).Range( -powerupRandomness, powerupRandomness);
			if(rateMultiplier>0){
				delay*=1f/rateMultiplier;
			} else {
				delay = 1000f;
			}
			
			yield return new WaitForSeconds(delay);
			NotificationServer.instance.postNotification("SpawnPowerupNotification");
		}
	}	
}
