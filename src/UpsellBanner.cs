/*
 * Panel that offers one purchasable pack. When it moves in it shows the pack's price. Buy closes
 * the upsell, moves the logo out and asks the character selection controller to purchase the pack;
 * skip only closes the upsell. Each controller lookup is null-checked, so a missing controller's
 * step is skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpsellBanner : MonoBehaviour
{
	public Text packPrice;

	public string itemKey = "itempack_xmas_2015";

	public void panelWillMoveIn()
	{
		// The price text is read again each time the panel moves in, not once at start.
		this.packPrice.text = EconomyController.priceStringForItem(this.itemKey);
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

	public void skipPackWasPressed()
	{
		UpsellController upsellController = UnityEngine.Object.FindObjectOfType<UpsellController>();
		if (upsellController != null)
		{
			upsellController.hideUpsell();
		}
	}
}
