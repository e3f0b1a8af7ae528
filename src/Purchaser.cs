/*
 * Runs Unity IAP for four consumable products. It registers them and initializes the store, copies
 * localized prices into SaveScript.Singleton, starts purchases from UI buttons and reports results
 * to the MenuScript on "Main Camera". Unity IAP answers Initialize with OnInitialized, which
 * stores the shared static controller and pulls prices, or with OnInitializeFailed, which retries.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;


//IAP by https://docs.unity3d.com/Manual/UnityIAPSettingUp.html

public class Purchaser : MonoBehaviour, IStoreListener
{

	/// <summary>
	/// These are static and set only in OnInitialized, so every Purchaser shares one store;
	/// IsInitialized checks that both are non-null.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	public static string GemSmall = "com.melritia.streetlines.scooter.gemsmall";
	public static string GemMedium = "com.melritia.streetlines.scooter.gemmedium";
	public static string GemBig = "com.melritia.streetlines.scooter.gembig";
	public static string PromoPack = "com.melritia.streetlines.scooter.startpack";

	int InitializeCount;

	void Start()
	{
		if (m_StoreController == null)
		{
			InitializePurchasing();
		}
	}

	public void InitializePurchasing()
	{
		
		if (IsInitialized())
		{
			return;
		}

		// Each product is registered as consumable under its store ID, and Initialize reports back
		// through this object's IStoreListener callbacks.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(), new IPurchasingModule[0]);

		builder.AddProduct(GemSmall, ProductType.Consumable);
		builder.AddProduct(GemMedium, ProductType.Consumable);
		builder.AddProduct(GemBig, ProductType.Consumable);
		builder.AddProduct(PromoPack, ProductType.Consumable);

		UnityPurchasing.Initialize(this, builder);
	}


	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Copies display strings for all four products and numeric prices for the three gem packs into
	/// SaveScript, then has the menu refresh its labels when a "Main Camera" object exists.
	/// </summary>
	public void GetPrices()
	{

		if (!IsInitialized())
		{
			return;
		}

		SaveScript.Singleton.IAPPrice1 = m_StoreController.products.WithID(GemSmall).metadata.localizedPriceString;
		SaveScript.Singleton.IAPPrice2 = m_StoreController.products.WithID(GemMedium).metadata.localizedPriceString;
		SaveScript.Singleton.IAPPrice3 = m_StoreController.products.WithID(GemBig).metadata.localizedPriceString;
		SaveScript.Singleton.IAPPrice4 = m_StoreController.products.WithID(PromoPack).metadata.localizedPriceString;

		SaveScript.Singleton.IAPPrice1Dec = (float)m_StoreController.products.WithID(GemSmall).metadata.localizedPrice;
		SaveScript.Singleton.IAPPrice2Dec = (float)m_StoreController.products.WithID(GemMedium).metadata.localizedPrice;
		SaveScript.Singleton.IAPPrice3Dec = (float)m_StoreController.products.WithID(GemBig).metadata.localizedPrice;

		GameObject mc = GameObject.Find("Main Camera");
		if (mc)
		{
			mc.GetComponent<MenuScript>().SetIAPPrices();
		}
	}



	//UI EVENTS!!!!!
	public void BuySmallGem()
	{
		BuyProductID(GemSmall);
	}

	public void BuyMediumGem()
	{
		BuyProductID(GemMedium);
	}

	public void BuyBigGem()
	{
		BuyProductID(GemBig);
	}

	public void BuyStartPack()
	{
		BuyProductID(PromoPack);
	}



	/// <summary>
	/// Starts a store purchase only when the store is ready and the product exists and is
	/// available; otherwise nothing is started.
	/// </summary>
	void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				//Buy FAIL
			}
		}
		else
		{
		}
	}

	public void RestorePurchases()
	{
		
		if (!IsInitialized())
		{
			return;
		}

		// Restore is attempted only on iOS and macOS players, through the Apple extension, and its
		// result is ignored.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{

			IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions((result) => {});
		}
		else
		{
			
		}
	}


	/// <summary>
	/// Both references are stored first so that IsInitialized is true when GetPrices reads
	/// products.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		GetPrices();
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// InitializeCount is per instance and allows up to 20 retries; after that the store stays
		// uninitialized and buy and price calls return early.
		if (InitializeCount < 20)
		{
			InitializeCount++;
			InitializePurchasing();
		}
	}


	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		
		// Maps the purchased ID to a pack number for BoughtGems: small 1, medium 2, big 3 and
		// promo pack 4. An unknown ID grants nothing.
		GameObject mc = GameObject.Find("Main Camera");

		if (String.Equals(args.purchasedProduct.definition.id, GemSmall, StringComparison.Ordinal))
		{
			mc.GetComponent<MenuScript>().BoughtGems(1);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, GemMedium, StringComparison.Ordinal))
		{
			mc.GetComponent<MenuScript>().BoughtGems(2);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, GemBig, StringComparison.Ordinal))
		{
			mc.GetComponent<MenuScript>().BoughtGems(3);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, PromoPack, StringComparison.Ordinal))
		{
			mc.GetComponent<MenuScript>().BoughtGems(4);
		}
		// Returning Complete tells Unity IAP the purchase has been handled.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		string FailedText = string.Format("PurchaseFailed: PurchaseFailureReason: {0}", failureReason);
		GameObject mc = GameObject.Find("Main Camera");
		mc.GetComponent<MenuScript>().IAPFailed(FailedText);
	}


}
