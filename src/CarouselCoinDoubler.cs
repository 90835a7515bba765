/*
 * A carousel slot for the coin doubler: it fills the info fields from localized keys and hides the
 * name slug, shows a dedicated info panel on the info button, and on the action button closes that
 * panel before purchasing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarouselCoinDoubler : CarouselItemSlot {

	public override void updateInfoFields(Text nameField, 
		Text specialInfoField, 
		GameObject linkButton,
		Text creditsLabel, 
		GameObject creditsButton, 
		Image itemNameSlug

	){
		nameField.text = LocalizationController.stringForKey (itemIdKey);
		specialInfoField.text = LocalizationController.stringForKey (secretInfoKey);

		itemNameSlug.enabled = false;
	}

	public override void infoButtonWasPressed(VendingItemController controller){
		base.infoButtonWasPressed (controller);

		GameController.instance.showPanelWithName ("CoinDoublerInfoPanel", 0.1f);
	}

	public override void infoActionButtonWasPressed (VendingItemController controller){
		// Back runs first so the info panel is hidden before purchaseItem runs.
		infoActionBackButtonWasPressed (controller);
		controller.purchaseItem (this);
	}

	public override void infoActionBackButtonWasPressed (VendingItemController controller){

		base.infoActionBackButtonWasPressed (controller);

		GameController.instance.hidePanelWithName ("CoinDoublerInfoPanel");
	}
}
