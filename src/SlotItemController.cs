using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The boost carousel: a vending carousel whose selection is kept under "slot item selected".
/// </summary>
public class SlotItemController : VendingItemController
{
	public List<string> allItemIDs
	{
		get
		{
			if (allItems.Count == 0)
			{
				findAllItems();
			}
			List<string> ids = new List<string>();
			for (int i = 0; i < allItems.Count; i++)
			{
				ids.Add(allItems[i].itemIdKey);
			}
			return ids;
		}
	}

	/// <summary>
	/// The geometry prefab of a boost, or null when there is none.
	/// </summary>
	public GameObject grabGeoForID(string id)
	{
		if (geometryPrefabs == null || id == null)
		{
			return null;
		}
		return geometryWithName(id);
	}

	/// <summary>
	/// The boost slots sit in the scene, so they are found before the carousel is hidden.
	/// </summary>
	public override void bootstrap()
	{
		findAllItems();
		base.bootstrap();
	}

	public override void showPanels()
	{
		GameController.instance.showPanelWithName("CoinsPanel");
		GameController.instance.showPanelWithName("ItemSelectPanelName");
	}

	/// <summary>
	/// An owned boost becomes the one taken into the next run.
	/// </summary>
	public override void playButtonWasPressed()
	{
		if (currentSelection.isUnlocked())
		{
			EconomyController.setPlayerStringForKey(stateKey, currentSelection.itemIdKey);
			NotificationServer.instance.postNotification("UsedBoostWithIDFromUpgradeScreen", currentSelection.itemIdKey);
		}
		hide(true);
	}
}
