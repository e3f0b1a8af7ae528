// Stand-in for the store (UnityEngine.Purchasing), a billing stand-in: Initialize answers OnInitialized
// with the builder's products; a product's price comes from the stand-in's catalog, empty by default (then
// its price string is "" and it can't be bought). Every purchase answers unpaid (OnPurchaseFailed) unless a
// test's own call to PayNextPurchase has set the next one paid. Apple's restore finds nothing to restore.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable, NonConsumable, Subscription
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable, NoProductsAvailable, AppNotKnown
	}

	public enum PurchaseProcessingResult
	{
		Complete, Pending
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public class ProductDefinition
	{
		public string id;
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
		public decimal localizedPrice;
	}

	public class Product
	{
		public ProductDefinition definition;
		public bool availableToPurchase => UnityPurchasing.TryPrice(definition.id, out decimal _);

		public ProductMetadata metadata
		{
			get
			{
				bool priced = UnityPurchasing.TryPrice(definition.id, out decimal price);
				return new ProductMetadata { localizedPrice = price, localizedPriceString = priced ? "$" + price.ToString("0.00", CultureInfo.InvariantCulture) : "" };
			}
		}
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly ProductCollection products = new ProductCollection();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.all.Add(new Product { definition = new ProductDefinition { id = id } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		internal static readonly Dictionary<string, decimal> Catalog = new Dictionary<string, decimal>();
		static bool payNext;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store { listener = listener, products = builder.products };
			listener.OnInitialized(store, store);
		}

		// The stand-in's own: puts a price in the catalog (a product id, or its last part after a dot).
		public static void SetPrice(string product, decimal price) => Catalog[product] = price;

		internal static bool TryPrice(string id, out decimal price) => Catalog.TryGetValue(id, out price) || Catalog.TryGetValue(id.Substring(id.LastIndexOf('.') + 1), out price);

		// The stand-in's own, for a test's call only: the next purchase is paid.
		public static void PayNextPurchase() => payNext = true;

		internal static void Reset()
		{
			Catalog.Clear();
			payNext = false;
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(Product product)
			{
				if (payNext)
				{
					payNext = false;
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
					return;
				}
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

			public void RestoreTransactions(Action<bool> callback)
			{
				Engine.Log("Store: restore asked, nothing to restore");
				callback(true);
			}
		}
	}
}
