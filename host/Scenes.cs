// The scene builders: each builds in code the objects, components and field values that a scene file would
// hold, in their plainest form (blank art, made-up prices, names and colours).
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Scene 0 builds the menu; RegisterMaps adds the three map scenes.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(0, BuildMenu);
		RegisterMaps();
	}

	static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		// Every object, world ones included, gets a RectTransform, so UI and course objects share
		// one transform type.
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent);
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new() => Obj(name, parent, active).AddComponent<T>();

	static Text Label(string name, Transform parent, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	static Sprite Art(string name) => new Sprite { name = name };

	/// <summary>
	/// make gets the indexes 0 to count - 1 in order, which is why callers add 1 for names numbered
	/// from 1.
	/// </summary>
	static T[] Many<T>(int count, Func<int, T> make)
	{
		T[] all = new T[count];
		for (int i = 0; i < count; i++)
		{
			all[i] = make(i);
		}
		return all;
	}

	/// <summary>
	/// Steps gives first, then count - 1 further steps: Steps(50, 50, 10) gives 50, 100, ... 500.
	/// </summary>
	static int[] Steps(int first, int step, int count) => Many(count, i => first + i * step);

	static void BuildMenu()
	{
		// The ad, purchase and save scripts share one object named SaveScript.
		GameObject save = Obj("SaveScript");
		save.AddComponent<AdScript>();
		save.AddComponent<Purchaser>();
		save.AddComponent<SaveScript>();

		// The menu script sits on an object named Main Camera, the name AdScript looks up to hand
		// back ad results.
		MenuScript m = Obj("Main Camera").AddComponent<MenuScript>();
		Transform ui = Obj("Canvas").transform;
		m.CoinCountText = Label("Coins", ui, "0");
		m.GemCountText = Label("Gems", ui, "0");
		m.MainButtons = Many(5, i => Add<Button>("MainButton" + i, ui));
		foreach (Button b in m.MainButtons)
		{
			b.gameObject.AddComponent<Image>();
		}
		// Of the Canvas children, only the coin and gem labels and the five main buttons start
		// active; every panel and selector starts hidden.
		m.BackButton = Obj("BackButton", ui, false);
		m.BackgroundMenu = Obj("BackgroundMenu", ui, false);
		m.MenuOnlyObjects = Obj("MenuOnlyObjects");
		m.BackgroundSprite = Obj("Background").AddComponent<SpriteRenderer>();
		m.MapSprites = Many(3, i => Art("Map" + (i + 1)));
		m.TextureEnabled = Art("Enabled");
		m.TextureDisabled = Art("Disabled");

		Transform chars = Obj("Characters").transform;
		m.Characters = Many(3, i => Obj("Character" + (i + 1), chars, false));
		Transform scooter = Obj("Scooter").transform;
		scooter.gameObject.AddComponent<Animator>();
		m.Bike1 = Obj("Bike1", scooter, false);
		m.Bike2 = Obj("Bike2", scooter, false);
		m.Bike3 = Obj("Bike3", scooter, false);
		m.Bike1Mats = Many(2, i => new Material { name = "Bike1Mat" + i });
		m.Bike2Mats = Many(3, i => new Material { name = "Bike2Mat" + i });
		m.Bike3Mats = Many(3, i => new Material { name = "Bike3Mat" + i });
		Color[] presets = { Color.red, Color.yellow, Color.white, Color.grey };
		// One colour array is shared by all three first-colour fields and another by all three
		// second-colour fields, so a change made through any one field shows in all three.
		m.Bike1Colors1 = m.Bike2Colors1 = m.Bike3Colors1 = presets;
		m.Bike1Colors2 = m.Bike2Colors2 = m.Bike3Colors2 = new[] { Color.black, Color.black, Color.red, Color.yellow };

		m.MapNames = new[] { "Downtown", "Harbour", "Skatepark" };
		m.CharNames = new[] { "Alex", "Sam", "Robin" };
		m.BikeNames = new[] { "Classic", "Street", "Pro" };
		// The first price in each list is 0.
		m.MapCoinPrices = new[] { 0, 500, 1000 };
		m.MapGemPrices = new[] { 0, 20, 40 };
		m.CharCoinPrices = new[] { 0, 300, 600 };
		m.CharGemPrices = new[] { 0, 15, 30 };
		m.BikeCoinPrices = new[] { 0, 400, 800 };
		m.BikeGemPrices = new[] { 0, 18, 35 };
		// Worked out, the skill prices run 50 to 500 coins and 2 to 20 gems over ten entries. The
		// trick prices run 200 to 900 coins and 8 to 22 gems over eight.
		m.CharSkillCoinPrices = Steps(50, 50, 10);
		m.CharSkillGemPrices = Steps(2, 2, 10);
		m.TrickCoinPrices = Steps(200, 100, 8);
		m.TrickGemPrices = Steps(8, 2, 8);
		m.RateLinkAndroid = "market://details?id=scooter.game";
		m.RateLinkIOS = "itms-apps://itunes.apple.com/app/scooter.game";

		// Only character and scooter cards get an image and two skill boxes, and only map cards
		// get a highscore label; trick cards get neither.
		m.MapSelector = Selector("MapSelector", ui, "Map", 3, null);
		m.CharSelector = Selector("CharSelector", ui, "Char", 3, "PlayerImage");
		m.BikeSelector = Selector("BikeSelector", ui, "Bike", 3, "BikeImage");
		m.TrickSelector = Selector("TrickSelector", ui, "Trick", 8, null);

		m.ConfirmBox = Obj("ConfirmBox", ui, false);
		m.ConfirmBoxTitle = Label("Title", m.ConfirmBox.transform);
		m.ConfirmBoxText = Label("Text", m.ConfirmBox.transform);
		m.MessageBox = Obj("MessageBox", ui, false);
		m.MessageBoxTitle = Label("Title", m.MessageBox.transform);
		m.MessageBoxText = Label("Text", m.MessageBox.transform);
		m.NotEnoughBox = Obj("NotEnoughBox", ui, false);
		m.NotEnoughTitle = Label("Title", m.NotEnoughBox.transform);
		m.NotEnoughText = Label("Text", m.NotEnoughBox.transform);
		m.NotEnoughIAPText = Label("IAPText", m.NotEnoughBox.transform);
		m.OptionsMenu = Obj("OptionsMenu", ui, false);
		m.SettingsEnabledDisabled = Many(5, i => Add<Image>("Setting" + i, m.OptionsMenu.transform).gameObject);
		// Both purchase screens come from one builder and start inactive, each with three price
		// labels and two savings labels.
		m.IAPMenu = Prices("IAPMenu", ui);
		m.IAPPromo = Prices("IAPPromo", ui);
		SpecialOfferScript offer = Add<SpecialOfferScript>("SpecialOffer", ui, false);
		offer.Title = Label("Title", offer.transform);
		offer.Price = Label("Price", offer.transform);
		m.SpecialOffer = offer.gameObject;
		m.RateScreen = Obj("RateScreen", ui, false);
		m.LoadingScreen = Obj("LoadingScreen", ui, false);
	}

	// A scrolling list of cards named prefix1..prefixN.
	static GameObject Selector(string name, Transform parent, string prefix, int count, string image)
	{
		// The list starts inactive. Each card holds a HolderMapSelection wired to its Selected,
		// SelectBox and BuyBox labels.
		GameObject selector = Obj(name, parent, false);
		for (int i = 1; i <= count; i++)
		{
			HolderMapSelection card = Add<HolderMapSelection>(prefix + i, selector.transform);
			if (prefix == "Map")
			{
				card.HighscoreNumber = Label("Highscore", card.transform, "-").gameObject;
			}
			card.Selected = Label("Selected", card.transform, "SELECTED").gameObject;
			card.SelectBox = Label("SelectBox", card.transform, "SELECT").gameObject;
			card.BuyBox = Label("BuyBox", card.transform, "BUY").gameObject;
			if (image != null)
			{
				Add<Image>(image, card.transform);
				SkillBox("SkillBox1", card.transform);
				SkillBox("SkillBox2", card.transform);
			}
		}
		return selector;
	}

	/// <summary>
	/// A skill box gets coin and gem price labels and a button for each, with an Image child. It
	/// also gets ten point images, Point0 to Point9, as many as the ten skill prices.
	/// </summary>
	static void SkillBox(string name, Transform card)
	{
		SkillHolder skill = Add<SkillHolder>(name, card);
		skill.SkillCoinPriceText = Label("CoinPrice", skill.transform);
		skill.SkillGemPriceText = Label("GemPrice", skill.transform);
		skill.ButtonCoins = Add<Button>("ButtonCoins", skill.transform).transform;
		skill.ButtonGems = Add<Button>("ButtonGems", skill.transform).transform;
		Add<Image>("Image", skill.ButtonCoins);
		Add<Image>("Image", skill.ButtonGems);
		skill.SkillPoints = Many(10, i => Add<Image>("Point" + i, skill.transform).gameObject);
	}

	static GameObject Prices(string name, Transform parent)
	{
		PriceHolderScript p = Add<PriceHolderScript>(name, parent, false);
		p.IAPText1 = Label("Price1", p.transform);
		p.IAPText2 = Label("Price2", p.transform);
		p.IAPText3 = Label("Price3", p.transform);
		// Each savings label sits under its own inactive badge, so it stays hidden until the badge
		// is turned on.
		p.IAPSave1 = Label("Save1", Obj("Badge1", p.transform, false).transform);
		p.IAPSave2 = Label("Save2", Obj("Badge2", p.transform, false).transform);
		return p.gameObject;
	}
}
