/*
 * Flies one reward coin in two eased legs, out from its parent to a random point and then onto the
 * wallet, chained through AnimationHelper.lerpMe callbacks; reset returns it hidden to its
 * parent's origin.
 */
using UnityEngine;

/// <summary>
/// A coin or ticket sprite of a reward burst: it flies out from its parent, then to the wallet.
/// </summary>
public class FreeGiftCoin : MonoBehaviour
{
	public float explosionTime = .5f;
	public float returnTime = .6f;
	public float randomDurationTweak = .2f;
	public float explosionRadius = 1f;
	public SoundEventType arriveSound = SoundEventType.coinPickup;

	public void reset()
	{
		StopAllCoroutines();
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(false);
	}

	public void explode(Transform walletTarget, bool playArriveSound, bool hideOnArrival)
	{
		gameObject.SetActive(true);
		StopAllCoroutines();
		transform.localPosition = Vector3.zero;
		Vector3 start = transform.position;
		// The burst point lies in a square of half-width explosionRadius on the x-y plane around
		// the start.
		Vector3 burst = start + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * explosionRadius;
		// The return leg varies per coin: 0.6 plus or minus 0.2 gives 0.4 to 0.8 seconds, never
		// under 0.05.
		float back = Mathf.Max(.05f, returnTime + Random.Range(-randomDurationTweak, randomDurationTweak));
		AnimationHelper.lerpMe(this, explosionTime, AnimationHelper.Instance.easeOut, (lerpValue) =>
		{
			transform.position = Vector3.Lerp(start, burst, lerpValue);
		}, () =>
		{
			AnimationHelper.lerpMe(this, back, AnimationHelper.Instance.easeIn, (lerpValue) =>
			{
				// Reads the wallet's position at each step, so a moving wallet is still reached.
				transform.position = Vector3.Lerp(burst, walletTarget.position, lerpValue);
			}, () =>
			{
				if (playArriveSound)
				{
					SoundController.playSoundEvent(arriveSound);
				}
				if (hideOnArrival)
				{
					gameObject.SetActive(false);
				}
			});
		});
	}
}
