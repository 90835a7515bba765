using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the golden ticket shop: name, price and a buy button for its SKU.
/// </summary>
public class ShopEntry : MonoBehaviour
{
	public ShopSKU sku;
	public Text nameLabel;
	public Text priceLabel;
	public Button buyButton;

	public void SetSKU(ShopSKU theSKU)
	{
		sku = theSKU;
		if (nameLabel != null)
		{
			nameLabel.text = LocalizationController.stringForKey(sku.name);
		}
		buyButton.onClick.AddListener(() => GoldenTicketShop.instance.BuySKU(sku));
		UpdatePriceDisplay();
		UpdatePurchasable();
	}

	public void UpdatePriceDisplay()
	{
		priceLabel.text = EconomyController.priceStringForItem(sku.name);
	}

	/// <summary>
	/// A SKU that holds a character the player already owns can't be bought again.
	/// </summary>
	public void UpdatePurchasable()
	{
		bool purchasable = true;
		for (int i = 0; i < sku.items.Count; i++)
		{
			string itemID = sku.items[i].itemID;
			if (itemID != GoldenTicketShop.instance.goldenTicketID && EconomyController.itemIsUnlocked(itemID))
			{
				purchasable = false;
			}
		}
		buyButton.interactable = purchasable;
	}
}
