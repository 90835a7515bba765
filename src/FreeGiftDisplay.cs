/*
 * Runs the free gift sequence. openGift plays sounds while the box waits, shakes and grows, then
 * picks a coin amount, posts the wallet preview and banner, and hands the amount to explodeCoins.
 * explodeCoins bursts pooled FreeGiftCoin sprites and holds the amount in pendingCoins until a
 * delay matching the longest flight credits it. show, hide and each new burst first credit any
 * amount still pending, and crediting zeroes it, so a later credit cannot pay it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ellavex;

/// <summary>
/// The free gift box: when activated it shakes, grows and bursts into coins, which are credited
/// to the wallet when the burst lands (or when the display is hidden first).
/// </summary>
public class FreeGiftDisplay : MonoBehaviour
{
	public GameObject displayRoot;
	public Transform giftBox;
	public FreeGiftCoin coinPrefab;
	public Transform coinParent;
	public Transform walletTarget;
	public int coinCount = 30;

	public int minGiftCoins = 20;
	public int maxGiftCoins = 60;

	public float holdTime = .3f;
	public float shakeTime = .8f;
	public float shakeAmount = 10f;
	public float expandTime = .3f;
	public float expandScale = 1.5f;

	private List<FreeGiftCoin> coins = new List<FreeGiftCoin>();
	private Vector3 boxScale = Vector3.one;
	private int pendingCoins;

	void Awake()
	{
		// Saved before any animation, so show can restore the box after it has been scaled up.
		boxScale = giftBox.localScale;
		hide();
	}

	public void show(bool withGiftBox)
	{
		StopAllCoroutines();
		creditPendingCoins();
		displayRoot.SetActive(true);
		giftBox.localScale = boxScale;
		giftBox.localEulerAngles = Vector3.zero;
		giftBox.gameObject.SetActive(withGiftBox);
		resetCoins();
	}

	public void hide()
	{
		StopAllCoroutines();
		creditPendingCoins();
		resetCoins();
		displayRoot.SetActive(false);
	}

	public void activateFreeGift()
	{
		StopAllCoroutines();
		StartCoroutine(openGift());
	}

	IEnumerator openGift()
	{
		SoundController.playSoundEvent(SoundEventType.freeGiftActivateEvent);
		yield return new WaitForSeconds(holdTime);

		SoundController.playSoundEvent(SoundEventType.freeGiftShakeEvent);
		for (float t = 0; t < shakeTime; t += Time.deltaTime)
		{
			// The wobble grows linearly: halfway through a 0.8 second shake its peak is 5 of the
			// 10 degrees.
			giftBox.localEulerAngles = new Vector3(0, 0, Mathf.Sin(t * 40f) * shakeAmount * (t / shakeTime));
			yield return null;
		}
		giftBox.localEulerAngles = Vector3.zero;

		SoundController.playSoundEvent(SoundEventType.freeGiftExpandEvent);
		for (float t = 0; t < expandTime; t += Time.deltaTime)
		{
			giftBox.localScale = boxScale * Mathf.Lerp(1f, expandScale, t / expandTime);
			yield return null;
		}

		SoundController.playSoundEvent(SoundEventType.freeGiftExplodeEvent);
		giftBox.gameObject.SetActive(false);

		// Range's integer maximum is exclusive, so the +1 makes maxGiftCoins possible.
		int amount = Random.Range(minGiftCoins, maxGiftCoins + 1);
		MDebug.LogGreen("FREE GIFT OF " + amount + " COINS");
		EconomyController.instance.soonToBeGiftWalletAmount = EconomyController.playerWallet() + amount;
		NotificationServer.instance.postNotification("FreeGiftWasCollectedNotification");
		SoundController.playSoundEvent(SoundEventType.freeGiftBannerSound);
		GameController.instance.menuController.showFreeGiftMoneyBanner(amount);
		explodeCoins(amount);
	}

	/// <summary>
	/// Bursts the ad reward's coins; the caller has already set the wallet preview.
	/// </summary>
	public void onlyExplodeCoinsForAdReward(int amount)
	{
		explodeCoins(amount);
	}

	void explodeCoins(int amount)
	{
		creditPendingCoins();
		pendingCoins = amount;
		if (coins.Count == 0)
		{
			// Coins are created once, on the first burst, and reused after that.
			for (int i = 0; i < coinCount; i++)
			{
				coins.Add(Instantiate(coinPrefab, coinParent, false));
			}
		}
		resetCoins();

		// Example: with 30 coins, 60 gives 5 + 59 × 25 / 249 ≈ 10.9, so 10 coins fly; 250 or more
		// uses all of them.
		int count = amount < 5 ? amount : (int)MathfExtensions.MapClamped(amount, 1, 250, 5, coins.Count);
		for (int i = 0; i < count; i++)
		{
			// Only the first coin plays the arrival sound.
			coins[i].explode(walletTarget, i == 0, true);
		}
		// Waits the longest flight a coin copied from the prefab can take: explosionTime plus
		// returnTime plus the largest tweak.
		AnimationHelper.playAfterDelay(this, coinPrefab.explosionTime + coinPrefab.returnTime + coinPrefab.randomDurationTweak, creditPendingCoins);
	}

	void creditPendingCoins()
	{
		if (pendingCoins == 0)
		{
			return;
		}
		EconomyController.incrementWallet(pendingCoins);
		pendingCoins = 0;
	}

	void resetCoins()
	{
		for (int i = 0; i < coins.Count; i++)
		{
			coins[i].reset();
		}
	}
}
