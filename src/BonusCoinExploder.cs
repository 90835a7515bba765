/*
 * explodeCoins, explodeHealth and explodeXP each start the shared burst coroutine. explodeTickets
 * uses ticketExplosion when one is assigned and falls back to burst otherwise. burst takes pieces
 * from the ObjectFactory pool, sends each one on its own AnimationHelper lerp, and gives it back
 * to the pool when that lerp ends.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Reward bursts: coins, tickets, hearts and XP fly from a point toward the wallet in front of
/// the exploder's camera, which renders into displayTexture for the UI overlays (tickets through
/// its TicketExplosionController). Coins given through it are paid into the wallet here; tickets
/// and XP are paid by the callers.
/// </summary>
public class BonusCoinExploder : MonoBehaviour
{
	public Camera exploderCamera;
	public RenderTexture displayTexture;
	public Transform walletTarget;
	public TicketExplosionController ticketExplosion;
	public GameObject coinPrefab;
	public GameObject ticketPrefab;
	public GameObject healthPrefab;
	public GameObject xpPrefab;
	public string xpPanelName = "BonusXPBanner";
	public int maxPieces = 30;
	public float flightTime = 1f;
	public float spread = 3f;
	public float depth = 10f;
	public int lastXPAmount;

	private static readonly Vector3 screenCenter = new Vector3(0.5f, 0.5f, 0f);

	void Start()
	{
		if (displayTexture == null) {
			// A texture is made here when none was assigned, and only then is the camera pointed
			// at it, so the camera still has a target.
			displayTexture = new RenderTexture(512, 512, 16, RenderTextureFormat.ARGB32);
		}
		if (exploderCamera != null) {
			exploderCamera.targetTexture = displayTexture;
		}
		if (ticketExplosion != null) {
			ticketExplosion.setup();
		}
	}

	public void explodeCoins(int amount)
	{
		// The wallet is credited at once, before any piece flies; the pieces only show the
		// payment.
		EconomyController.incrementWallet(amount);
		SoundController.playSoundEvent(SoundEventType.individualCoinSound);
		StartCoroutine(burst(coinPrefab, amount, screenCenter, null));
	}

	public void explodeCoinsWithAmountDisplayAndContinue(int amount)
	{
		GameController.instance.menuController.showBonusMoneyBanner(amount);
		explodeCoins(amount);
	}

	public void explodeHealth(int amount, Vector3 viewportPosition)
	{
		StartCoroutine(burst(healthPrefab, amount, viewportPosition, null));
	}

	public void explodeTickets(int amount, Action onDone)
	{
		if (ticketExplosion == null) {
			StartCoroutine(burst(ticketPrefab, amount, screenCenter, () => {
				if (onDone != null) {
					onDone();
				}
				NotificationServer.instance.postNotification("PlayerGoldenTicketsDidChange", null);
			}));
			return;
		}
		// reset runs before explodeComplete is replaced. This completion only calls onDone and,
		// unlike the fallback path, posts no notification.
		ticketExplosion.reset();
		ticketExplosion.explodeComplete = () => {
			if (onDone != null) {
				onDone();
			}
		};
		ticketExplosion.StartCoroutine(ticketExplosion.explodeTickets(amount));
	}

	public void explodeXP(int amount)
	{
		lastXPAmount = amount;
		GameController.instance.menuController.showPanelWithName(xpPanelName);
		StartCoroutine(burst(xpPrefab, amount, screenCenter, null));
	}

	private IEnumerator burst(GameObject prefab, int amount, Vector3 viewportPosition, Action onDone)
	{
		if (prefab != null && exploderCamera != null) {
			// The z of the viewport position is replaced by depth, so pieces start depth units in
			// front of the camera; screenCenter (0.5, 0.5) is the middle of the view.
			Vector3 from = exploderCamera.ViewportToWorldPoint(new Vector3(viewportPosition.x, viewportPosition.y, depth));
			// When there is no wallet target, to equals from, so each piece flies out to its mid
			// point and comes back.
			Vector3 to = walletTarget != null ? walletTarget.position : from;
			// The piece count is capped: 100 coins with maxPieces 30 shows 30 pieces, and an
			// amount of zero or less shows none.
			for (int i = 0; i < Mathf.Min(amount, maxPieces); i++) {
				GameObject piece = ObjectFactory.instance.pooledObject(prefab);
				piece.transform.parent = transform;
				Vector3 mid = from + UnityEngine.Random.insideUnitSphere * spread;
				AnimationHelper.lerpMe(this, flightTime * UnityEngine.Random.Range(0.8f, 1.2f), (float t) => {
					// The nested lerps trace a quadratic Bézier curve through mid. At t = 0.5 the
					// position is 0.25·from + 0.5·mid + 0.25·to.
					piece.transform.position = Vector3.Lerp(Vector3.Lerp(from, mid, t), Vector3.Lerp(mid, to, t), t);
				}, () => ObjectFactory.instance.returnPooledObject(piece));
			}
		}
		// Flights last up to 1.2 × flightTime, so the wait covers the slowest piece; for 1 second
		// that is 1.2 seconds. onDone still runs when nothing flew.
		yield return new WaitForSeconds(flightTime * 1.2f);
		if (onDone != null) {
			onDone();
		}
	}
}
