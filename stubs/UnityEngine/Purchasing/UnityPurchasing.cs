// Stands in for Unity IAP (UnityEngine.Purchasing): the store answers unpaid; purchases fail and restore finds nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Imitates Unity IAP without a real store. Initialize calls OnInitialized synchronously and
	/// never reports failure, whereas Unity IAP answers asynchronously. Every product costs $0.99
	/// USD, and a purchase succeeds only once for each time StoreStandIn.nextPurchaseSucceeds is
	/// set.
	/// </summary>
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			listener.OnInitialized(new StoreStandIn(listener, builder), new StoreStandIn.Extensions());
		}
	}

	/// <summary>The unpaid store. Only a test sets nextPurchaseSucceeds, which pays for the next purchase alone.</summary>
	public class StoreStandIn : IStoreController
	{
		public static bool nextPurchaseSucceeds;

		IStoreListener listener;
		ProductCollection all = new ProductCollection();

		internal StoreStandIn(IStoreListener listener, ConfigurationBuilder builder)
		{
			this.listener = listener;
			foreach (ProductDefinition d in builder.products)
			{
				all.byId[d.id] = new Product(d, new ProductMetadata("$0.99", 0.99m, "USD"));
			}
		}

		public ProductCollection products { get { return all; } }

		public void InitiatePurchase(string productId)
		{
			Product p = all.WithID(productId);
			if (p != null && nextPurchaseSucceeds)
			{
				nextPurchaseSucceeds = false;
				p.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + Guid.NewGuid() + "\"}";
				listener.ProcessPurchase(new PurchaseEventArgs(p));
				return;
			}
			listener.OnPurchaseFailed(p, p == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PurchasingUnavailable);
		}

		internal class Extensions : IExtensionProvider, IAppleExtensions
		{
			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
			/// <summary>
			/// Restore reports success at once and replays no purchase through ProcessPurchase.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) { callback(true); }
		}
	}
}
