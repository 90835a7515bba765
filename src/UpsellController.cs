/*
 * Decides whether to offer the starter pack or the new pilot pack, and stages the offer.
 * showUpsell hides both preview objects and asks pickUpsell to choose. On success it turns on the
 * upsell camera, posts a terrain change with its light rig, plays the particle burst and sound,
 * clears the other panels and shows the drop panel and the chosen pack panel. pickUpsell tries the
 * starter pack first. Each pack needs internet, a ready biller, the pack not owned, no more than
 * three showings and few of its items already owned. hideUpsell turns everything off again and
 * returns to the fit-out screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpsellController : MonoBehaviour
{
	public Camera upsellCam;

	public string lightRigKey;

	public ParticleSystem partyBomb;

	public GameObject newPilotGameobject;

	public GameObject starterGameobject;

	public SoundEventType partySound;

	public string upsellItemKey = "itempack_xmas_2015";

	public string starterItemKey = "itempack_xmas_2015";

	/// <summary>
	/// Set by pickUpsell and read by showUpsell, so it always names the pack chosen in the same
	/// showUpsell call.
	/// </summary>
	private string upsellPanel = string.Empty;

	private void Awake()
	{
		this.upsellCam.gameObject.SetActive(false);
		this.newPilotGameobject.SetActive(false);
		this.starterGameobject.SetActive(false);
	}

	public void hideUpsell()
	{
		this.upsellCam.gameObject.SetActive(false);
		this.newPilotGameobject.SetActive(false);
		this.starterGameobject.SetActive(false);
		GameController.instance.showFitOutScreen();
	}

	public void showUpsell()
	{
		MDebug.LogLtBlue("SHOW UPSELL", null);
		this.newPilotGameobject.SetActive(false);
		this.starterGameobject.SetActive(false);
		// When neither pack qualifies, the only change is that both previews stay hidden.
		if (!this.pickUpsell())
		{
			return;
		}
		this.upsellCam.gameObject.SetActive(true);
		NotificationServer.instance.postNotification("TerrainDidChangeNotification", this.lightRigKey);
		this.partyBomb.Play(true);
		SoundController.playSoundEvent(this.partySound);
		GameController.instance.moveOutAllPanels();
		GameController.instance.menuController.showPanelWithName("CarouselEventDrop", 0f);
		GameController.instance.menuController.showPanelWithName(this.upsellPanel, 0.45f);
	}

	public bool pickUpsell()
	{
		MDebug.LogLtBlue("pickUpsell", null);
		if (this.shouldShowStarter())
		{
			this.newPilotGameobject.SetActive(false);
			this.starterGameobject.SetActive(true);
			// BroadcastMessage calls startAnimation on every component under the object that has
			// one; DontRequireReceiver stops Unity from reporting an error when none does.
			this.starterGameobject.BroadcastMessage("startAnimation", SendMessageOptions.DontRequireReceiver);
			this.upsellPanel = "StarterPackUpsell";
			return true;
		}
		if (this.shouldShowUpsell())
		{
			this.newPilotGameobject.SetActive(true);
			this.starterGameobject.SetActive(false);
			this.newPilotGameobject.BroadcastMessage("startAnimation", SendMessageOptions.DontRequireReceiver);
			this.upsellPanel = "NewPilotPackUpsell";
			return true;
		}
		return false;
	}

	private bool shouldShowUpsell()
	{
		MDebug.LogLtBlue("shouldShowUpsell", null);
		if (!GameController.instance.internetIsAvailable)
		{
			return false;
		}
		if (!EconomyController.instance.billerIsReady)
		{
			return false;
		}
		if (EconomyController.itemIsUnlocked(this.upsellItemKey))
		{
			return false;
		}
		// The per-pack counter goes up every time the check gets this far, before ownership is
		// counted, so a call that then returns false still uses up a showing. The fourth count (4
		// > 3) and every later one return false.
		int timesShown = EconomyController.incrementPlayerIntForKey("UpsellCounter" + this.upsellItemKey, 1);
		MDebug.LogLtBlue("shouldShowUpsell" + timesShown + " UpsellCounter" + this.upsellItemKey, null);
		if (timesShown > 3)
		{
			return false;
		}
		MDebug.LogPink("SHOULD SHOW UPSELL", null);
		List<string> packItems = EconomyController.instance.itemsInPack(this.upsellItemKey);
		int ownedItemCount = 0;
		for (int i = 0; i < packItems.Count; i++)
		{
			if (EconomyController.itemIsUnlocked(packItems[i]))
			{
				ownedItemCount++;
			}
		}
		// Offered while at most three of the pack's items are owned: 3 owned gives true, 4 gives
		// false.
		return ownedItemCount <= 3;
	}

	private bool shouldShowStarter()
	{
		MDebug.LogLtBlue("shouldShowStarter", null);
		if (!GameController.instance.internetIsAvailable)
		{
			return false;
		}
		if (!EconomyController.instance.billerIsReady)
		{
			return false;
		}
		MDebug.Log("ITEM US UNLOCKED: " + EconomyController.itemIsUnlocked(this.starterItemKey), null);
		MDebug.Log("ITEM US UNLOCKED: " + this.starterItemKey, null);
		if (EconomyController.itemIsUnlocked(this.starterItemKey))
		{
			return false;
		}
		// Each time the starter check reaches this point it uses up a starter showing, and when it
		// fails, pickUpsell runs the pilot-pack check next, which then counts a pilot showing too.
		int timesShown = EconomyController.incrementPlayerIntForKey("UpsellCounter" + this.starterItemKey, 1);
		if (timesShown > 3)
		{
			return false;
		}
		List<string> packItems = EconomyController.instance.itemsInPack(this.starterItemKey);
		int ownedItemCount = 0;
		for (int i = 0; i < packItems.Count; i++)
		{
			if (EconomyController.itemIsUnlocked(packItems[i]))
			{
				ownedItemCount++;
			}
		}
		// The starter rule is stricter than the pilot rule: only 0 or 1 owned items still qualify.
		return ownedItemCount <= 1;
	}
}
