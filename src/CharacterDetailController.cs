/*
 * bootstrap finds the carousel selector and hides the view. show reads characterSelector, so
 * bootstrap must run first. show then rebuilds the mount around a pooled model of the item, moves
 * the other panels out and posts the selector's light rig key. goBackWasPressed and
 * playButtonWasPressed both hide the view and hand control back; the play button saves the chosen
 * pilot first.
 */
using UnityEngine;
using Ellavex;

/// <summary>
/// Shows one pilot on its own camera with the detail buttons; back returns to where it was opened.
/// </summary>
public class CharacterDetailController : MonoBehaviour
{
	public Camera detailCamera;
	public Transform mountPoint;
	public BackgroundTileAnimator background;

	public string currentItemID;
	public CharacterDetailBackOptions goBackContext;

	private CharacterSelectionController characterSelector;

	public void bootstrap()
	{
		if (characterSelector == null)
		{
			characterSelector = FindObjectOfType<CharacterSelectionController>();
		}
		hide();
	}

	public void hide()
	{
		detailCamera.enabled = false;
		mountPoint.gameObject.SetActive(false);
		background.gameObject.SetActive(false);
	}

	public void show(string itemID)
	{
		currentItemID = itemID;
		background.gameObject.SetActive(true);
		background.placeAndSize();
		mountPoint.DestroyChildren(true);
		// Each show sets the mount to 220 degrees about the vertical axis, so every model starts
		// at the same angle.
		mountPoint.eulerAngles = new Vector3(0f, 220f, 0f);
		mountPoint.gameObject.SetActive(true);
		detailCamera.enabled = true;

		GameObject model = ObjectFactory.instance.pooledObject(itemID);
		model.transform.SetParent(mountPoint);
		model.transform.localPosition = Vector3.zero;
		model.transform.localEulerAngles = Vector3.zero;
		model.transform.localScale = Vector3.one;
		// Every part of the model, inactive ones included because of the true argument, is moved
		// to this object's layer, so parts switched on later match too.
		foreach (Transform part in model.GetComponentsInChildren<Transform>(true))
		{
			part.gameObject.layer = gameObject.layer;
		}

		GameController.instance.logoMover.moveOut();
		GameController.instance.moveOutAllPanels();
		GameController.instance.menuController.showPanelWithName("CharacterDetailButtons", 0f);
		NotificationServer.instance.postNotification("TerrainDidChangeNotification", characterSelector.lightRigKey);
	}

	public void goBackWasPressed()
	{
		hide();
		// goBackContext, set by whoever opened the view, picks the return: unlockDisplay and
		// carousel reopen on the same item, and any other value goes to the fit-out screen.
		if (goBackContext == CharacterDetailBackOptions.unlockDisplay)
		{
			FindObjectOfType<UnlockDisplayController>().show(currentItemID);
		}
		else if (goBackContext == CharacterDetailBackOptions.carousel)
		{
			characterSelector.show(currentItemID);
		}
		else
		{
			GameController.instance.showFitOutScreen(true);
		}
	}

	public void playButtonWasPressed()
	{
		NotificationServer.instance.postNotification("PlayerHeadWillChangeNotification", currentItemID);
		EconomyController.setPlayerStringForKey("character selected", currentItemID);
		// The key is read back from the economy store, so currentCharacterKey matches what was
		// just saved.
		GameController.instance.currentCharacterKey = EconomyController.playerStringForKey("character selected", null);
		GameController.instance.showFitOutScreen(true);
		NotificationServer.instance.postNotification("TerrainLightsNeedUpdateNotification", null);
		hide();
	}
}
