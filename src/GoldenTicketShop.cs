/*
 * Runs the in-app purchase shop for golden ticket packs. bootstrap registers each SKU with
 * EconomyController as a consumable and builds one ShopEntry per SKU in list order. Show and Hide
 * toggle the shop panels and park the carousel share button. BuySKU starts a purchase behind a
 * dark panel. On success, the purchased SKU's items are granted, its entry is refreshed, and half
 * a second later a ticket explosion plays, sized by the count stored in ticketsToAward.
 */
using System.Collections.Generic;
using Ellavex;
using UnityEngine;
using UnityEngine.UI;

public class GoldenTicketShop : SingletonMono<GoldenTicketShop>
{
	public List<ShopSKU> SKUs;
	public Transform entryParent;
	public ShopEntry entryPrefab;
	private List<ShopEntry> entries = new List<ShopEntry>();

	private PanelHelper myPanelHelper;

	public string goldenTicketID = "goldenTicket";
	public RawImage coinExplodeOverlay;
	public GameObject carouselShareButton;

	private bool showing;
	private bool carouselShareButtonWasVisible;
	private int ticketsToAward;

	/// <summary>
	/// Must run before Show or any purchase, because entries is filled only here and Show and
	/// EntryForSKU read it.
	/// </summary>
	public void bootstrap()
	{
		for (int i = 0; i < SKUs.Count; i++)
		{
			EconomyController.instance.addIAP("consumable", SKUs [i].name);
			var entry = Instantiate (entryPrefab, entryParent, false);
			entry.SetSKU (SKUs[i]);
			entries.Add (entry);
		}
	}

	public void Show() {
		coinExplodeOverlay.gameObject.SetActive (false);

		// The overlay is hidden before this guard, so a repeated Show still clears a leftover
		// explosion overlay while leaving the panels as they are.
		if (showing) {
			return; 
		}

		showing = true;
		GameController.instance.hidePanelWithName( "NotEnoughTicketsPanel");
		GameController.instance.showPanelWithName ("GoldenTicketShop", 0);
		GameController.instance.showPanelWithName ("PurpleBackdrop2", 0);

		for (int i = 0; i < entries.Count; i++)
		{
			entries [i].UpdatePriceDisplay ();
		}
		// Keeps the button's own active flag so Hide restores its earlier state instead of forcing
		// it on.
		carouselShareButtonWasVisible = carouselShareButton.activeSelf;
		carouselShareButton.SetActive (false);

		SegmentController.openedGoldenTicketScreen ();
	}

	public void Hide() {
		showing = false;
		coinExplodeOverlay.gameObject.SetActive (false);

		GameController.instance.hidePanelWithName( "GoldenTicketShop");
		GameController.instance.hidePanelWithName( "PurpleBackdrop2");
		carouselShareButton.SetActive (carouselShareButtonWasVisible);
	}

	/// <summary>
	/// Linear search by SKU name that returns the first match, or null when no name matches.
	/// </summary>
	public ShopSKU SKUWithID (string id) {
		for (int i = 0; i < SKUs.Count; i++)
		{
			if (SKUs [i].name == id) {
				return SKUs [i];
			}
		}

		return null;
	}

	public ShopEntry EntryForSKU(ShopSKU sku) {
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries [i].sku == sku) {
				return entries [i];
			}
		}

		return null;
	}


	public void BuySKU (ShopSKU sku) {
		GameController.instance.showPanelWithName ("darkDropTickets", 0);
		coinExplodeOverlay.raycastTarget = true;
		// On success the purchased ID goes to HandleSuccessfulPurchase; the failure callback only
		// opens the error panel.
		EconomyController.instance.inAppPurchase (sku.name, HandleSuccessfulPurchase, (string id) => 
			{
				GameController.instance.showPanelWithName("PurchaseTicketsErrorPanel", 0);
			});
	}


	private void HandleSuccessfulPurchase(string id)
	{
		var sku = SKUWithID (id);

		MDebug.LogLtBlue ("Successfully purchased shop SKU: " + id);

		// Each item is checked against the golden ticket ID and against every special character
		// ID. An item whose ID matches both would award tickets and also unlock the character.
		for (int i = 0; i < sku.items.Count; i++)
		{
			MDebug.Log ("SKU item: " + sku.items [i].itemID +"; count: " + sku.items [i].count);
			if ((sku.items [i].itemID).stringsMatch(goldenTicketID))
			{
				EconomyController.incrementGoldenTickets (sku.items [i].count, "purchased");
				// Holds the count of the last ticket item in the SKU; ShowTicketExplosion reads it
				// after the delay.
				ticketsToAward = sku.items[i].count;

				SegmentController.setPlayerInSegment (PlayerSegment.goldenTicketBuyer);
				SegmentController.purchasedGoldenTicketPack ();
			}

			for (int j = 0; j < SpecialCharacterController.instance.orderedCharacters.Count; j++)
			{
				var character = SpecialCharacterController.instance.orderedCharacters [j];
				if (!(character.characterID).stringsMatch(sku.items [i].itemID))
				{
					continue;
				}

				// Characters that are already unlocked are skipped, so buying again leaves them as
				// they are.
				if (!EconomyController.itemIsUnlocked (character.characterID))
				{
					EconomyController.unlockItem (character.characterID);
				}
			}
		}

		EntryForSKU (sku).UpdatePurchasable ();

		AnimationHelper.playAfterDelay (this, 0.5f, () =>
			{ 
				ShowTicketExplosion();
			} );
	}

	private void ShowTicketExplosion()
	{
		// With no BonusCoinExploder in the scene, only the dark panel is hidden and the reward
		// sound plays; the overlay stays off.
		var exploder = FindObjectOfType<BonusCoinExploder>();
		GameController.instance.hidePanelWithName ("darkDropTickets");
		if (exploder != null)
		{
			coinExplodeOverlay.gameObject.SetActive (true);
			exploder.explodeTickets (ticketsToAward, () =>
				{
					coinExplodeOverlay.gameObject.SetActive (false);
				});
			coinExplodeOverlay.texture = exploder.displayTexture;
		}

		SoundController.playSoundEvent (SoundEventType.ticketReward);
	}
}
