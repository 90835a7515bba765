// Stands in for Unity IAP (UnityEngine.Purchasing): the product types the game reads.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Products carry only an id, a type, price metadata, a receipt and availability, and each one
	/// is available to purchase as soon as it is made.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public class ProductDefinition
	{
		public string id;
		public ProductType type;

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
		public decimal localizedPrice;
		public string isoCurrencyCode;

		public ProductMetadata(string priceString, decimal price, string currencyCode)
		{
			localizedPriceString = priceString;
			localizedPrice = price;
			isoCurrencyCode = currencyCode;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
		public bool availableToPurchase { get; internal set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		internal System.Collections.Generic.Dictionary<string, Product> byId = new System.Collections.Generic.Dictionary<string, Product>();

		public Product WithID(string id)
		{
			Product p;
			return id != null && byId.TryGetValue(id, out p) ? p : null;
		}
	}
}
