/*
 * Runs a boss fight as a chain of action lists keyed to the boss's health fraction. initialiseBoss
 * performs the start-up steps, reads the half and low thresholds from EnemyInfoController, tags
 * guns, poses secondary models, starts the child model swappers and updates the stored drop data.
 * startBossActions then empties the animation node and starts two coroutines. bossSequencer cycles
 * the full-health steps while health is above halfHealth, plays the full-to-half steps once,
 * cycles the half-health steps down to lowHealth, plays the half-to-ten steps once and finally
 * cycles the ten-percent steps. healthBarChecker posts the health fraction every frame and calls
 * killBossActions once that fraction falls to 0.001 or below.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyBossController : MonoBehaviour
{
	public Animation animationNode;
	public List<BossSequenceAction> startUpActions = new List<BossSequenceAction>();
	public List<BossSequenceAction> fullHealthActions = new List<BossSequenceAction>();
	public List<BossSequenceAction> fullToHalfActions = new List<BossSequenceAction>();
	public List<BossSequenceAction> halfHealthActions = new List<BossSequenceAction>();
	public List<BossSequenceAction> halfToTenActions = new List<BossSequenceAction>();
	public List<BossSequenceAction> tenPercentHealthActions = new List<BossSequenceAction>();
	/// <summary>
	/// Fractions of maximum health; initialiseBoss overwrites both inspector values with the ones
	/// from EnemyInfoController.
	/// </summary>
	public float halfHealth = 0.5f;
	public float lowHealth = 0.1f;

	EnemyController myEnemey;
	
	/// <summary>
	/// Shared with BossSequenceAction: the looped source started by a playSound step, plus a flag
	/// that stops StopLoopingSound from stopping it. bossSequencer clears the flag at the start of
	/// each phase.
	/// </summary>
	internal AudioSourceController currentSequencedLoopedAudioSource;
	internal bool startedLoopedAudioThisStep;

	/// <summary>
	/// Maximum health passed to startBossActions; every health fraction is the enemy's current
	/// health divided by this value.
	/// </summary>
	float fullHealth;

	bool bossDidStart = false;
	/// <summary>
	/// Position in whichever list bossSequencer is working through; it is reset to 0 at each phase
	/// change.
	/// </summary>
	int bossSequenceIndex = 0;
	/// <summary>
	/// Each flag is cleared once its one-shot transition list has been played to the end, which
	/// ends that loop; startBossActions sets both back to true.
	/// </summary>
	bool performFullToHalfAction =true;
	bool performHalfToTenAction = true;
	/// <summary>
	/// All six lists are joined once, on the first resetAllActions call. Later calls reuse the
	/// joined list, so steps added to the lists afterwards are not reset or tagged here.
	/// </summary>
	List<BossSequenceAction> bigActionList = new List<BossSequenceAction>();

	public void initialiseBoss()
	{
		// Clears the guard so that the next startBossActions call starts a new fight.
		bossDidStart = false;

		for(int i = 0; i < startUpActions.Count; i++)
		{
			startUpActions[i].performAction(this);
		}

		halfHealth = EnemyInfoController.instance.bossHalfHealth();
		lowHealth = EnemyInfoController.instance.bossLowHealth();
		// Runs after the start-up steps, so every step, start-up steps included, is then posed and
		// has its guns tagged.
		resetAllActions();
		ModelSwapAnimation[] modelSwappers = this.GetComponentsInChildren<ModelSwapAnimation>();
		if(modelSwappers.Length > 0)
		{
			for(int i = 0; i < modelSwappers.Length; i++)
			{
				if(modelSwappers[i] == null)
				{
					continue;
				}
				modelSwappers[i].prepModels();
				modelSwappers[i].startAnimation();
			}
		}


		adjustBossDropMultiplier();
	}

	void resetAllActions()
	{
		if(myEnemey == null)
		{
			myEnemey = gameObject.GetComponent<EnemyController>();
		}

		if(bigActionList.Count == 0)
		{
			bigActionList.AddRange(startUpActions);
			bigActionList.AddRange(fullHealthActions);
			bigActionList.AddRange(fullToHalfActions);
			bigActionList.AddRange(halfHealthActions);
			bigActionList.AddRange(halfToTenActions);
			bigActionList.AddRange(tenPercentHealthActions);
		}
		for(int i = 0; i < bigActionList.Count; i++)
		{
			bigActionList[i].resetSecondaryAnimations();
			// myEnemey is taken from this GameObject, so every gun reports this boss's enemyID.
			bigActionList[i].tagGuns(myEnemey.enemyID);
		}
	}

	public void startBossActions(float maxHealth)
	{
		// Prevents repeated calls during one fight from starting a second pair of coroutines.
		if(bossDidStart)
		{
			return;
		}

		bossDidStart = true;

		myEnemey = gameObject.GetComponent<EnemyController>();
		this.fullHealth = maxHealth;

		// Clips are collected first and removed in a second loop, so the node's states are not
		// being enumerated while they are removed.
		List<AnimationClip> clipList = new List<AnimationClip>();
		foreach (AnimationState state in animationNode)
		{
			clipList.Add(animationNode.GetClip(state.name));
		}
		for(int i = 0; i < clipList.Count; i++)
		{
			animationNode.RemoveClip(clipList[i]);
		}

		// Every list except the start-up list gets firstPlay reset, so looping clips start again
		// in this fight.
		for(int i =0; i < fullHealthActions.Count;i++)
		{
			fullHealthActions[i].FirstPlay = true;
		}

		for(int i =0; i < halfHealthActions.Count;i++)
		{
			halfHealthActions[i].FirstPlay = true;
		}

		for(int i =0; i < tenPercentHealthActions.Count; i++)
		{
			tenPercentHealthActions[i].FirstPlay = true;
		}

		for(int i = 0; i < fullToHalfActions.Count; i++)
		{
			fullToHalfActions[i].FirstPlay = true;	
		}

		for(int i = 0; i < halfToTenActions.Count; i++)
		{
			halfToTenActions[i].FirstPlay = true;
		}
		performFullToHalfAction = true;
		performHalfToTenAction = true;
		StartCoroutine(bossSequencer());
		StartCoroutine(healthBarChecker());
	}

	IEnumerator healthBarChecker()
	{
		GameController.instance.showPanelWithName("BossHealthBanner", 0.6f);
		GameController.instance.hidePanelWithName("QuestProgressBanner");
		// Example: with fullHealth 1000 and health 250, the posted fraction is 0.25. The loop ends
		// on the first frame where the fraction is 0.001 or less, which here means health of 1 or
		// below.
		float healthPercent = myEnemey.health/fullHealth;
		while(healthPercent > 0.001f)
		{
			healthPercent = myEnemey.health/fullHealth;
			NotificationServer.instance.postNotification("BossHealthDidUpdateNotification", healthPercent);
			yield return null;
		}
		killBossActions(myEnemey.health);
	}

	/// <summary>
	/// Kills the boss actions.
	/// Stops any looped sound and plays the full health animations as the final 'death' animations of the boss.
	/// </summary>
	/// <param name="health">Health.</param>
	public void killBossActions(float health)
	{
		if(currentSequencedLoopedAudioSource != null)
		{
			currentSequencedLoopedAudioSource.stopSource();
			currentSequencedLoopedAudioSource = null;
		}

		// Stops whatever clip is running before the full-health animate clips are added and
		// played.
		animationNode.Stop();
		for(int i = 0; i < fullHealthActions.Count; i++)
		{
			if(fullHealthActions[i].actionType == BossSequenceActionType.animate && fullHealthActions[i].animationClip != null && animationNode != null)
			{
				animationNode.AddClip(fullHealthActions[i].animationClip, fullHealthActions[i].animationClip.name);
				animationNode.Play(fullHealthActions[i].animationClip.name);
			}
		}

		// Posts the death notification and brings back the quest banner that healthBarChecker hid.
		NotificationServer.instance.postNotification("BossDidDieNotification");
		GameController.instance.showPanelWithName("QuestProgressBanner",0.1f);
	}

	IEnumerator bossSequencer()
	{
		
		// Damage is allowed only in the cycling phases; canTakeDamage is false while each one-shot
		// transition list plays.
		myEnemey.canTakeDamage = true;
		float healthPercent = myEnemey.health/fullHealth;
		// Example: with halfHealth 0.5 and fullHealth 1000, this phase runs while health is above
		// 500. The check comes only after each step's wait, so health can cross the threshold
		// mid-wait, and the phase ends after that step.
		while(healthPercent > halfHealth)
		{
			// A dead boss ends the coroutine at once; healthBarChecker handles the death.
			if(myEnemey.health < 0.001)
			{
				yield break;
			}
			// Wraps the index so that the list repeats until the threshold is crossed.
			if(bossSequenceIndex >= fullHealthActions.Count)
			{
				bossSequenceIndex = 0;
			}

			fullHealthActions[bossSequenceIndex].performAction(this);
			// The wait reads the same index as the step just performed, because the index is
			// advanced only afterwards.
			yield return new WaitForSeconds(fullHealthActions[bossSequenceIndex].timeTillNextAction);
			bossSequenceIndex += 1;
			healthPercent = myEnemey.health/fullHealth;

		}

		//check for health lower call final full to half actions
		myEnemey.canTakeDamage = false;
		bossSequenceIndex = 0;
		// Clearing the flag at a phase change lets StopLoopingSound stop a loop that was started
		// in the previous phase.
		startedLoopedAudioThisStep = false;
		// Plays the transition list once from the start, without wrapping. The list is indexed
		// before its length is checked, so it must hold at least one step.
		while(performFullToHalfAction)
		{
			if(myEnemey.health < 0.001)
			{
				yield break;
			}
			fullToHalfActions[bossSequenceIndex].performAction(this);
			if(fullToHalfActions[bossSequenceIndex].actionType == BossSequenceActionType.animateSecondaryModels)
			{
				// A separate coroutine hides the secondary model once its animation ends, without
				// holding up the sequence.
				StartCoroutine(checkIfAnimStopped(fullToHalfActions[bossSequenceIndex]));
			}
			yield return new WaitForSeconds(fullToHalfActions[bossSequenceIndex].timeTillNextAction);
			bossSequenceIndex++;
			if(bossSequenceIndex >= fullToHalfActions.Count)
			{
				performFullToHalfAction = false;
			}
		}

		myEnemey.canTakeDamage = true;
		bossSequenceIndex = 0;
		startedLoopedAudioThisStep = false;
		// healthPercent still holds the last value from the full-health loop, and is updated only
		// after each half-health step.
		while(healthPercent > lowHealth)
		{
			if(myEnemey.health < 0.001)
			{
				yield break;
			}
			if(bossSequenceIndex >= halfHealthActions.Count)
			{
				bossSequenceIndex = 0;
			}
			
			halfHealthActions[bossSequenceIndex].performAction(this);
			yield return new WaitForSeconds(halfHealthActions[bossSequenceIndex].timeTillNextAction);
			bossSequenceIndex += 1;
			healthPercent = myEnemey.health/fullHealth;
			
		}
		
		//check for health lower call final half to 10 percent actions
		myEnemey.canTakeDamage = false;
		bossSequenceIndex = 0;
		startedLoopedAudioThisStep = false;
		while(performHalfToTenAction)
		{
			if(myEnemey.health < 0.001)
			{
				yield break;
			}
			halfToTenActions[bossSequenceIndex].performAction(this);
			if(halfToTenActions[bossSequenceIndex].actionType == BossSequenceActionType.animateSecondaryModels)
			{
				StartCoroutine(checkIfAnimStopped(halfToTenActions[bossSequenceIndex]));
			}
			yield return new WaitForSeconds(halfToTenActions[bossSequenceIndex].timeTillNextAction);
			bossSequenceIndex++;
			if(bossSequenceIndex >= halfToTenActions.Count)
			{
				performHalfToTenAction = false;
			}
		}
		
		// The final phase has no death check inside its loop; it ends when healthPercent drops to
		// 0.001 or below.
		if(myEnemey.health < 0.001)
		{
			yield break;
		}
		myEnemey.canTakeDamage = true;
		bossSequenceIndex = 0;
		startedLoopedAudioThisStep = false;
		while(healthPercent > 0.001f)
		{
			if(bossSequenceIndex >= tenPercentHealthActions.Count)
			{
				bossSequenceIndex = 0;	
			}
			
			tenPercentHealthActions[bossSequenceIndex].performAction(this);
			yield return new WaitForSeconds(tenPercentHealthActions[bossSequenceIndex].timeTillNextAction);
			bossSequenceIndex += 1;
			healthPercent = myEnemey.health/fullHealth;
		}
		

	}

	/// <summary>
	/// Replaces the half-health and ten-percent lists with copies of the full-health steps, making
	/// one new action per step for each list; copyInto decides which data the copies share.
	/// </summary>
	public void copyFullHealthToOthers()
	{
		halfHealthActions.Clear();
		tenPercentHealthActions.Clear();

		for(int i = 0; i < fullHealthActions.Count; i++)
		{
			BossSequenceAction halfAction = new BossSequenceAction();
			BossSequenceAction tenAction = new BossSequenceAction();
			fullHealthActions[i].copyInto(halfAction);
			fullHealthActions[i].copyInto(tenAction);

			halfHealthActions.Add(halfAction);
			tenPercentHealthActions.Add(tenAction);
		}
	}

	IEnumerator checkIfAnimStopped(BossSequenceAction sequenceAction)
	{
		// Polls once per frame until the secondary animation stops, then hides its model;
		// resetSecondaryAnimations activates the model again at the next initialiseBoss.
		while(sequenceAction.secondaryModelAnim.isPlaying)
		{
			yield return null;
		}
		sequenceAction.secondaryModelAnim.gameObject.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// Adjusts the boss drop multiplier automatically climbing and resetting boss drop rates based on the last drop and if its seen for the first time
	/// </summary>
	void adjustBossDropMultiplier()
	{
		// Returns without changes if this boss has no EnemyController or no EnemyInfo entry.
		EnemyController enemyController = this.gameObject.GetComponent<EnemyController>();
		if(enemyController == null)
		{
			return;
		}

		EnemyInfo enemyInfo = EnemyInfoController.instance.infoForEnemy(enemyController.enemyID);
		if(enemyInfo == null)
		{
			return;
		}

		string enemyName = enemyController.enemyID;
		string currentVersion = ConfigurationController.majorReleaseVersion();
		// The key joins the enemy ID, a fixed suffix and the major release version, so a separate
		// multiplier is stored for each boss and each release.
		string lastMultiplierKey = enemyName + "_lastMultiplier" + currentVersion;
		float lastMultiplier = EconomyController.playerFloatForKey(lastMultiplierKey, 0.0f);

		// Each initialisation lowers a stored multiplier above 1 by 0.1, clamped at 1: 1.35
		// becomes 1.25, and 1.05 becomes 1.0 rather than 0.95. A multiplier at or below 1,
		// including the 0.0 default, is left unchanged.
		if(lastMultiplier > 1 )
		{
			float newMulti = lastMultiplier - 0.1f;
			if(newMulti <= 1f) { newMulti = 1f;}
			EconomyController.setPlayerFloatForKey(lastMultiplierKey, newMulti);

		}

		string bossesSeen = EconomyController.playerStringForKey("bossesSeen", null);
		// Appends the ID and a bar on every initialisation, so a boss that has already been seen
		// is appended again.
		bossesSeen += enemyName + "|";
		EconomyController.setPlayerStringForKey("bossesSeen", bossesSeen);

		LootDropTableController.instance.AdjustLootMultiplierWithAltKey("boss_spawn_table", enemyName, 0.0f, true);


	}
}
