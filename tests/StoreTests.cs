/*
 * Checks the gem store through a fake purchasing layer. Prices set before launch, or later through
 * Purchaser.GetPrices, show in the IAP menu, the promo and the special offer. A purchase pays out
 * only when PayNextPurchase primes it, and bought gems persist in the save folder. Restore reaches
 * the store log only on iPhone. LaunchPriced is the shared setup, and passing its returned folder
 * back relaunches on the same save.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
	static string LaunchPriced(string folder = null) => Play.Launch(folder, () =>
	{
		UnityPurchasing.SetPrice("gemsmall", 0.99m);
		UnityPurchasing.SetPrice("gemmedium", 1.99m);
		UnityPurchasing.SetPrice("gembig", 3.99m);
		UnityPurchasing.SetPrice("startpack", 2.49m);
	});

	[Fact]
	public void PricesAndBadgesShowInTheMenuAndThePromo()
	{
		LaunchPriced();
		Play.Click("IAPButtonClick");
		Assert.Equal(new[] { "$0.99", "$1.99", "$3.99" }, new[] { Play.Text("Canvas/IAPMenu/Price1"), Play.Text("Canvas/IAPMenu/Price2"), Play.Text("Canvas/IAPMenu/Price3") });
		Assert.Equal("19%\r\nMORE!", Play.Text("Canvas/IAPMenu/Badge1/Save1"));
		Assert.Equal("39%\r\nMORE!", Play.Text("Canvas/IAPMenu/Badge2/Save2"));

		Play.Click("ShowIAPPromo");
		Assert.Equal("$3.99", Play.Text("Canvas/IAPPromo/Price3"));
		Assert.Equal("39%\r\nMORE!", Play.Text("Canvas/IAPPromo/Badge2/Save2"));
		Play.Click("CloseIAPPromo");
		Assert.False(Play.Active("Canvas/IAPPromo"));
	}

	[Fact]
	public void PricesFilledLaterReachTheMenuThroughGetPrices()
	{
		Play.Launch();
		// These prices are set after launch, so the menu shows them only once GetPrices is
		// clicked. Pack four gets no price, so its field reads Not Available.
		Play.Run("price gemsmall 0.01", "price gemmedium 1.99", "price gembig 0.01", "click SaveScript Purchaser.GetPrices");

		Assert.Equal("$0.01", Play.Text("Canvas/IAPMenu/Price1"));
		// The badge stays at 19% even though packs one and three are now priced at 0.01.
		Assert.Equal("19%\r\nMORE!", Host.Find("Canvas/IAPMenu/Badge1/Save1").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("Not Available", SaveScript.Singleton.IAPPrice4);
	}

	[Fact]
	public void WithoutPricesPacksCannotBeBought()
	{
		Play.Launch();
		for (int pack = 1; pack <= 4; pack++)
		{
			// Payment is primed for every pack, so the Not available title comes from the missing
			// price and not from a declined payment.
			UnityPurchasing.PayNextPurchase();
			Play.Click("IAPBuy", pack);
			Assert.Equal("Not available", Play.Text("Canvas/MessageBox/Title"));
		}
		Assert.Equal(0, Play.Menu.GemCount);
	}

	[Fact]
	public void AnUnpaidPurchaseReportsTheError()
	{
		LaunchPriced();
		// PayNextPurchase is not called here, so the store declines and the failure reason is
		// shown word for word.
		Play.Click("IAPBuy", 2);

		Assert.Equal("Error Occurred", Play.Text("Canvas/MessageBox/Title"));
		Assert.Equal("PurchaseFailed: PurchaseFailureReason: PaymentDeclined", Play.Text("Canvas/MessageBox/Text"));
		Assert.Equal(0, Play.Menu.GemCount);
	}

	[Fact]
	public void APaidPurchaseAddsThePacksGems()
	{
		string folder = LaunchPriced();
		// Gems per pack in IAPBuy order. The running total goes 5, 17, 45, 60 and must match the
		// menu after each buy.
		int[] gems = { 5, 12, 28, 15 };
		int total = 0;
		for (int pack = 1; pack <= 4; pack++)
		{
			UnityPurchasing.PayNextPurchase();
			Play.Click("IAPBuy", pack);
			total += gems[pack - 1];
			Assert.Equal(total, Play.Menu.GemCount);
			Assert.Equal("Purchase Successful", Play.Text("Canvas/MessageBox/Title"));
		}
		Assert.Equal(total, Play.Save.GemsBought);

		// Relaunching on the same folder shows the bought gems were saved.
		LaunchPriced(folder);
		Assert.Equal(total.ToString(), Play.Text("Canvas/Gems"));
	}

	[Theory]
	[InlineData(3, "x5 - $0.99", 5)]
	[InlineData(10, "x12 - $1.99", 12)]
	[InlineData(13, "x28 - $3.99", 28)]
	public void TheNotEnoughBoxBuysTheSmallestPackThatCovers(int shortfall, string offer, int bought)
	{
		LaunchPriced();
		// The gem count sits shortfall below 40, the cost the test expects for map 2. The rows
		// trace the smallest-pack rule: a shortfall of 3 gets the 5-gem pack, 10 skips 5 for 12,
		// and 13 exceeds 12, so 28 is offered.
		Play.Menu.GemCount = 40 - shortfall;
		Play.Click("BuyMapWithGems", 2);
		Assert.Equal(offer, Play.Text("Canvas/NotEnoughBox/IAPText"));

		UnityPurchasing.PayNextPurchase();
		Play.Click("NotEnoughBoxAnswered", 2);
		Assert.Equal(40 - shortfall + bought, Play.Menu.GemCount);
	}

	[Fact]
	public void SpecialOfferShowsPackFour()
	{
		LaunchPriced();
		Play.Click("ShowSpecialOffer", 0);
		Assert.Contains("Gem Starter Pack", Play.Text("Canvas/SpecialOffer/Title"));
		Assert.Equal("$2.49", Play.Text("Canvas/SpecialOffer/Price"));
		Play.Click("ShowSpecialOffer", 1);
		Assert.Contains("Gem Promo Pack", Play.Text("Canvas/SpecialOffer/Title"));

		Play.Click("IAPBuy", 4);
		Assert.False(Play.Active("Canvas/SpecialOffer"));
	}

	[Fact]
	public void RestoreAsksTheStoreOnlyOnApple()
	{
		LaunchPriced();
		List<string> log = new List<string>();
		Engine.Log = log.Add;
		try
		{
			// On the default platform restore logs nothing. After switching to IPhonePlayer,
			// exactly one log line appears.
			Play.Run("click SaveScript Purchaser.RestorePurchases");
			Assert.Empty(log);
			Application.platform = RuntimePlatform.IPhonePlayer;
			Play.Run("click SaveScript Purchaser.RestorePurchases");
			Assert.Single(log);
		}
		finally
		{
			// Restores console logging even when an assertion fails, so other tests keep their
			// output.
			Engine.Log = System.Console.WriteLine;
		}
	}
}
