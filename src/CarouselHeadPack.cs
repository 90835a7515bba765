/*
 * A carousel slot for a head pack. updateHeadDisplay caches the localized name that
 * updateInfoFields later writes, so it has to run first for the name to show. The info button
 * opens a pilot info panel, and the action button closes it and then buys. Selecting the slot
 * starts animations under its mount point, records its item ID in the environment and reports the
 * change upward.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarouselHeadPack : CarouselItemSlot {

	public string appearBeforeHead;

	string nameString;

	public override void updateHeadDisplay(){

		nameString = LocalizationController.stringForKey (itemIdKey);
	}

	public override void updateInfoFields(
	Text nameField,
	Text specialInfoField,
	GameObject linkButton,
	Text creditsLabel,
	GameObject creditsButton,
	Image itemNameSlug
	){

		nameField.text = nameString;
		specialInfoField.text = string.Empty;
	}

	public override void infoButtonWasPressed(VendingItemController controller){
		base.infoButtonWasPressed (controller);
		GameController.instance.showPanelWithName("NewPilotInfoPanel", 0.1f);
	}

	public override void infoActionButtonWasPressed(VendingItemController controller){
		infoActionBackButtonWasPressed (controller);
		controller.purchaseItem (this);
	}

	public override void infoActionBackButtonWasPressed(VendingItemController controller){

		base.infoActionBackButtonWasPressed (controller);
		GameController.instance.hidePanelWithName ("NewPilotInfoPanel");
	}

	public override void carouselSlotWasSelected(){

		mountPoint.BroadcastMessage("startAnimation", SendMessageOptions.DontRequireReceiver);
		EnvironmentController.addEnvironmentValueForKey (itemIdKey, "CarouselHeadPackItemID");
		SendMessageUpwards ("carouselSelectionDidChange", this);
	}

	public void workOutCharacterBlock(string itemIdKey){

		CharacterMeta meta = SpecialCharacterController.instance.getCharacterInfo (itemIdKey);

		if (meta != null) {
			// characterBlock is left unchanged when no character info exists for the key.
			headMeta.characterBlock = meta.characterBlock;
		} 

	}
}
