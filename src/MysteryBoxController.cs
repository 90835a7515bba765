/*
 * A coroutine rattles the box for shakeTime seconds, then posts QuestGiftWasCollectedNotification
 * and rolls the reward. running blocks a second start until the shake ends. A boost is tried with
 * probability boostChance, and the gift falls back to coins when the loot table returns no ID.
 */
using System.Collections;
using UnityEngine;
using Ellavex;

/// <summary>
/// The game-over quest gift on the MysteryBoxBanner: startMachine (invoked by name) shakes the box
/// open and gives coins or, by chance, a boost from the quest gift loot table.
/// </summary>
public class MysteryBoxController : MonoBehaviour
{
	public Transform box;
	public float shakeTime = 1f;
	public float shakeAmount = 12f;

	public int minGiftCoins = 5;
	public int maxGiftCoins = 25;
	[Range(0f, 1f)]
	public float boostChance = .25f;
	public string chunkedLootTableBoostItem = "quest_gift_boost_item";

	private bool running;

	public void startMachine()
	{
		if (running)
		{
			return;
		}
		running = true;
		StartCoroutine(runMachine());
	}

	IEnumerator runMachine()
	{
		Vector3 boxScale = box.localScale;
		SoundController.playSoundEvent(SoundEventType.mysteryBoxRattle);
		for (float t = 0; t < shakeTime; t += Time.deltaTime)
		{
			// A sine at 40 radians per second swings the z angle between plus and minus
			// shakeAmount degrees.
			box.localEulerAngles = new Vector3(0, 0, Mathf.Sin(t * 40f) * shakeAmount);
			yield return null;
		}
		box.localEulerAngles = Vector3.zero;
		SoundController.playSoundEvent(SoundEventType.mysteryBoxExplode);
		// running is cleared before the reward is given, so from here startMachine can run again.
		running = false;

		NotificationServer.instance.postNotification("QuestGiftWasCollectedNotification");

		string boostID = null;
		if (Random.value < boostChance)
		{
			boostID = LootDropTableController.instance.dropChunkedLoot(chunkedLootTableBoostItem, 1);
		}

		if (!string.IsNullOrEmpty(boostID))
		{
			GameController.instance.questGiftHasUnlockedBoost(boostID);
			GameController.instance.menuController.showOffersFromMysteryMachine();
		}
		else
		{
			// The integer Random.Range excludes its maximum, hence the +1; the defaults give 5 to
			// 25 coins.
			int coins = Random.Range(minGiftCoins, maxGiftCoins + 1);
			GameController.instance.questGiftHasEarntCoins(coins);
			EconomyController.incrementWallet(coins);
		}
		box.localScale = boxScale;
	}
}
