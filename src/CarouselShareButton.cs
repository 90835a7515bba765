/*
 * Shows or hides a share button as the character selection changes, and when pressed starts a
 * share: it labels the share camera with the chosen item's localized name and collection progress,
 * starts play on the relevant controller, and waits for a fit-out completion notification before
 * snapping the photo. A oneShot flag ignores repeat presses until the panel moves in again.
 */
using UnityEngine;

public class CarouselShareButton : MonoBehaviour 
{
	public GameObject shareButtonObject;
	public bool alwaysActivate;

	void Start()
	{
		// Registered once in Start, so the button's visibility follows every selection change for
		// the object's lifetime.
		NotificationServer.instance.addObserver(gameObject, "CharacterSelectionDidChangeNotification", selectionChanged);
	}

	public void panelWillMoveIn()
	{
		if(alwaysActivate)
		{
			shareButtonObject.SetActive(true);
		}
		else
		{
			shareButtonObject.SetActive(false);
		}

		// Re-arms sharing; each shareButtonWasPressed variant sets oneShot and returns early until
		// this runs.
		oneShot = false;
	}

	CarouselItemSlot theItem;

	void selectionChanged(object note)
	{
		// Kept so the carousel's share can label the photo with the last selection; stays null
		// until a selection change arrives.
		theItem = note as CarouselItemSlot;
		
		if(theItem.isUnlocked())
		{
			shareButtonObject.SetActive(true);
		}
		else
		{
			shareButtonObject.SetActive(false);
		}

		// The random slot never shows the button, overriding the unlocked result just applied.
		if(theItem.itemIdKey == "goodguy_random")
		{
			shareButtonObject.SetActive(false);
		}

	}

	bool oneShot;

	public void shareButtonWasPressed()
	{
		if(oneShot)
			return;

		oneShot = true;

		CharacterSelectionController theController = GameObject.FindObjectOfType<CharacterSelectionController>();
		// Falls back to the controller's current ID when no selection notification has arrived
		// yet.
		shareStart(theItem == null ? theController.currentSelectedID() : theItem.itemIdKey);
		theController.playButtonWasPressed();
	}

	public void shareButtonWasPressedFromDetailPage()
	{
		if(oneShot)
			return;
		
		oneShot = true;
		
		CharacterDetailController theController = GameObject.FindObjectOfType<CharacterDetailController>();
		shareStart(theController.currentItemID);
		theController.playButtonWasPressed();
	}
	
	public void shareButtonWasPressedFromUnlockPage()
	{
		if(oneShot)
			return;
		
		oneShot = true;
		
		UnlockDisplayController theController = GameObject.FindObjectOfType<UnlockDisplayController>();
		shareStart(theController.currentItemID);
		theController.playButtonWasPressed();
	}


	void shareStart(string itemID)
	{
		CarouselShareCameraController shareCamera  = GameObject.FindObjectOfType<CarouselShareCameraController>();

		if(shareCamera == null)
			return;

		shareCamera.shareLabel.text = LocalizationController.stringForKey(itemID);
		
		shareCamera.shareProgressLabel.text = VendingItemController.characterCollectionProgression();
		
		// The photo waits for the fit-out to finish; takePhoto removes this observer, so each
		// share snaps once.
		NotificationServer.instance.addObserver(gameObject, "ShowFitoutDidCompleteNotification", takePhoto);
	}

	public void takePhoto()
	{
		NotificationServer.instance.removeObserver(gameObject, "ShowFitoutDidCompleteNotification");

		CarouselShareCameraController shareCamera  = GameObject.FindObjectOfType<CarouselShareCameraController>();

		if(shareCamera == null)
			return;

		shareCamera.snapPhoto();
	}
}
