/*
 * A serializable step in a boss's scripted sequence: its actionType picks what performAction does
 * (play a clip, fire the guns, rebuild geometry, swap or animate secondary models, trigger
 * explosions, or start or stop a sound), and timeTillNextAction sets how long the sequencer waits
 * before the next step. EnemyBossController calls tagGuns and resetSecondaryAnimations on every
 * step during set-up, resets FirstPlay before each fight, and then calls performAction step by
 * step. Looped sound state lives on the controller rather than on the step, so one step can stop a
 * loop that another step started.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BossSequenceAction
{
	public BossSequenceActionType actionType;
	/// <summary>
	/// Seconds the boss sequencer waits after this step before it moves on to the next one.
	/// </summary>
	public float timeTillNextAction;
	public AnimationClip animationClip;
	/// <summary>
	/// For animate steps, a looping clip is started only on the first pass after FirstPlay is
	/// reset; for playSound, it selects the looped-event path, which replaces the controller's
	/// current looped source.
	/// </summary>
	public bool looping;
	public Animation secondaryModelAnim;
	public ModelSwapAnimation secondaryModelSwapper;

	public List<AutoGun> guns = new List<AutoGun>();

	/// <summary>
	/// Cleared by playAnimation after a looping clip first plays, so later passes through a cycling
	/// list leave it running; set back to true by the FirstPlay setter and by copyInto.
	/// </summary>
	bool firstPlay = true;
	
	public List<GameObject> models = new List<GameObject>();
	public List<GameObject> secondaryModelsToSwap = new List<GameObject>();
	public List<ExplosionFromPool> explosions =new List<ExplosionFromPool>();
	/// <summary>
	/// When empty, playSound plays nothing, although in the looping case it still tries to stop the
	/// previous loop first.
	/// </summary>
	public string soundKey = string.Empty;

	public bool FirstPlay{
		set { firstPlay = value; }
	}

	/// <summary>
	/// Stamps the owning enemy's ID on every non-null gun; steps of any type other than shoot are
	/// left untouched.
	/// </summary>
	public void tagGuns(string enemyID)
	{
		if(actionType != BossSequenceActionType.shoot)
		{
			return;
		}
		
		for(int i = 0; i < guns.Count; i++)
		{
			if(guns[i] == null)
			{
				continue;
			}
			guns[i].enemyID = enemyID;
		}
	}

	/// <summary>
	/// Activates the secondary model, then rewinds, plays, samples and stops its animation, so the
	/// model is posed at the clip start without running. Sample applies that pose before Stop. This
	/// only happens for animateSecondaryModels steps.
	/// </summary>
	public void resetSecondaryAnimations()
	{
		if(actionType != BossSequenceActionType.animateSecondaryModels)
		{
			return;
		}

		secondaryModelAnim.gameObject.SetActive(true);
		secondaryModelAnim.Rewind();
		secondaryModelAnim.Play();
		secondaryModelAnim.Sample();
		secondaryModelAnim.Stop();
	}

	/// <summary>
	/// The models and secondaryModelsToSwap lists are assigned by reference, so the copy shares
	/// them with this step. The guns list is instead refilled with the same guns. Both steps end
	/// with firstPlay set to true.
	/// </summary>
	public void copyInto(BossSequenceAction otherAction)
	{
		otherAction.actionType = this.actionType;
		otherAction.timeTillNextAction = this.timeTillNextAction;
		otherAction.animationClip = this.animationClip;
		otherAction.models = this.models;
		otherAction.secondaryModelsToSwap = this.secondaryModelsToSwap;
		otherAction.guns.Clear();
		for(int i = 0; i < guns.Count; i++)
		{
			otherAction.guns.Add(guns[i]);
		}
		otherAction.FirstPlay = true;
		this.firstPlay = true;
		otherAction.soundKey = soundKey;
	}

	/// <summary>
	/// Each step runs at most one branch, chosen by actionType; wait does nothing.
	/// </summary>
	public void performAction(EnemyBossController bossController)
	{
		if(actionType == BossSequenceActionType.wait)
		{
			return;
		}
		
		
		if(this.actionType == BossSequenceActionType.animate)
		{
			// animate steps drive the boss's main animation node, while animateSecondaryModels
			// steps further down drive this step's own secondaryModelAnim.
			playAnimation(bossController.animationNode); 
		}
		
		if(this.actionType == BossSequenceActionType.shoot)
		{
			shootGuns();
		}
		
		if(this.actionType == BossSequenceActionType.changeModels)
		{
			changeTheModels(bossController);
		}

		if(actionType == BossSequenceActionType.swapSecondaryModels)
		{
			swapSecondaryModels();
		}

		if(actionType == BossSequenceActionType.animateSecondaryModels)
		{
			playAnimation(secondaryModelAnim);
		}

		if(actionType == BossSequenceActionType.playExplosions)
		{
			playExplosions();
		}

		if(actionType == BossSequenceActionType.playSound)
		{
			playSound(bossController);
		}

		if(actionType == BossSequenceActionType.stopLoopingSound)
		{
			StopLoopingSound(bossController);
		}
	}

	void playExplosions()
	{
		for(int i = 0; i < explosions.Count; i++)
		{
			explosions[i].explodeMe();
		}
	}

	void playAnimation(Animation animationNode)
	{
		if(animationNode == null)
		{
			return;
		}

		// Secondary animations ignore looping and firstPlay, so they replay on every call. Each
		// time, the clip is added under its own name so that Play can find it by that name.
		if(actionType == BossSequenceActionType.animateSecondaryModels)
		{
			secondaryModelAnim.AddClip(animationClip, animationClip.name);
			secondaryModelAnim.Play(animationClip.name);
		}
		else if(looping && firstPlay)
		{
			// A looping clip is added and started once per reset; later passes return without
			// touching it.
			animationNode.AddClip(animationClip, animationClip.name);
			animationNode.Play(animationClip.name);
			firstPlay = false;
		}
		else if(!looping)
		{
			animationNode.AddClip(animationClip, animationClip.name);
			animationNode.Play(animationClip.name);
		}
	}

	void shootGuns()
	{
		for(int i = 0; i < guns.Count; i++)
		{
			guns[i].shootOnce();
		}
	}

	/// <summary>
	/// Rebuilds the boss's geometry. The swap animation is stopped and its frames cleared, then
	/// each model is attached. After that the swapper re-prepares its models, the collider is refit
	/// to the new geometry, and the animation restarts. Both components are looked up on the boss's
	/// own GameObject.
	/// </summary>
	void changeTheModels(EnemyBossController bossController)
	{
		ModelSwapAnimation modelSwapper = bossController.gameObject.GetComponent<ModelSwapAnimation>();
		modelSwapper.stopAnimation();

		EnemyController controller = bossController.gameObject.GetComponent<EnemyController>();

		modelSwapper.clearFrames();

		for(int i = 0; i < models.Count; i++)
		{
			controller.attachGeometry(models[i]);
		}
		modelSwapper.prepModels();
		controller.updateCollider();
		modelSwapper.startAnimation();
	}

	void swapSecondaryModels()
	{
		// Needs two or more entries: the first is hidden and the second shown. Any further entries
		// are ignored, and a list with fewer than two does nothing.
		if(secondaryModelsToSwap.Count > 1)
		{
			secondaryModelsToSwap[0].SetActive(false);
			secondaryModelsToSwap[1].SetActive(true);
		}
		
	}


	void playSound(EnemyBossController bossController)
	{
		if(looping)
		{
			// stop the last looped source if still playing
			StopLoopingSound(bossController);


			if(!string.IsNullOrEmpty(soundKey))
			{
				// Setting startedLoopedAudioThisStep makes StopLoopingSound leave this source
				// alone until bossSequencer clears the flag when the next health phase begins.
				bossController.currentSequencedLoopedAudioSource = SoundController.instance.playEnemyLoopEvent(soundKey);
				bossController.startedLoopedAudioThisStep = true;
			}
		}
		else
		{


			if(!string.IsNullOrEmpty(soundKey))
			{
				SoundController.instance.playBossActionEvent(soundKey);
			}
		}
	}

	void StopLoopingSound(EnemyBossController bossController)
	{
		// Stops and forgets the controller's looped source only when one exists and no loop has
		// been started since the flag was last cleared.
		if(!bossController.startedLoopedAudioThisStep && bossController.currentSequencedLoopedAudioSource)
		{
			bossController.currentSequencedLoopedAudioSource.stopSource();
			bossController.currentSequencedLoopedAudioSource = null;
		}
	}
}
