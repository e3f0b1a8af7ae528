/*
 * Exercises the main menu end to end through Play. Each case starts from Launch on a fresh or
 * reused data folder and calls MenuScript methods by name or sends raw input commands. It then
 * reads back UI text, active flags, Image colors, PlayerPrefs and the save object. A second Launch
 * on the same folder checks persistence, the one-time compensation and the tutorial flag. The S
 * key writes the save, and NextLaunchReadsTheSaveBack shows that buys and a settings change
 * persist without it. The last case steps frames by hand to time the scooter's idle moves.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstLaunchOwnsTheStartersAndWritesTheSave()
	{
		string folder = Play.Launch();

		Assert.True(Play.Save.OwnedMaps[0] && Play.Save.OwnedChars[0] && Play.Save.OwnedBikes[0]);
		Assert.False(Play.Save.OwnedMaps[1] || Play.Save.OwnedChars[1] || Play.Save.OwnedBikes[1]);
		// Starting skill levels are preset per item rather than all zero: character 0 starts its
		// first skill at 0, and later characters start higher.
		Assert.Equal(new[] { 0, 1, 1, 1, 2, 3 }, Play.Save.OwnedCharSkills1.Take(6));
		Assert.Equal(new[] { 0, 0, 1, 2, 2, 2 }, Play.Save.OwnedCharSkills2.Take(6));
		Assert.Equal(new[] { 4, 3, 1, 2 }, Play.Save.OwnedBikeSkills1.Skip(8).Take(4));
		// Music, sounds and GUI all default to on (1) on a first launch.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { "MusicEnabled", "SoundsEnabled", "ShowGUIEnabled" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal("0", Play.Text("Canvas/Coins"));
		Assert.Equal("0", Play.Text("Canvas/Gems"));
		Assert.True(Play.Active("Characters/Character1") && Play.Active("Scooter/Bike1"));
		Assert.True(File.Exists(Path.Combine(folder, "PlayerData.dat")));

		Play.Launch(folder);
		// A fresh save is stamped LastUpdate 5, the value the old-save cases compare against.
		Assert.Equal(5, Play.Save.LastUpdate);
	}

	/// <summary>
	/// An OS string below API 23 or iPhone OS 8 gives ActiveQuality 0 and engine level 1; API 23 or
	/// iPhone OS 8 gives 1 and level 3. The long Android form must still read as API 23.
	/// </summary>
	[Theory]
	[InlineData("Android OS API-22", 0, 1)]
	[InlineData("Android OS API-23", 1, 3)]
	[InlineData("iPhone OS 7.1", 0, 1)]
	[InlineData("iPhone OS 8.0", 1, 3)]
	[InlineData("Android OS 6.0 / API-23 (MRA58K)", 1, 3)]
	public void FirstLaunchPicksQualityFromTheSystem(string os, int quality, int level)
	{
		// beforeStart runs after Engine.Reset and before scene 0 loads, so the OS string is
		// already set when the first launch chooses the quality.
		Play.Launch(null, () => SystemInfo.operatingSystem = os);

		Assert.Equal(quality, PlayerPrefs.GetInt("ActiveQuality"));
		Assert.Equal(level, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void NextLaunchReadsTheSaveBack()
	{
		string folder = Play.Launch();
		// The coins and gems are set directly on MenuScript. Character 1 costs 300 coins, so 700 −
		// 300 leaves 400; bike 2 costs 35 gems, so 40 − 35 leaves 5, as asserted after the
		// relaunch.
		Play.Menu.CoinCount = 700;
		Play.Menu.GemCount = 40;
		Play.Click("BuyCharWithCoins", 1);
		Play.Click("ConfirmBoxAnswered", 1);
		// Map 2 is granted in the save and then selected, so the relaunch must show its background
		// sprite "Map3", because sprite names count from 1.
		Play.Save.OwnedMaps[2] = true;
		Play.Click("SelectMapButton", 2);
		Play.Click("BuyBikeWithGems", 2);
		Play.Click("ConfirmBoxAnswered", 1);
		Play.Click("OptionsButtonClick");
		// Settings button 1 turns MusicEnabled off, which the relaunch reads back as 0.
		Play.Click("SettingsButtonClick", 1);

		Play.Launch(folder);

		Assert.Equal("400", Play.Text("Canvas/Coins"));
		Assert.Equal("5", Play.Text("Canvas/Gems"));
		Assert.True(Play.Save.OwnedChars[1] && Play.Save.OwnedBikes[2] && Play.Save.OwnedMaps[2]);
		Assert.Equal(1, Play.Save.ActiveChar);
		Assert.Equal(2, Play.Save.ActiveBike);
		Assert.True(Play.Active("Characters/Character2") && !Play.Active("Characters/Character1"));
		Assert.Equal("Map3", Play.Menu.BackgroundSprite.sprite.name);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled"));
	}

	[Fact]
	public void OldSaveGetsTheCompensationOnce()
	{
		string folder = Play.Launch();
		Play.Menu.CoinCount = 50;
		// LastUpdate 3 with 20 runs stands for an old save, and S writes it to disk so the next
		// launch sees it.
		Play.Save.LastUpdate = 3;
		Play.Save.CompletedRuns = 20;
		Play.Run("keydown S", "keyup S");

		Play.Launch(folder);
		// That launch adds 300 coins (50 → 350) and 10 gems and shows "Bug Fixed". It also marks
		// the save updated, so the third launch neither pays again nor shows the box.
		Assert.Equal(350, Play.Save.Coins);
		Assert.Equal("350", Play.Text("Canvas/Coins"));
		Assert.Equal(10, Play.Save.Gems);
		Assert.Equal("Bug Fixed", Play.Text("Canvas/MessageBox/Title"));

		Play.Launch(folder);
		Assert.Equal(350, Play.Save.Coins);
		Assert.False(Play.Active("Canvas/MessageBox"));
	}

	[Fact]
	public void OldSaveWithFewRunsIsOnlyMarkedUpdated()
	{
		string folder = Play.Launch();
		Play.Save.LastUpdate = 3;
		// With 15 runs the same old save earns nothing but is still moved to LastUpdate 5, so 20
		// runs qualify for the payment and 15 do not.
		Play.Save.CompletedRuns = 15;
		Play.Run("keydown S", "keyup S");

		Play.Launch(folder);
		Assert.Equal(0, Play.Save.Coins);
		Assert.Equal(5, Play.Save.LastUpdate);
		Assert.False(Play.Active("Canvas/MessageBox"));
	}

	[Fact]
	public void MainButtonsOpenTheListsAndBackClosesOneLayerAtATime()
	{
		Play.Launch();
		string[] lists = { "MapSelector", "CharSelector", "BikeSelector", "TrickSelector" };
		for (int i = 1; i <= 4; i++)
		{
			// Main button i opens lists[i − 1] and no other list, turns yellow, shows Back and
			// hides MenuOnlyObjects.
			Play.Click("MainButtonClick", i);
			Assert.Equal(lists[i - 1], lists.Single(l => Play.Active("Canvas/" + l)));
			Assert.Equal(Color.yellow, Play.ColorOf("Canvas/MainButton" + i));
			Assert.True(Play.Active("Canvas/BackButton") && !Play.Active("MenuOnlyObjects"));
		}

		// Three layers are now open: TrickSelector, the options menu and a message box. Each
		// Escape closes only the top layer, and the last one restores the menu with MainButton0
		// yellow.
		Play.Click("OptionsButtonClick");
		Play.Click("SkillExplanation", 0);
		Play.Run("keydown Escape", "keyup Escape");
		Assert.False(Play.Active("Canvas/MessageBox"));
		Assert.True(Play.Active("Canvas/OptionsMenu"));
		Play.Run("keydown Escape", "keyup Escape");
		Assert.False(Play.Active("Canvas/OptionsMenu"));
		Assert.True(Play.Active("Canvas/TrickSelector"));
		Play.Run("keydown Escape", "keyup Escape");
		Assert.DoesNotContain(lists, l => Play.Active("Canvas/" + l));
		Assert.True(Play.Active("MenuOnlyObjects") && !Play.Active("Canvas/BackButton"));
		Assert.Equal(Color.yellow, Play.ColorOf("Canvas/MainButton0"));
	}

	[Fact]
	public void DraggingAListScrollsWithinItsEndsAndSnaps()
	{
		Play.Launch();
		Play.Click("MainButtonClick", 1);
		RectTransform list = Host.Find("Canvas/MapSelector").GetComponent<RectTransform>();

		// Dragging from 1500 to 500 moves the list by the full 1000 pixels. After the release the
		// snap settles on card 1 at −864, so one card step is 864.
		Play.Run("mousedown 1500 500", "mousemove 500 500");
		Assert.Equal(-1000f, list.anchoredPosition.x);
		Play.Run("mouseup 500 500", "frames 10");
		Assert.Equal(-864f, list.anchoredPosition.x);
		Assert.Equal(1, Play.Menu.ActiveScroll);

		// Dragging 1900 pixels left from −864 would reach −2764 but stops at −1728, two card
		// steps. Dragging 1900 back stops at 0, and the repeated move to 1900 has no delta and
		// must leave it there.
		Play.Run("mousedown 1900 500", "mousemove 0 500");
		Assert.Equal(-1728f, list.anchoredPosition.x);
		Play.Run("mousemove 1900 500", "mousemove 1900 500");
		Assert.Equal(0f, list.anchoredPosition.x);
		// A final 300-pixel drag left is snapped back to card 0 after the release.
		Play.Run("mousemove 1600 500", "mouseup 1600 500", "frames 10");
		Assert.Equal(0f, list.anchoredPosition.x);
		Assert.Equal(0, Play.Menu.ActiveScroll);
	}

	[Fact]
	public void SelectingFollowsOnTheCardsAndModels()
	{
		Play.Launch();
		// Ownership is granted in the save so that selection can be checked without buying.
		Play.Save.OwnedMaps[1] = true;
		Play.Save.OwnedChars[2] = true;
		Play.Click("MainButtonClick", 1);
		Play.Click("SelectMapButton", 1);
		// The selected map 1 card shows Selected, owned map 0 offers SelectBox and unowned map 2
		// offers BuyBox. Selecting also changes the background and the CurrentSelectedMap pref.
		Assert.True(Play.Active("Canvas/MapSelector/Map2/Selected") && Play.Active("Canvas/MapSelector/Map1/SelectBox") && Play.Active("Canvas/MapSelector/Map3/BuyBox"));
		Assert.Equal("Map2", Play.Menu.BackgroundSprite.sprite.name);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentSelectedMap"));

		Play.Click("MainButtonClick", 2);
		Play.Click("SelectCharButton", 2);
		Assert.True(Play.Active("Canvas/CharSelector/Char3/Selected") && Play.Active("Canvas/CharSelector/Char1/SelectBox"));
		Assert.Equal(new[] { false, false, true }, Play.Menu.Characters.Select(c => c.activeSelf));

		Play.Click("MainButtonClick", 3);
		// Bike index 2 keeps the Bike1 model and takes colour entry 2 of Bike1Colors1 and
		// Bike1Colors2. Index 9 switches to the Bike3 model with colour entry 1.
		Play.Click("SelectBikeButton", 2);
		Assert.True(Play.Active("Canvas/BikeSelector/Bike3/Selected") && Play.Active("Scooter/Bike1"));
		Assert.Equal(Play.Menu.Bike1Colors1[2], Play.Menu.Bike1Mats[0].color);
		Assert.Equal(Play.Menu.Bike1Colors2[2], Play.Menu.Bike1Mats[1].color);
		Play.Click("SelectBikeButton", 9);
		Assert.True(Play.Active("Scooter/Bike3") && !Play.Active("Scooter/Bike1"));
		Assert.Equal(Play.Menu.Bike3Colors1[1], Play.Menu.Bike3Mats[0].color);
	}

	[Fact]
	public void BuyingTakesThePriceOnlyOnYes()
	{
		Play.Launch();
		Play.Menu.CoinCount = 2000;
		Play.Menu.GemCount = 200;

		Play.Click("BuyMapWithCoins", 1);
		Assert.Equal("Buy Map", Play.Text("Canvas/ConfirmBox/Title"));
		// Answer 0 is no: the box closes and nothing is paid or owned.
		Play.Click("ConfirmBoxAnswered", 0);
		Assert.False(Play.Active("Canvas/ConfirmBox"));
		Assert.Equal(2000, Play.Menu.CoinCount);
		Assert.False(Play.Save.OwnedMaps[1]);

		(string buy, int item, bool coins, System.Func<bool> owned)[] buys =
		{
			("BuyMapWithCoins", 1, true, () => Play.Save.OwnedMaps[1]),
			("BuyMapWithGems", 2, false, () => Play.Save.OwnedMaps[2]),
			("BuyCharWithCoins", 1, true, () => Play.Save.OwnedChars[1]),
			("BuyCharWithGems", 2, false, () => Play.Save.OwnedChars[2]),
			("BuyBikeWithCoins", 1, true, () => Play.Save.OwnedBikes[1]),
			("BuyBikeWithGems", 2, false, () => Play.Save.OwnedBikes[2]),
			("BuyTrickWithCoins", 3, true, () => Play.Save.OwnedTricks[3]),
			("BuyTrickWithGems", 5, false, () => Play.Save.OwnedTricks[5]),
		};
		// Prices pair with buys by index. Coins: 2000 − 500 − 300 − 400 − 500 = 300. Gems: 200 −
		// 40 − 30 − 35 − 18 = 77. Both are checked after the loop.
		int[] prices = { 500, 40, 300, 30, 400, 35, 500, 18 };
		for (int i = 0; i < buys.Length; i++)
		{
			int before = buys[i].coins ? Play.Menu.CoinCount : Play.Menu.GemCount;
			Play.Click(buys[i].buy, buys[i].item);
			Play.Click("ConfirmBoxAnswered", 1);
			Assert.Equal(before - prices[i], buys[i].coins ? Play.Menu.CoinCount : Play.Menu.GemCount);
			Assert.True(buys[i].owned(), buys[i].buy);
		}
		Assert.Equal("300", Play.Text("Canvas/Coins"));
		Assert.Equal("77", Play.Text("Canvas/Gems"));
		Assert.Equal(300, Play.Save.Coins);
		// Buying bike 2 also makes it the active bike, and the bought trick 6 card shows Selected
		// instead of its buy box.
		Assert.Equal(2, Play.Save.ActiveBike);
		Assert.True(Host.Find("Canvas/TrickSelector/Trick6/Selected").activeSelf && !Host.Find("Canvas/TrickSelector/Trick6/BuyBox").activeSelf);
	}

	[Fact]
	public void TooFewCoinsOrGemsOpensTheNotEnoughBox()
	{
		Play.Launch();
		Play.Menu.CoinCount = 499;
		// 499 coins is one short of the map's 500, so the not-enough box opens instead of the
		// confirm box, with the in-app purchase shown as not available.
		Play.Click("BuyMapWithCoins", 1);
		Assert.False(Play.Active("Canvas/ConfirmBox"));
		Assert.Equal("Not enough coins", Play.Text("Canvas/NotEnoughBox/Title"));
		Assert.Equal("Not Available", Play.Text("Canvas/NotEnoughBox/IAPText"));
		Play.Click("NotEnoughBoxAnswered", 0);
		Assert.False(Play.Active("Canvas/NotEnoughBox"));

		// A gem skill purchase with no gems opens the same box, and nothing changes hands.
		Play.Click("BuyCharSkill1WithGems", 0);
		Assert.Equal("Not enough gems", Play.Text("Canvas/NotEnoughBox/Title"));
		Assert.Equal(499, Play.Menu.CoinCount);
		Assert.False(Play.Save.OwnedMaps[1]);
		Assert.Equal(0, Play.Save.OwnedCharSkills1[0]);
	}

	[Fact]
	public void UpgradingSkillsMovesPipsAndPrices()
	{
		Play.Launch();
		Play.Menu.CoinCount = 1000;
		Play.Menu.GemCount = 100;
		Play.Click("MainButtonClick", 2);
		string box = "Canvas/CharSelector/Char1/SkillBox1/";
		// At level 0 the first character skill costs 50 coins and its first pip is black.
		Assert.Equal("50", Play.Text(box + "CoinPrice"));
		Assert.Equal(Color.black, Play.ColorOf(box + "Point0"));

		Play.Click("BuyCharSkill1WithCoins", 0);
		Play.Click("ConfirmBoxAnswered", 1);
		Play.Click("BuyCharSkill2WithGems", 0);
		Play.Click("ConfirmBoxAnswered", 1);
		Play.Click("BuyBikeSkill1WithCoins", 0);
		Play.Click("ConfirmBoxAnswered", 1);
		Play.Click("BuyBikeSkill2WithGems", 0);
		Play.Click("ConfirmBoxAnswered", 1);

		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Play.Save.OwnedCharSkills1[0], Play.Save.OwnedCharSkills2[0], Play.Save.OwnedBikeSkills1[0], Play.Save.OwnedBikeSkills2[0] });
		// The two coin buys cost 50 each, so 1000 − 50 − 50 = 900; the two gem buys cost 4 gems
		// together.
		Assert.Equal(900, Play.Menu.CoinCount);
		Assert.Equal(96, Play.Menu.GemCount);
		// After one level the same skill costs 100 coins or 4 gems, and pip 0 turns yellow while
		// pip 1 stays black.
		Assert.Equal("100", Play.Text(box + "CoinPrice"));
		Assert.Equal("4", Play.Text(box + "GemPrice"));
		Assert.Equal(Color.yellow, Play.ColorOf(box + "Point0"));
		Assert.Equal(Color.black, Play.ColorOf(box + "Point1"));
		Assert.Equal(Color.yellow, Play.ColorOf("Canvas/BikeSelector/Bike1/SkillBox2/Point0"));
	}

	[Fact]
	public void MaxedAndUnownedSkillsCannotBeBought()
	{
		Play.Launch();
		// Level 10 counts as maxed: both prices read N/A, the coin button is not interactable and
		// the gem button image is grey.
		Play.Save.OwnedCharSkills1[0] = 10;
		Play.Click("MainButtonClick", 2);

		string maxed = "Canvas/CharSelector/Char1/SkillBox1/";
		Assert.Equal("N/A", Play.Text(maxed + "CoinPrice"));
		Assert.Equal("N/A", Play.Text(maxed + "GemPrice"));
		Assert.False(Host.Find(maxed + "ButtonCoins").GetComponent<Button>().interactable);
		Assert.Equal(Color.grey, Play.ColorOf(maxed + "ButtonGems/Image"));
		Assert.True(Host.Find("Canvas/CharSelector/Char1/SkillBox2/ButtonCoins").GetComponent<Button>().interactable);
		// Character 2 is not owned on a fresh save, so its skill buttons are off while owned
		// character 1's other skill stays buyable.
		Assert.False(Host.Find("Canvas/CharSelector/Char2/SkillBox2/ButtonGems").GetComponent<Button>().interactable);
	}

	[Fact]
	public void OptionsFlipTheirSettingsAndIcons()
	{
		Play.Launch();
		Play.Click("OptionsButtonClick");
		string[] keys = { "ActiveQuality", "MusicEnabled", "SoundsEnabled", "ShowGUIEnabled", "TargetedAdsEnabled" };
		// Setting4, targeted ads, starts red because it is off while the others start on.
		Assert.Equal(Color.red, Play.ColorOf("Canvas/OptionsMenu/Setting4"));
		// Each button i flips keys[i] between 0 and 1 and sets its icon to the Enabled or Disabled
		// sprite, yellow or red.
		for (int i = 0; i < 5; i++)
		{
			int before = PlayerPrefs.GetInt(keys[i]);
			Play.Click("SettingsButtonClick", i);
			Assert.Equal(1 - before, PlayerPrefs.GetInt(keys[i]));
			Image icon = Host.Find("Canvas/OptionsMenu/Setting" + i).GetComponent<Image>();
			Assert.Equal(before == 1 ? "Disabled" : "Enabled", icon.sprite.name);
			Assert.Equal(before == 1 ? Color.red : Color.yellow, icon.color);
		}
		// The loop's click moved ActiveQuality from 1 to 0, which gives engine level 1; one more
		// click restores 1 and level 3, the same mapping as the first-launch cases.
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Play.Click("SettingsButtonClick", 0);
		Assert.Equal(3, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void ExplanationsMessageBoxAndSaveKey()
	{
		string folder = Play.Launch();
		string[] titles = { "Style", "Jump Power", "Earnings", "Speed" };
		for (int i = 0; i < 4; i++)
		{
			// Explanation indices 0–3 open message boxes titled Style, Jump Power, Earnings and
			// Speed.
			Play.Click("SkillExplanation", i);
			Assert.Equal(titles[i], Play.Text("Canvas/MessageBox/Title"));
		}
		Play.Click("MessageBoxOkay");
		Assert.False(Play.Active("Canvas/MessageBox"));

		// The S key alone must persist the 77 coins for the relaunch.
		Play.Menu.CoinCount = 77;
		Play.Run("keydown S", "keyup S");
		Play.Launch(folder);
		Assert.Equal("77", Play.Text("Canvas/Coins"));
	}

	[Fact]
	public void RateAndStorePanels()
	{
		string folder = Play.Launch();
		List<string> log = new List<string>();
		// Engine.Log is redirected to capture OpenURL calls. The finally block restores
		// Console.WriteLine even when an assertion throws, so later cases log normally.
		Engine.Log = log.Add;
		try
		{
			Host.Find("Canvas/RateScreen").SetActive(true);
			Play.Click("ButtonDoRate");
			Assert.False(Play.Active("Canvas/RateScreen"));
			Assert.Contains("OpenURL: " + Play.Menu.RateLinkAndroid, log);
			// On IPhonePlayer the rate button must open the iOS link, so it is the last logged
			// line.
			Application.platform = RuntimePlatform.IPhonePlayer;
			Play.Click("ButtonDoRate");
			Assert.Equal("OpenURL: " + Play.Menu.RateLinkIOS, log[log.Count - 1]);
		}
		finally
		{
			Engine.Log = System.Console.WriteLine;
		}
		Host.Find("Canvas/RateScreen").SetActive(true);
		Play.Click("ButtonDontRate");
		Assert.False(Play.Active("Canvas/RateScreen"));

		Play.Click("IAPButtonClick");
		Assert.True(Play.Active("Canvas/IAPMenu"));
		Assert.Equal("Not Available", Play.Text("Canvas/IAPMenu/Price1"));
		Play.Click("IAPButtonClick");
		Assert.False(Play.Active("Canvas/IAPMenu"));
		Play.Click("ShowSpecialOffer", 0);
		Assert.False(Play.Active("Canvas/SpecialOffer"));
		Play.Click("ShowIAPPromo");
		Assert.False(Play.Active("Canvas/IAPPromo"));

		Play.Launch(folder);
		// DidRate is still true after a relaunch, so the rate clicks were saved.
		Assert.True(Play.Save.DidRate);
	}

	[Fact]
	public void PlayLoadsTheChosenMapWithTheTutorialOnTheFirstRun()
	{
		Play.Launch();
		// PlayMap shows the loading screen first. A scene load takes effect at the end of a frame,
		// so one more frame is needed before the build index changes.
		Play.Click("PlayMap");
		Assert.True(Play.Active("Canvas/LoadingScreen"));
		Play.Run("frames 1");
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		// With no completed runs, map 0 loads scene 1 with the tutorial.
		Assert.True(SaveScript.Singleton.ShowTutorial);

		string folder = Play.Launch();
		Play.Save.CompletedRuns = 1;
		Play.Save.OwnedMaps[2] = true;
		Play.Click("SelectMapButton", 2);
		Play.Click("PlayMap");
		Play.Run("frames 1");
		// With one run and map 2 selected, scene 3 loads without the tutorial; the scene index is
		// the map index plus one in both cases.
		Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
		Assert.False(SaveScript.Singleton.ShowTutorial);

		Play.Launch(folder);
		Play.Click("ButtonQuestionMark");
		// The question mark offers the tutorial, and yes loads scene 1 with it even though a run
		// has been completed.
		Assert.Equal("Tutorial", Play.Text("Canvas/ConfirmBox/Title"));
		Play.Click("ConfirmBoxAnswered", 1);
		Play.Run("frames 1");
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.True(SaveScript.Singleton.ShowTutorial);
	}

	[Fact]
	public void ScooterIdleMovesCycleEverySixToTwelveSeconds()
	{
		Play.Launch();
		Animator anim = Host.Find("Scooter").GetComponent<Animator>();
		List<(int move, float time)> seen = new List<(int, float)>();
		int last = 0;
		// Frames are stepped by hand, and each change of DoMove to a nonzero value is recorded
		// with the time it was seen.
		for (int i = 0; i < 3000; i++)
		{
			Engine.RunFrame();
			int move = anim.GetInteger("DoMove");
			if (move != last && move != 0)
			{
				seen.Add((move, Time.time));
			}
			last = move;
		}

		// Moves cycle 1, 2, 3, 1. The first comes at about 6 s, and the next two follow 6–12 s
		// apart. The return to move 1 is allowed 12 to about 24 s, and the small margins absorb
		// frame steps.
		Assert.Equal(new[] { 1, 2, 3, 1 }, seen.Take(4).Select(s => s.move));
		Assert.InRange(seen[0].time, 6f, 6.05f);
		for (int i = 1; i < 3; i++)
		{
			Assert.InRange(seen[i].time - seen[i - 1].time, 6f, 12.05f);
		}
		Assert.InRange(seen[3].time - seen[2].time, 12f, 24.1f);
	}
}
