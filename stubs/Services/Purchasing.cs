// Stand-in for UnityEngine.Purchasing (Unity IAP): initialises with the configured products; a
// purchase is unpaid (OnPurchaseFailed, PaymentDeclined) unless the test's own call to
// StandInStore.Pay paid for it first, and then it goes to ProcessPurchase. Apple restore answers false.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IPurchasingModule { }

	public interface IStoreExtension { }

	public interface IStoreConfiguration { }

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		readonly List<Product> products;

		internal ProductCollection(List<Product> products)
		{
			this.products = products;
		}

		public Product[] all { get { return products.ToArray(); } }

		public Product WithID(string id)
		{
			return products.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		internal readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();

		ConfigurationBuilder() { }

		/// <summary>
		/// The modules are ignored, so no store module stands behind the builder.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			// Only the Google Play configuration exists here and any other type throws, unlike
			// Unity IAP, whose standard module also gives the Apple and other store
			// configurations.
			if (googlePlay is T) return (T)(object)googlePlay;
			throw new ArgumentException("No store configuration of type " + typeof(T).Name);
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}

	class GooglePlayConfiguration : IGooglePlayConfiguration
	{
		public string PublicKey;

		public void SetPublicKey(string key)
		{
			PublicKey = key;
		}
	}

	class AppleExtensions : IAppleExtensions
	{
		public void RestoreTransactions(Action<bool> callback)
		{
			Debug.Log("IAP: restore transactions, nothing to restore");
			// Answers false and replays nothing, where Unity IAP's Apple store restores past
			// purchases through ProcessPurchase.
			if (callback != null) callback(false);
		}
	}

	class ExtensionProvider : IExtensionProvider
	{
		readonly AppleExtensions apple = new AppleExtensions();

		public T GetExtension<T>() where T : IStoreExtension
		{
			if (apple is T) return (T)(object)apple;
			return default(T);
		}
	}

	class StoreController : IStoreController
	{
		readonly IStoreListener listener;
		public ProductCollection products { get; private set; }

		internal StoreController(IStoreListener listener, List<Product> all)
		{
			this.listener = listener;
			products = new ProductCollection(all);
		}

		public void InitiatePurchase(string productId)
		{
			Product product = products.WithID(productId);
			if (product == null)
			{
				Debug.Log("IAP: unknown product " + productId);
				return;
			}
			InitiatePurchase(product);
		}

		public void InitiatePurchase(Product product)
		{
			if (product == null || !product.availableToPurchase || products.WithID(product.definition.id) != product)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			string id = product.definition.id;
			if (!StandInStore.TakePayment(id))
			{
				Debug.Log("IAP: purchase of " + id + " declined, not paid");
				StandInStore.Declined.Add(id);
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.transactionID = Guid.NewGuid().ToString("N");
			Debug.Log("IAP: purchase of " + id + " paid, transaction " + product.transactionID);
			// ProcessPurchase runs before InitiatePurchase returns; a Pending answer only keeps
			// the id out of Completed, and the purchase is never delivered again, unlike Unity
			// IAP, which redelivers it on the next initialisation.
			if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
				StandInStore.Completed.Add(id);
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				Debug.Log("IAP: no products configured");
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			var all = builder.products.Select(d => new Product(d)).ToList();
			Debug.Log("IAP: initialised with " + string.Join(", ", all.Select(p => p.definition.id)));
			// OnInitialized runs before Initialize returns, unlike Unity IAP, which answers later.
			listener.OnInitialized(new StoreController(listener, all), new ExtensionProvider());
		}
	}

	/// <summary>The test side of the store stand-in. Only a test may call Pay.</summary>
	public static class StandInStore
	{
		static readonly Dictionary<string, int> paid = new Dictionary<string, int>();
		/// <summary>Product ids whose purchase went through ProcessPurchase and completed.</summary>
		public static List<string> Completed = new List<string>();
		/// <summary>Product ids whose purchase was declined as unpaid.</summary>
		public static List<string> Declined = new List<string>();

		/// <summary>Pays for one coming purchase of the product.</summary>
		public static void Pay(string productId)
		{
			int n;
			paid.TryGetValue(productId, out n);
			paid[productId] = n + 1;
		}

		internal static bool TakePayment(string productId)
		{
			int n;
			if (!paid.TryGetValue(productId, out n) || n <= 0) return false;
			paid[productId] = n - 1;
			return true;
		}

		public static void Reset()
		{
			paid.Clear();
			Completed = new List<string>();
			Declined = new List<string>();
		}
	}
}
