// Stand-in for Unity IAP (UnityEngine.Purchasing): lists the products, declines unpaid purchases; only tests approve.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum Result { True, False }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
	}

	public class ProductMetadata
	{
		/// <summary>
		/// In this stub every product shows this fixed price; Unity IAP fills it from the store.
		/// </summary>
		public string localizedPriceString = "$0.99";
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase = true;
		public string receipt;
	}

	public class ProductCollection
	{
		internal List<Product> all = new List<Product>();

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;

		public PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal ProductCollection products = new ProductCollection();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		internal static Store store;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			store = new Store { products = builder.products, listener = listener };
			// The store account remembers approved purchases for this process: their receipts come back at the next launch.
			foreach (Product p in store.products.all) StoreTestHooks.receipts.TryGetValue(Application.persistentDataPath + p.definition.id, out p.receipt);
			listener.OnInitialized(store, store);
		}
	}

	class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		internal IStoreListener listener;
		public ProductCollection products { get; set; }

		public void InitiatePurchase(Product product)
		{
			// In this stub every purchase fails with PaymentDeclined; Unity IAP opens the store's
			// payment flow.
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		public T GetExtension<T>()
		{
			return (T)(object)this;
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			// In this stub this reports success at once and replays nothing; Unity IAP sends
			// restored purchases through ProcessPurchase.
			callback(true);
		}
	}

	public class SubscriptionInfo
	{
		internal Result subscribed;

		public Result isSubscribed()
		{
			return subscribed;
		}
	}

	public class SubscriptionManager
	{
		Product product;

		public SubscriptionManager(Product product, string intro_json)
		{
			this.product = product;
		}

		public SubscriptionInfo getSubscriptionInfo()
		{
			// In this stub any receipt counts as subscribed, with no expiry check.
			return new SubscriptionInfo { subscribed = product.receipt != null ? Result.True : Result.False };
		}
	}

	// Test-only: nothing in the game or the host calls this; a test approves a purchase as if paid.
	public static class StoreTestHooks
	{
		// The device's store account while this process runs (its save folder and product id), never written to disk.
		internal static readonly Dictionary<string, string> receipts = new Dictionary<string, string>();

		public static PurchaseProcessingResult ApprovePurchase(string productId)
		{
			Product product = UnityPurchasing.store.products.WithID(productId);
			product.receipt = "{\"Store\":\"test\",\"TransactionID\":\"" + productId + "\"}";
			receipts[Application.persistentDataPath + productId] = product.receipt;
			return UnityPurchasing.store.listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}
}
