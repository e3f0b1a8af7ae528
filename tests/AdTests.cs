/*
 * Drives the menu's reward-ad paths through Play. The reward button and the not-enough box both
 * end in a confirm answer, and the ad outcome is set beforehand through Advertisement.NextResult
 * or by clearing isInitialized. Each case checks the message box title and the coins. The relaunch
 * cases check that the coins and the targeted-ads setting reach the save and the gdpr consent
 * metadata.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdTests
{
	[Fact]
	public void AFinishedRewardedVideoAddsThirtyCoins()
	{
		string folder = Play.Launch();
		Play.Click("ClickButtonReward");
		Assert.Equal("Rewarded Video", Play.Text("Canvas/ConfirmBox/Title"));
		// Answer 1 is yes; a finished ad pays 30 coins, and the relaunch shows they were written
		// to disk.
		Play.Click("ConfirmBoxAnswered", 1);

		Assert.Equal("Reward Successful", Play.Text("Canvas/MessageBox/Title"));
		Assert.Equal("30", Play.Text("Canvas/Coins"));
		Play.Launch(folder);
		Assert.Equal(30, Play.Save.Coins);
	}

	[Fact]
	public void EachAdResultIsAnswered()
	{
		(ShowResult result, string title, int coins)[] cases =
		{
			(ShowResult.Skipped, "Ad Skipped", 0),
			(ShowResult.Failed, "Ad Failed", 0),
			(ShowResult.Finished, "Reward Successful", 30),
		};
		foreach ((ShowResult result, string title, int coins) in cases)
		{
			Play.Launch();
			// With no gems, the gem purchase of map 1 opens the not-enough box, and its yes answer
			// asks for an ad.
			Play.Menu.GemCount = 0;
			Play.Click("BuyMapWithGems", 1);
			Advertisement.NextResult = result;
			Play.Click("NotEnoughBoxAnswered", 1);
			Assert.Equal(title, Play.Text("Canvas/MessageBox/Title"));
			Assert.Equal(coins, Play.Menu.CoinCount);
		}
	}

	[Fact]
	public void AnAdThatIsNotReadyIsNotShown()
	{
		Play.Launch();
		Advertisement.isInitialized = false;
		Play.Click("ClickButtonReward");
		Play.Click("ConfirmBoxAnswered", 1);

		Assert.Equal("Could not load ad", Play.Text("Canvas/MessageBox/Title"));
		Assert.Equal(0, Play.Menu.CoinCount);
	}

	[Fact]
	public void TheTargetedAdsSettingIsHandedOnAsConsent()
	{
		string folder = Play.Launch();
		// Targeted ads start off on a first launch; settings button 4 turns them on, and the next
		// launch hands the setting on as consent "true".
		Assert.Equal("false", Advertisement.GetMetaData("gdpr").Get("consent"));
		Play.Click("OptionsButtonClick");
		Play.Click("SettingsButtonClick", 4);

		Play.Launch(folder);
		Assert.Equal("true", Advertisement.GetMetaData("gdpr").Get("consent"));
	}
}
