/*
 * Each time the object is enabled, picks one clip from AnimationsToPlay at random and plays it.
 */
using UnityEngine;

public class AnimationSwapper : MonoBehaviour {
	public AnimationClip[] AnimationsToPlay;

	public Animation myAnimation;

	void OnEnable () {
		int animationtoselect = Random.Range(0, AnimationsToPlay.Length);
		myAnimation.clip = AnimationsToPlay[animationtoselect];
		myAnimation.Play();
	}
}
