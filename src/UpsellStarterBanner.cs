/*
 * Starter-pack offer panel with an info toggle. When it moves in it fills the price and the
 * starter info text, then shows the description and info button while hiding the info label. The
 * info button swaps to the info text. Buy closes the upsell, moves the logo out and asks the
 * character selection controller to purchase the pack; skip only closes the upsell.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpsellStarterBanner : MonoBehaviour
{
	public Text packPrice;

	public Text descriptionLabel;

	public Text infoLabel;

	public GameObject infoButton;

	public string itemKey = "itempack_xmas_2015";

	public void panelWillMoveIn()
	{
		this.packPrice.text = EconomyController.priceStringForItem(this.itemKey);
		// The info text is filled now but stays hidden until the info button is pressed.
		this.infoLabel.text = StarterPackPanel.starterPackInfo();
		// Setting all three views each time the panel moves in returns it to the description view,
		// even if info was open last time.
		this.descriptionLabel.gameObject.SetActive(true);
		this.infoButton.SetActive(true);
		this.infoLabel.gameObject.SetActive(false);
	}

	public void buyPackWasPressed()
	{
		UpsellController upsellController = UnityEngine.Object.FindObjectOfType<UpsellController>();
		if (upsellController != null)
		{
			upsellController.hideUpsell();
		}
		GameController.instance.logoMover.moveOut();
		CharacterSelectionController characterSelectionController = UnityEngine.Object.FindObjectOfType<CharacterSelectionController>();
		if (characterSelectionController != null)
		{
			characterSelectionController.purchasePackFromBanner(this.itemKey, null, null);
		}
	}

	public void infoButtonWasPressed()
	{
		// The swap goes one way; only panelWillMoveIn brings the description back.
		this.descriptionLabel.gameObject.SetActive(false);
		this.infoButton.SetActive(false);
		this.infoLabel.gameObject.SetActive(true);
	}

	public void skipPackWasPressed()
	{
		UpsellController upsellController = UnityEngine.Object.FindObjectOfType<UpsellController>();
		if (upsellController != null)
		{
			upsellController.hideUpsell();
		}
	}
}
