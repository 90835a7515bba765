/*
 * A carousel entry whose info panel offers a purchase. It always shows a fixed gold name with its
 * secret info text and adds its own panel to the base show/hide steps. Its action button restores
 * the carousel UI before asking the controller to buy this item.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarouselTicketDoubler : CarouselItemSlot
{
	public override void updateInfoFields(Text nameField, Text specialInfoField, GameObject linkButton, Text creditsLabel, GameObject creditsButton, Image itemNameSlug)
	{
		nameField.text = "<color=#FEEA00FF>" + LocalizationController.stringForKey("goodguy_missions_goldpiggy") + "</color>";
		specialInfoField.text = LocalizationController.stringForKey(secretInfoKey);
		itemNameSlug.enabled = showAsGoldVariant;
	}
	
	public override void infoButtonWasPressed(VendingItemController controller)
	{
		base.infoButtonWasPressed(controller);
		GameController.instance.showPanelWithName("TicketDoublerInfoPanel", 0.1f);
	}
	
	public override void infoActionButtonWasPressed(VendingItemController controller)
	{
		infoActionBackButtonWasPressed(controller);

		controller.purchaseItem(this, null, null);
	}

	public override void infoActionBackButtonWasPressed(VendingItemController controller)
	{
		base.infoActionBackButtonWasPressed(controller);
		GameController.instance.hidePanelWithName("TicketDoublerInfoPanel");
	}
}
