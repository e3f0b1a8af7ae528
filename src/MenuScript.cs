/*
 * Runs the main menu scene. On Start it loads the save through SaveScript.Singleton, or builds a
 * first-time save, then applies graphics quality and gem pack prices and shows the chosen
 * character and scooter model. The tab buttons switch between four horizontally scrolling
 * selectors: maps, characters, scooters and tricks. Buy and upgrade buttons check the balance and
 * then open either a confirm box, whose pending action is held in ConfirmBoxIs, or a not-enough
 * box that offers an ad or a gem pack. Confirmed actions change coins or gems, mark ownership or
 * raise skill levels, write back through SaveData and rebuild the open selector, using the
 * ActiveScroll index that the scroll code keeps in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

/// <summary>
/// Every panel, label and price table is wired in the inspector. The menu keeps its own copy of the
/// balances and ownership flags, and SaveData copies them into SaveScript.Singleton.SaveData before
/// each save.
/// </summary>
public class MenuScript : MonoBehaviour 
{

  /// <summary>
  /// These labels are set by hand after each change to GemCount or CoinCount; nothing in this class
  /// updates them on its own.
  /// </summary>
  public Text GemCountText;
  public Text CoinCountText;
  /// <summary>
  /// Working balances, loaded from the save in LoadSaveData. A change here is stored only when
  /// SaveData runs afterwards.
  /// </summary>
  public int GemCount;
  public int CoinCount;

  /// <summary>
  /// Besides choosing the visible panel, this decides which selector Update passes to
  /// ScrollFunction and whether Escape returns to the main view.
  /// </summary>
  private int Showing; // 0 - Main Menu, 1 - MapSelection, 2 - CharSelection, 3 - BikeSelection, 4 - TrickSelection
  /// <summary>
  /// BikeSetup keeps only one of Bike1 to Bike3 active. Start takes the Animator for the idle moves
  /// from Bike1's root.
  /// </summary>
  public GameObject Bike1; // Each bike object takes a few mini sec to be active so be better to have all of them in the scene
  public GameObject Bike2;
  public GameObject Bike3;
  /// <summary>
  /// Switched on just before SceneManager.LoadScene in PlayMap and in the tutorial branch of
  /// ConfirmBoxAnswered.
  /// </summary>
  public GameObject LoadingScreen;
  /// <summary>
  /// Hidden by both rate buttons.
  /// </summary>
  public GameObject RateScreen;
  public GameObject MapSelector;
  public GameObject CharSelector;
  public GameObject BikeSelector;
  public GameObject TrickSelector;

  /// <summary>
  /// ConfirmBoxAnswered also handles 999 and opens the gem menu for it. The value is not cleared
  /// after an answer, so each caller sets it before it calls ShowConfirmBox.
  /// </summary>
  private int ConfirmBoxIs; // 1/2 - buy map, 3/4 - buy char, 5/6 - buy bike, 11-14 - char skills, 21-24 - bike skills, 31/32 - buy trick, 700 - rewarded video, 888 - tutorial
  public GameObject ConfirmBox;
  public Text ConfirmBoxTitle;
  public Text ConfirmBoxText;

  public GameObject MessageBox;
  public Text MessageBoxTitle;
  public Text MessageBoxText;

  public GameObject OptionsMenu;
  public GameObject IAPMenu;
  public GameObject BackButton;

  /// <summary>
  /// Indexed by a skill's current level, 0 to 9. The entry for the level being left is both shown
  /// and charged. The scooter skill code reads these same two tables.
  /// </summary>
  public int[] CharSkillCoinPrices = new int[10];
  public int[] CharSkillGemPrices = new int[10];

  /// <summary>
  /// Indexed by trick number 0 to 7, in the same order as the Trick1 to Trick8 cards under
  /// TrickSelector.
  /// </summary>
  public int[] TrickCoinPrices = new int[8];
  public int[] TrickGemPrices = new int[8];

  /// <summary>
  /// Its sprite is set to MapSprites of the selected map on load and each time a map is selected.
  /// </summary>
  public SpriteRenderer BackgroundSprite; // Main character is also a sprite renderer (a sprite created by 3d models) so need to use non world space canvases
  /// <summary>
  /// The current selections. The map index is kept in PlayerPrefs, while the character and scooter
  /// indices go to SaveData.ActiveChar and SaveData.ActiveBike.
  /// </summary>
  private int CurrentSelectedMap;
  private int CurrentSelectedChar;
  private int CurrentSelectedBike;

  public GameObject BackgroundMenu;
  /// <summary>
  /// SelectCharButton leaves only the selected index active.
  /// </summary>
  public GameObject[] Characters = new GameObject[3]; // Each caracter is a 3d model so cant use 2d sprites and need to activate the object on the scene
  public GameObject MenuOnlyObjects; // Objects that should only exist in main menu

  /// <summary>
  /// BikeSetup writes only entries 0 and 1 of each material array.
  /// </summary>
  public Material[] Bike1Mats = new Material[2];    // need to change the material of the model to change the bike color
  public Color[] Bike1Colors1 = new Color[4]; // Each Color array is corresponding
  public Color[] Bike1Colors2 = new Color[4]; // each bike, if 4 correspond to first bike,
  public Material[] Bike2Mats = new Material[3]; // if 4-7 to second bike, if 8-11 to third, if 12-15 to fourth
  public Color[] Bike2Colors1 = new Color[4]; // each color is a preset of 2 colors and index corresponds to
  public Color[] Bike2Colors2 = new Color[4];// its place on the color array
  public Material[] Bike3Mats = new Material[3];
  public Color[] Bike3Colors1 = new Color[4];
  public Color[] Bike3Colors2 = new Color[4];

  /// <summary>
  /// Price tables indexed by item number, which is the card name number minus one: Map1 is index 0,
  /// Char2 is index 1, and so on.
  /// </summary>
  public int[] MapCoinPrices = new int[3];
  public int[] MapGemPrices = new int[3];
  public int[] CharCoinPrices = new int[3];
  public int[] CharGemPrices = new int[3];
  public int[] BikeCoinPrices = new int[3];
  public int[] BikeGemPrices = new int[3];

  /// <summary>
  /// Element count of the selector on screen. Each SetUp*Selection resets it, to the child count or
  /// to 8 for tricks, and ScrollFunction uses it to clamp dragging and to find the snap target.
  /// </summary>
  public int ScrollAmount = 3;
  public bool ShowScroll;
  /// <summary>
  /// Set by the SetUp*Selection methods and recomputed every frame by the snap step of
  /// ScrollFunction. ConfirmBoxAnswered reads it to know which item was confirmed.
  /// </summary>
  public int ActiveScroll; // current slot active
  /// <summary>
  /// 1 means high, applied as quality level 3; 0 means medium, applied as quality level 1. It is
  /// stored under the PlayerPrefs key ActiveQuality.
  /// </summary>
  private int ActiveQuality; // is in options

  public Sprite TextureDisabled;
  public Sprite TextureEnabled;
  /// <summary>
  /// The five tab buttons, indexed like Showing. ChangeMainMenuActiveButton tints the matching one
  /// yellow.
  /// </summary>
  public Button[] MainButtons = new Button[5];
  /// <summary>
  /// Toggle icons in the order ChangeEnableDisable uses: quality, music, sounds, GUI, targeted ads.
  /// </summary>
  public GameObject[] SettingsEnabledDisabled = new GameObject[5];
  /// <summary>
  /// Each toggle is mirrored in PlayerPrefs as 1 or 0. SetUpSettings reloads them every time the
  /// options menu opens, so these starting values are replaced there.
  /// </summary>
  private int MusicEnabled = 1; // in options
  private int SoundsEnabled = 1;
  private int ShowGUIEnabled = 1;
  private int TargetedAdsEnabled = 1;

  /// <summary>
  /// Set after the first build of each selector, so the preview sprites are loaded from Resources
  /// once per menu session.
  /// </summary>
  private bool BikeSpritesSet;
  private bool CharSpritesSet;

  /// <summary>
  /// Map data by index. MapSprites also supplies the background behind the character.
  /// </summary>
  public Sprite[] MapSprites = new Sprite[3];
  public string[] MapNames = new string[3];
  public string[] CharNames = new string[3];
  public string[] BikeNames = new string[3];

  /// <summary>
  /// When a save exists, LoadSaveData replaces the first three arrays with the save's arrays, so
  /// these sizes apply to a first launch. SetUpTrickSelection replaces OwnedTricks from the save.
  /// </summary>
  public bool[] OwnedMaps = new bool[15]; // user can own Maps, chars, bikes
  public bool[] OwnedChars = new bool[20];
  public bool[] OwnedBikes = new bool[50];
  public bool[] OwnedTricks = new bool[8];

  /// <summary>
  /// Pointer position on the previous frame of a drag. Its difference from the current position
  /// gives the horizontal drag distance.
  /// </summary>
  private Vector2 LastMousePos;

  private Animator Anim;
  /// <summary>
  /// Time.time after which Update plays the next idle move. The first move comes 6 seconds after
  /// the scene starts.
  /// </summary>
  private float NextTimeForRandomAnim = 6f;
  /// <summary>
  /// Last value sent to the animator parameter DoMove. It cycles 1, 2, 3, 0.
  /// </summary>
  private int NextMove;

  /// <summary>
  /// Store pages for ButtonDoRate. The iOS link is used on iPhone and the Android link on every
  /// other platform.
  /// </summary>
  public string RateLinkIOS;
  public string RateLinkAndroid;

  // --------- Start ------------

  void Start()
  {
      Screen.sleepTimeout = SleepTimeout.NeverSleep; // Device wont turn screen off while in menu

      // Anim has to be assigned before Update first runs, because Update calls Anim.SetInteger.
      Anim = Bike1.transform.root.GetComponent<Animator>();

      // Loading comes first. It fills the balances, and on a first launch it writes the
      // device-based ActiveQuality that the read below then picks up.
      LoadSaveData();

      // Highlights the main tab. Showing keeps its default of 0.
      ChangeMainMenuActiveButton(0);

      // Also fills the save-percentage labels that ShowIAPPromo later copies, so it must run
      // before any promo is shown.
      SetIAPPrices();

      ActiveQuality = PlayerPrefs.GetInt("ActiveQuality", 1); // If there is a saved quality set it (setting is on options) default (second parameter) is 1 == high quality

      if (ActiveQuality == 1)
      {
        QualitySettings.SetQualityLevel(3); // 3 is High and 1 is Medium above android api 14
      }
      else
      {
        QualitySettings.SetQualityLevel(1); // But if saved is 0, set medium quality
      }

      // Runs after loading so that its adjustments apply to the loaded balances.
      LastUpdateCheck();
  }

  /// <summary>
  /// A one-time save migration keyed on SaveData.LastUpdate. Every save below 5 is raised to 5 and
  /// stored. Saves that also have more than 15 completed runs first receive coins, 10 gems and a
  /// message.
  /// </summary>
  private void LastUpdateCheck()
  {
    if (SaveScript.Singleton.SaveData.LastUpdate < 5 && SaveScript.Singleton.SaveData.CompletedRuns > 15) // If its an older version that had bug when buying items
    {
      // Example: 20 completed runs gives 5 extra runs, which adds 300 coins below.
      int extraRuns = SaveScript.Singleton.SaveData.CompletedRuns - 15; // how many games was played in chapter 1 only
      if (extraRuns < 1)
        extraRuns = 1;

      SaveScript.Singleton.SaveData.Coins = SaveScript.Singleton.SaveData.Coins + (60 * extraRuns); // Add coins, how many was played if it was played 1, 2 or 2+ times
      // Example: a balance of 20 coins with 1 extra run becomes 80, and this floor then raises it
      // to 100.
      if(SaveScript.Singleton.SaveData.Coins < 100)
        SaveScript.Singleton.SaveData.Coins = 100; // At least 100 coins

      SaveScript.Singleton.SaveData.Gems = SaveScript.Singleton.SaveData.Gems + 10; // Add some gems

      SaveScript.Singleton.SaveData.LastUpdate = 5; // Version 5

      // The menu's copies must be refreshed, because SaveData below copies CoinCount and GemCount
      // back over the save. Without this step the bonus would be overwritten by the old values.
      CoinCount = SaveScript.Singleton.SaveData.Coins;
      GemCount = SaveScript.Singleton.SaveData.Gems;
      CoinCountText.text = CoinCount.ToString();    
      GemCountText.text = GemCount.ToString();

      SaveData();

      ShowMessageBox("Bug Fixed", "An error with negative <color=yellow>coins</color> has been fixed - You should now have the appropriate amount of <color=yellow>coins</color>. You have also" +
                      " recieved an extra 10 <color=lime>gems</color> as an apology for the inconvenience."); // Show message
    }
    // After the first block LastUpdate is already 5, so this block runs only for saves that did
    // not qualify for the bonus.
    if(SaveScript.Singleton.SaveData.LastUpdate < 5) // Else if its changing from other version its cool to update to 5.0, no rewards
    {        
      SaveScript.Singleton.SaveData.LastUpdate = 5;
      SaveData();
    }
  }

  // ----------- IAP -----------

  public void SetIAPPrices()
  {
    // An empty or single-space price becomes the text "Not Available". IAPBuy, ShowIAPPromo and
    // ShowNotEnoughBox all compare against that exact text.
    if (SaveScript.Singleton.IAPPrice1 == string.Empty || SaveScript.Singleton.IAPPrice1 == " ")
      SaveScript.Singleton.IAPPrice1 = "Not Available";
    if (SaveScript.Singleton.IAPPrice2 == string.Empty || SaveScript.Singleton.IAPPrice2 == " ")
      SaveScript.Singleton.IAPPrice2 = "Not Available";
    if (SaveScript.Singleton.IAPPrice3 == string.Empty || SaveScript.Singleton.IAPPrice3 == " ")
      SaveScript.Singleton.IAPPrice3 = "Not Available";
    if (SaveScript.Singleton.IAPPrice4 == string.Empty || SaveScript.Singleton.IAPPrice4 == " ")
      SaveScript.Singleton.IAPPrice4 = "Not Available";

    // This menu shows only packs 1 to 3. Price 4 is passed to the special offer instead.
    IAPMenu.GetComponent<PriceHolderScript>().IAPText1.text = SaveScript.Singleton.IAPPrice1; // Displays price on Prices for Gems Menu
    IAPMenu.GetComponent<PriceHolderScript>().IAPText2.text = SaveScript.Singleton.IAPPrice2;
    IAPMenu.GetComponent<PriceHolderScript>().IAPText3.text = SaveScript.Singleton.IAPPrice3;

    if (SaveScript.Singleton.IAPPrice1 != "Not Available") // Shows good deals and percentage to best deal if all are available
    {
      if (SaveScript.Singleton.IAPPrice1Dec == 0.01f && SaveScript.Singleton.IAPPrice3Dec == 0.01f) 
      { // This only happend if somehow user entered to this menu with code not available but still clicking buy
        SaveScript.Singleton.IAPPrice1Dec = 0.99f; // So it wont show % of no profit
        SaveScript.Singleton.IAPPrice2Dec = 1.99f;
        SaveScript.Singleton.IAPPrice3Dec = 3.99f;
      }

      // Price per gem for each pack, using the same pack sizes of 5, 12 and 28 that BoughtGems
      // grants.
      float Pack1 = SaveScript.Singleton.IAPPrice1Dec / 5; // Calculates the profittable percentages
      float Pack2 = SaveScript.Singleton.IAPPrice2Dec / 12;
      float Pack3 = SaveScript.Singleton.IAPPrice3Dec / 28;

      // The percentage by which pack 1 costs more per gem than pack 2 or pack 3. Example with
      // prices 0.99, 1.99 and 3.99: the per-gem prices are 0.198, 0.1658 and 0.1425, which give
      // 19% and 39%.
      int Percentage1 = Mathf.RoundToInt((100 / Pack2) * (Pack1) - 100);
      int Percentage2 = Mathf.RoundToInt((100 / Pack3) * (Pack1) - 100);

      IAPMenu.GetComponent<PriceHolderScript>().IAPSave1.text = Percentage1.ToString() + "%\r\nMORE!";
      IAPMenu.GetComponent<PriceHolderScript>().IAPSave2.text = Percentage2.ToString() + "%\r\nMORE!";
      // Shows the badge containers. When pack 1 is unavailable this block is skipped and the
      // badges keep their current state.
      IAPMenu.GetComponent<PriceHolderScript>().IAPSave1.transform.parent.gameObject.SetActive(true);
      IAPMenu.GetComponent<PriceHolderScript>().IAPSave2.transform.parent.gameObject.SetActive(true);
    }
  }

  public void BoughtGems(int i) // Called by callback of IAP purchaser when a purchase succeded, i is the neumeration of the item bought
  {
    // Pack sizes: 1 gives 5 gems, 2 gives 12, 3 gives 28 and 4 gives 15. Any other value leaves 0,
    // but the save and the message below still run.
    int bought = 0;
    if (i == 1)
    {
      bought = 5;
    }
    if (i == 2)
    {
      bought = 12;
    }
    if (i == 3)
    {
      bought = 28;
    }
    if(i == 4)
    {
      bought = 15;
    }

    GemCount = GemCount + bought;
    GemCountText.text = GemCount.ToString();
    // GemsBought adds up every purchased amount and is kept apart from the spendable balance.
    SaveScript.Singleton.SaveData.GemsBought = SaveScript.Singleton.SaveData.GemsBought + bought;

    // Saves right away so the purchase is kept even if no later save happens.
    SaveData();

    ShowMessageBox("Purchase Successful", "Successfully bought " + bought + " <color=lime>gems</color>. Enjoy!");
  }

  public void IAPBuy(int i) // buttons from menu called this func with the neumeration of the item to be bought
  {
    // Any purchase attempt closes the promo popup first. Values outside 1 to 4 do nothing beyond
    // this.
    IAPPromo.SetActive(false);
    if (i == 1)
    {
      // The "Not Available" text stops the call to the purchaser and shows a message instead.
      if (SaveScript.Singleton.IAPPrice1 == "Not Available")
      {
        ShowMessageBox("Not available", "Item not available. Could not connect to server. Check your internet connection and try again");
        return;
      }
      SaveScript.Singleton.purchaser.BuySmallGem(); // Access saveScript purchaser reference and calls BuySmallGem() (5 gems)
    }
    if (i == 2)
    {
      if (SaveScript.Singleton.IAPPrice2 == "Not Available")
      {
        ShowMessageBox("Not available", "Item not available. Could not connect to server. Check your internet connection and try again");
        return;
      }
      SaveScript.Singleton.purchaser.BuyMediumGem();
    }
    if (i == 3)
    {
      if (SaveScript.Singleton.IAPPrice3 == "Not Available")
      {
        ShowMessageBox("Not available", "Item not available. Could not connect to server. Check your internet connection and try again");
        return;
      }
      SaveScript.Singleton.purchaser.BuyBigGem();
    }
    if (i == 4)
    {
      // Pack 4 also closes the special offer popup before the availability check.
      SpecialOffer.SetActive(false);
      if (SaveScript.Singleton.IAPPrice4 == "Not Available")
      {
        ShowMessageBox("Not available", "Item not available. Could not connect to server. Check your internet connection and try again");
        return;
      }
      SaveScript.Singleton.purchaser.BuyStartPack();
    }
  }

  public void IAPFailed(string errormessage) // Callback called by purchaser when IAP fails
  {
    ShowMessageBox("Error Occurred", errormessage); // use the error message text to display
  }
  
  /* ----------------------------------------------------    
     --------------  Scene ---------------------------- 
     ------------------------------------------------- */

  private void BikeSetup(int bike) // Used when scene is loaded and when selecting the bike, to set the objects and colors = bike index, 0 first etc
  {
    // Index ranges: 0 to 3 pick the first model, 4 to 7 the second and 8 to 11 the third; the
    // position inside the range picks the color pair. Example: bike 6 activates Bike2 with
    // Bike2Colors1[2] and Bike2Colors2[2]. An index of 12 or more changes nothing.
    if (bike < 4)
    {
      Bike2.SetActive(false);
      Bike3.SetActive(false);
      Bike1.SetActive(true);
      Bike1Mats[0].color = Bike1Colors1[bike];    // Set the material colors
      Bike1Mats[1].color = Bike1Colors2[bike];
    }
    else if (bike < 8)
    {
      Bike1.SetActive(false);
      Bike3.SetActive(false);
      Bike2.SetActive(true);
      Bike2Mats[0].color = Bike2Colors1[bike-4];
      Bike2Mats[1].color = Bike2Colors2[bike-4];
    }
    else if (bike < 12)
    {
      Bike1.SetActive(false);
      Bike2.SetActive(false);
      Bike3.SetActive(true);
      Bike3Mats[0].color = Bike3Colors1[bike-8];
      Bike3Mats[1].color = Bike3Colors2[bike-8];
    }
    
  }

  private void LoadSaveData()
  {
    // PlayerPrefs returns 0 for a missing key, so a first launch shows map 0.
    CurrentSelectedMap = PlayerPrefs.GetInt("CurrentSelectedMap");
    BackgroundSprite.sprite = MapSprites[CurrentSelectedMap];

    // Save Data
    SaveScript.Singleton.LoadToSaveData();
    bool SaveExists = SaveScript.Singleton.HasSave();

    if (SaveExists)
    {
      GemCount = SaveScript.Singleton.SaveData.Gems;
      CoinCount = SaveScript.Singleton.SaveData.Coins;
      OwnedMaps = SaveScript.Singleton.SaveData.OwnedMaps;
      OwnedChars = SaveScript.Singleton.SaveData.OwnedChars;
      OwnedBikes = SaveScript.Singleton.SaveData.OwnedBikes;

      // Set up main menu and scene
      GemCountText.text = GemCount.ToString();
      CoinCountText.text = CoinCount.ToString();

      CurrentSelectedChar = SaveScript.Singleton.SaveData.ActiveChar;
      // Only the saved character is switched on here. The other characters keep their state in the
      // scene.
      Characters[CurrentSelectedChar].SetActive(true);

      CurrentSelectedBike = SaveScript.Singleton.SaveData.ActiveBike;
      // Shows the saved scooter model and applies its colors.
      BikeSetup(CurrentSelectedBike);
    }
    else
    {
      FirstSetupNoSave(); // First time the game is lauched
    }
  }

  /// <summary>
  /// Copies the menu's balances and ownership arrays into SaveScript.Singleton.SaveData and has
  /// SaveScript store it. Skill levels, tricks and active selections are written straight into
  /// SaveData elsewhere and are stored by this same call.
  /// </summary>
  private void SaveData()
  {
    SaveScript.Singleton.SaveData.Gems = GemCount;
    SaveScript.Singleton.SaveData.Coins = CoinCount;
    SaveScript.Singleton.SaveData.OwnedMaps = OwnedMaps;
    SaveScript.Singleton.SaveData.OwnedChars = OwnedChars;
    SaveScript.Singleton.SaveData.OwnedBikes = OwnedBikes;

    SaveScript.Singleton.SaveFromSaveData();
  }

  private void FirstSetupNoSave()
  {
    // First Setup only
    OwnedMaps[0] = true;
    // The first map, character and scooter are owned and selected from the start.
    OwnedChars[0] = true;
    OwnedBikes[0] = true;

    CurrentSelectedChar = 0;
    SaveScript.Singleton.SaveData.ActiveChar = 0;
    Characters[CurrentSelectedChar].SetActive(true);

    CurrentSelectedBike = 0;
    SaveScript.Singleton.SaveData.ActiveBike = 0;
    BikeSetup(CurrentSelectedBike);
    
    // Starting skill levels by character index, one value for skill 1 and one for skill 2.
    // SetUpCharSelection fills that many of the 10 points.
    SaveScript.Singleton.SaveData.OwnedCharSkills1[0] = 0;
    SaveScript.Singleton.SaveData.OwnedCharSkills2[0] = 0;
    SaveScript.Singleton.SaveData.OwnedCharSkills1[1] = 1;
    SaveScript.Singleton.SaveData.OwnedCharSkills2[1] = 0;
    SaveScript.Singleton.SaveData.OwnedCharSkills1[2] = 1;
    SaveScript.Singleton.SaveData.OwnedCharSkills2[2] = 1;
    SaveScript.Singleton.SaveData.OwnedCharSkills1[3] = 1;
    SaveScript.Singleton.SaveData.OwnedCharSkills2[3] = 2;
    SaveScript.Singleton.SaveData.OwnedCharSkills1[4] = 2;
    SaveScript.Singleton.SaveData.OwnedCharSkills2[4] = 2;
    SaveScript.Singleton.SaveData.OwnedCharSkills1[5] = 3;
    SaveScript.Singleton.SaveData.OwnedCharSkills2[5] = 2;

    // Starting skill levels for scooter indices 0 to 11, the same 12 indices that BikeSetup
    // handles.
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[0] = 0;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[0] = 0;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[1] = 1;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[1] = 0;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[2] = 0;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[2] = 1;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[3] = 1;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[3] = 0;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[4] = 2;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[4] = 1;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[5] = 0;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[5] = 3;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[6] = 1;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[6] = 2;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[7] = 3;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[7] = 0;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[8] = 4;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[8] = 1;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[9] = 3;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[9] = 2;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[10] = 1;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[10] = 4;
    SaveScript.Singleton.SaveData.OwnedBikeSkills1[11] = 2;
    SaveScript.Singleton.SaveData.OwnedBikeSkills2[11] = 3;
    
    SaveData(); // save is based on save data (saveScript ref)

    // DeleteAll also clears CurrentSelectedMap and every Highscore key. It runs before the writes
    // below, so the quality and sound defaults survive it.
    PlayerPrefs.DeleteAll(); // Reset these playerprefs if they exist already
    // Writes ActiveQuality, which Start reads once LoadSaveData returns.
    QualityBasedOnDevice();
    PlayerPrefs.SetInt("MusicEnabled", 1);
    PlayerPrefs.SetInt("SoundsEnabled", 1);
    PlayerPrefs.SetInt("ShowGUIEnabled", 1);
  }

  /// <summary>
  /// Quality starts at 1 (high) and drops to 0 (medium) for Android API 22 or lower, or for an iOS
  /// version below 8. The result goes to both the field and PlayerPrefs.
  /// </summary>
  private void QualityBasedOnDevice()
  {
    try
    {
    PlayerPrefs.SetInt("ActiveQuality", 1); // Start with quality == 1
    ActiveQuality = 1;
    string os = SystemInfo.operatingSystem;
    if (os.StartsWith("Android")) // Gets operating system 
    {
      // The API number is the first word after the first '-' in the OS string. Any other
      // layout throws, and the catch leaves quality 1.
      string[] versiondigit = os.Split('-');
      int android = int.Parse(versiondigit[1].Split(' ')[0]);
      if (android <= 22) // Android API 22 or lower, use quality == 0
      {
        PlayerPrefs.SetInt("ActiveQuality", 0);
        ActiveQuality = 0;
      }
    }
    else if (os.StartsWith("iPhone")) // iPhone OS.* with OS == stingOS, to extract digit from string read referente to split method and Parsing numbers
    {
      // The third space-separated word is read as the version. Example: "iPhone OS 7.1" gives 7.1,
      // which is below 8. A version with two dots, such as 12.4.1, fails float.Parse and goes to
      // the catch.
      string[] versiondigit = os.Split(' ');
      string digit = versiondigit[2];
      float iphone = float.Parse(digit);

      if (iphone < 8f) // if its iOS version lower than 8 use quality 0
      {
        PlayerPrefs.SetInt("ActiveQuality", 0);
        ActiveQuality = 0;
      }
    }
    }
    catch(Exception) // If error keep the high quality
    {
      // Every parse or index failure ends here. Quality stays at 1, because the drop to 0 only
      // happens after a successful parse.
      return;
    }
    
  }

  /// <summary>
  /// Sets DoMove back to 0 0.2 seconds after Update sets it, so the animator sees the move value
  /// for only a short time.
  /// </summary>
  IEnumerator ResetAnim()
  {
    yield return new WaitForSeconds(0.2f);
    Anim.SetInteger("DoMove", 0);
  }

  // Update is called once per frame
  void Update() 
  {
    // Releasing the S key writes the save.
    if (Input.GetKeyUp(KeyCode.S))
    {
      SaveData();
    }
    // Idle animation timer. Each time it fires it moves NextMove on by one, sends it to the
    // animator and schedules the next move 6 to 12 seconds later.
    if (Time.time > NextTimeForRandomAnim)
    {
      NextMove++;
      // Gives the sequence 1, 2, 3, 0, 1, and so on. The 0 step sends the same value the reset
      // coroutine uses.
      if (NextMove >= 4) // Loop the movements
        NextMove = 0;
      Anim.SetInteger("DoMove", NextMove);

      float RandomTime = UnityEngine.Random.Range(6f,12f); // Random time base
      NextTimeForRandomAnim = Time.time + RandomTime;

      // Resets the move so it doesnt run all times
      StartCoroutine(ResetAnim());
    }

    // Mobile back
    if (Input.GetKeyDown(KeyCode.Escape)) // Back button
    {
      // Escape closes the topmost layer first: the confirm box, then the message box, the gem
      // menu, options, and last a selector, which goes back to the main view. On the main view
      // with nothing open it does nothing.
      if (ConfirmBox.activeInHierarchy)
      {
        ConfirmBox.SetActive(false);
      }
      else if(MessageBox.activeInHierarchy)
      {
        MessageBox.SetActive(false);
      }
      else if(IAPMenu.activeInHierarchy) // IAP
      {
        IAPMenu.SetActive(false);
      }
      else if(OptionsMenu.activeInHierarchy) // Options
      {
        OptionsMenu.SetActive(false);
      }
      else if(Showing > 0)
      {
        MainButtonClick(0); // Go back to main
      }
    }

    // MainButtonClick sets ShowScroll whenever it opens a selector, so one selector is dragged or
    // snapped each frame.
    if (ShowScroll) // True only if showing a scrollable menu
    {
      if (Showing == 1) // Maps
      {
        ScrollFunction(MapSelector);
      }
      if (Showing == 2) // Chars
      {
        ScrollFunction(CharSelector);
      }
      if (Showing == 3) // Bikes
      {
        ScrollFunction(BikeSelector);
      }
      if (Showing == 4) // Tricks
      {
        ScrollFunction(TrickSelector);
      }
    }

  }

    // ---------------------------------------------
    // -------------------- IAP ---------------------
    // ---------------------------------------------

    public GameObject IAPPromo;
    /// <summary>
    /// Popups closed by IAPBuy and by their own close methods.
    /// </summary>
    public GameObject SpecialOffer;

    public void ShowIAPPromo()
    {
      // The prices must already have been set by SetIAPPrices. The save badges are copied from
      // IAPMenu's labels, not computed again.
      IAPPromo.SetActive(true);
      IAPPromo.GetComponent<PriceHolderScript>().IAPText1.text = SaveScript.Singleton.IAPPrice1; // Get text and show in prices menu
      IAPPromo.GetComponent<PriceHolderScript>().IAPText2.text = SaveScript.Singleton.IAPPrice2;
      IAPPromo.GetComponent<PriceHolderScript>().IAPText3.text = SaveScript.Singleton.IAPPrice3;

      if (SaveScript.Singleton.IAPPrice1 != "Not Available") // Shows good deals and percentage to best deal
      {
        IAPPromo.GetComponent<PriceHolderScript>().IAPSave1.text = IAPMenu.GetComponent<PriceHolderScript>().IAPSave1.text; // Get text and show in prices menu
        IAPPromo.GetComponent<PriceHolderScript>().IAPSave2.text = IAPMenu.GetComponent<PriceHolderScript>().IAPSave2.text;
        IAPPromo.GetComponent<PriceHolderScript>().IAPSave1.transform.parent.gameObject.SetActive(true);
        IAPPromo.GetComponent<PriceHolderScript>().IAPSave2.transform.parent.gameObject.SetActive(true);
      }
      else
      {
        // When pack 1 is unavailable the promo closes right after it opens.
        IAPPromo.SetActive(false);
      }
    }

    public void CloseIAPPromo()
    {
      IAPPromo.SetActive(false);
    }

    public void ShowSpecialOffer(int i) // 1 if showing because user was not enough gems, 0 if showing because user walked
    {
      SpecialOffer.SetActive(true);
      // SetOffer receives the price text, which can be "Not Available", together with the reason
      // code.
      SpecialOffer.GetComponent<SpecialOfferScript>().SetOffer(SaveScript.Singleton.IAPPrice4, i);
    }

    public void CloseSpecialOffer()
    {
      SpecialOffer.SetActive(false);
    }

    //---------------------------

    public void ButtonDontRate()
    {
      RateScreen.SetActive(false);
    }

    public void ButtonDoRate()
    {
      // DidRate is saved before the store page opens.
      SaveScript.Singleton.SaveData.DidRate = true;
      SaveScript.Singleton.SaveFromSaveData();
      RateScreen.SetActive(false);
      Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? RateLinkIOS : RateLinkAndroid);
    }

    public void ButtonQuestionMark() // Tutotial button
    {
      // With pending action 888, a Yes makes ConfirmBoxAnswered save, set the tutorial flag and
      // load scene 1.
      ConfirmBoxIs = 888;
      ShowConfirmBox("Tutorial", "Would you like to play the tutorial, to learn the basics of the game?");
    }

    // ---------------------- Map Selection -------------------------

    public void BuyMapWithCoins(int map) // called by button
    {      
      // Centers the selector on this map first. That sets ActiveScroll, which ConfirmBoxAnswered
      // uses to pick the map to buy.
      SetUpMapSelection(map);
      if (CoinCount >= MapCoinPrices[map]) // if has enough coins, shows the confirm box
      {
        ConfirmBoxIs = 1;           
        ShowConfirmBox("Buy Map", "Are you sure you want to buy the map <color=yellow>'" + MapNames[map] + "'</color>  for " + MapCoinPrices[map] + " <color=yellow>coins</color>?");
      }
      else // If dont have enough coins, show the not enough box
      {
        // The gem price is passed even in the coin case, so the box can suggest a gem pack sized
        // to the gem shortfall.
        ShowNotEnoughBox("Not enough coins", "You do not have enough <color=yellow>coins</color> to buy this map. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this map?", 
          MapGemPrices[map]);
      }
    }

    public void BuyMapWithGems(int map)
    {
      SetUpMapSelection(map);
      if (GemCount >= MapGemPrices[map])
      {
        ConfirmBoxIs = 2;   
        ShowConfirmBox("Buy Map", "Are you sure you want to buy the map <color=yellow>'" + MapNames[map] + "'</color> for " + MapGemPrices[map] + " <color=lime>gems</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough gems", "You do not have enough <color=lime>gems</color> to buy this map. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this map?", MapGemPrices[map]);
      }      
    }

    // ------------------- Char Selection ------------------

    public void BuyCharWithCoins(int Char)
    {
      // Like the map purchase, this sets ActiveScroll to the character that the confirm handler
      // will buy.
      SetUpCharSelection(Char);
      if (CoinCount >= CharCoinPrices[Char])
      {
        ConfirmBoxIs = 3;
        ShowConfirmBox("Buy Character", "Are you sure you want to buy the character <color=yellow>'" + CharNames[Char] + "'</color> for " + CharCoinPrices[Char] + " <color=yellow>coins</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough coins", "You do not have enough <color=yellow>coins</color> to buy this character. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this character?", 
          CharGemPrices[Char]);
      }
    }

    public void BuyCharWithGems(int Char)
    {
      SetUpCharSelection(Char);
      if (GemCount >= CharGemPrices[Char])
      {
        ConfirmBoxIs = 4;
        ShowConfirmBox("Buy Character", "Are you sure you want to buy the character <color=yellow>'" + CharNames[Char] + "'</color> for " + CharGemPrices[Char] + " <color=lime>gems</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough gems", "You do not have enough <color=lime>gems</color> to buy this character. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this character?", 
          CharGemPrices[Char]);
      }
    }

    // -------------------- Bike Selection ----------------------

    public void BuyBikeWithCoins(int Bike)
    {
      // Sets ActiveScroll to the scooter that the confirm handler will buy.
      SetUpBikeSelection(Bike);
      if (CoinCount >= BikeCoinPrices[Bike])
      {
        ConfirmBoxIs = 5;
        ShowConfirmBox("Buy Scooter", "Are you sure you want to buy the scooter <color=yellow>'" + BikeNames[Bike] + "'</color> for " + BikeCoinPrices[Bike] + " <color=yellow>coins</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough coins", "You do not have enough <color=yellow>coins</color> to buy this scooter. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this scooter?", 
          BikeGemPrices[Bike]);
      }
    }

    public void BuyBikeWithGems(int Bike)
    {
      SetUpBikeSelection(Bike);
      if (GemCount >= BikeGemPrices[Bike])
      {
        ConfirmBoxIs = 6;
        ShowConfirmBox("Buy Scooter", "Are you sure you want to buy the scooter <color=yellow>'" + BikeNames[Bike] + "'</color> for " + BikeGemPrices[Bike] + " <color=lime>gems</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough gems", "You do not have enough <color=lime>gems</color> to buy this scooter. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this scooter?", 
          BikeGemPrices[Bike]);
      }
    }

    public void BuyCharSkill1WithCoins(int Char)
    {
      SetUpCharSelection(Char);
      // The price index is the character's current level in skill 1. Example: at level 2 both the
      // check and the message use CharSkillCoinPrices[2].
      if (CoinCount >= CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedCharSkills1[Char]])
      {
        ConfirmBoxIs = 11;
        ShowConfirmBox("Upgrade Character", "Are you sure you want to upgrade this skill for " + CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedCharSkills1[Char]] + " <color=yellow>coins</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough coins", "You do not have enough <color=yellow>coins</color> to buy this skill. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this skill?", 
          CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedCharSkills1[Char]]);
      }     
    }

    public void BuyCharSkill1WithGems(int Char)
    {
      SetUpCharSelection(Char);
      if (GemCount >= CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedCharSkills1[Char]])
      {
        ConfirmBoxIs = 12;
        ShowConfirmBox("Upgrade Character", "Are you sure you want to upgrade this skill for " + CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedCharSkills1[Char]] + " <color=lime>gems</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough gems", "You do not have enough <color=lime>gems</color> to buy this skill. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this skill?", 
          CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedCharSkills1[Char]]);
      }
    }

    public void BuyCharSkill2WithCoins(int Char)
    {
      SetUpCharSelection(Char);
      // Same as skill 1, but indexed by the level stored in OwnedCharSkills2.
      if (CoinCount >= CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedCharSkills2[Char]])
      {
        ConfirmBoxIs = 13;
        ShowConfirmBox("Upgrade Character", "Are you sure you want to upgrade this skill for " + CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedCharSkills2[Char]] + " <color=yellow>coins</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough coins", "You do not have enough <color=yellow>coins</color> to buy this skill. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this skill?", 
          CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedCharSkills2[Char]]);
      }     
    }

    public void BuyCharSkill2WithGems(int Char)
    {
      SetUpCharSelection(Char);
      if (GemCount >= CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedCharSkills2[Char]])
      {
        ConfirmBoxIs = 14;
        ShowConfirmBox("Upgrade Character", "Are you sure you want to upgrade this skill for " + CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedCharSkills2[Char]] + " <color=lime>gems</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough gems", "You do not have enough <color=lime>gems</color> to buy this skill. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this skill?", 
          CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedCharSkills2[Char]]);
      }
    }

    public void BuyBikeSkill1WithCoins(int Bike)
    {
      SetUpBikeSelection(Bike);
      // Scooter skills are priced from the character skill tables, indexed by the scooter's own
      // current level.
      if (CoinCount >= CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills1[Bike]])
      {
        ConfirmBoxIs = 21;
        ShowConfirmBox("Upgrade Scooter", "Are you sure you want to upgrade this skill for " + CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills1[Bike]] + " <color=yellow>coins</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough coins", "You do not have enough <color=yellow>coins</color> to buy this skill. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this skill?", 
          CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills1[Bike]]);
      }     
    }

    public void BuyBikeSkill1WithGems(int Bike)
    {
      SetUpBikeSelection(Bike);
      if (GemCount >= CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills1[Bike]])
      {
        ConfirmBoxIs = 22;
        ShowConfirmBox("Upgrade Scooter", "Are you sure you want to upgrade this skill for " + CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills1[Bike]] + " <color=lime>gems</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough gems", "You do not have enough <color=lime>gems</color> to buy this skill. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this skill?", 
          CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills1[Bike]]);
      }
    }

    public void BuyBikeSkill2WithCoins(int Bike)
    {
      SetUpBikeSelection(Bike);
      if (CoinCount >= CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills2[Bike]])
      {
        ConfirmBoxIs = 23;
        ShowConfirmBox("Upgrade Scooter", "Are you sure you want to upgrade this skill for " + CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills2[Bike]] + " <color=yellow>coins</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough coins", "You do not have enough <color=yellow>coins</color> to buy this skill. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this skill?", 
          CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills2[Bike]]);
      }     
    }

    public void BuyBikeSkill2WithGems(int Bike)
    {
      SetUpBikeSelection(Bike);
      if (GemCount >= CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills2[Bike]])
      {
        ConfirmBoxIs = 24;
        ShowConfirmBox("Upgrade Scooter", "Are you sure you want to upgrade this skill for " + CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills2[Bike]] + " <color=lime>gems</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough gems", "You do not have enough <color=lime>gems</color> to buy this skill. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this skill?", 
          CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills2[Bike]]);
      }
    }

    // ------------------- Trick Selection ------------------
    public void BuyTrickWithCoins(int trick)
    {
      SetUpTrickSelection(trick);
      // Sets ActiveScroll to this trick first, then offers the coin price or falls back to the
      // not-enough box with the trick's gem price.
      if (CoinCount >= TrickCoinPrices[trick])
      {
        ConfirmBoxIs = 31;
        ShowConfirmBox("Buy Trick", "Are you sure you want to buy this trick for " + TrickCoinPrices[trick] + " <color=yellow>coins</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough coins", "You do not have enough <color=yellow>coins</color> to buy this trick. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this trick?", 
          TrickGemPrices[trick]);
      }
    }

    public void BuyTrickWithGems(int trick)
    {
      SetUpTrickSelection(trick);
      if (GemCount >= TrickGemPrices[trick])
      {
        ConfirmBoxIs = 32;
        ShowConfirmBox("Buy Trick", "Are you sure you want to buy this trick for " + TrickGemPrices[trick] + " <color=lime>gems</color>?");
      }
      else
      {
        ShowNotEnoughBox("Not enough gems", "You do not have enough <color=lime>gems</color> to buy this trick. Do you want to watch a rewarded video ad and recieve 30 <color=yellow>coins</color>, or purchase <color=lime>gems</color> to buy this trick?", 
          TrickGemPrices[trick]);
      }
    }

    // ------------ Confirm Box ---------------

    private void ShowConfirmBox(string Title, string Text)
    {
      // The box holds no action of its own. Callers set ConfirmBoxIs before they call this.
      ConfirmBox.SetActive(true);
      ConfirmBoxTitle.text = Title;
      ConfirmBoxText.text = Text;
    }

    // --------- Not enough box -----------

    public GameObject NotEnoughBox;
    public Text NotEnoughTitle;
    public Text NotEnoughText;
    public Text NotEnoughIAPText;
    /// <summary>
    /// Pack number 1 to 3 chosen by ShowNotEnoughBox and passed to IAPBuy if the player picks the
    /// purchase option.
    /// </summary>
    private int NotEnoughSuggested;

    private void ShowNotEnoughBox(string title, string text, int gemprice)
    {
      NotEnoughBox.SetActive(true);
      NotEnoughTitle.text = title;
      NotEnoughText.text = text;

      // Suggests the smallest pack that covers the gem shortfall. A shortfall up to 5, or none at
      // all, suggests 5 gems; 6 to 12 suggests 12; anything above 12 suggests 28. Example: a price
      // of 20 with 10 gems is short by 10, so pack 2 is suggested.
      int GetGems = gemprice - GemCount;
      int GemSuggested = 5;
      NotEnoughSuggested = 1;

      if (GetGems > 5)
      {
        GemSuggested = 12;
        NotEnoughSuggested = 2;
      }

      if (GetGems > 12)
      {
        GemSuggested = 28;
        NotEnoughSuggested = 3;
      }

      string TextForIAP = SaveScript.Singleton.IAPPrice1;
      if (GemSuggested == 12)
        TextForIAP = SaveScript.Singleton.IAPPrice2;
      if (GemSuggested == 28)
        TextForIAP = SaveScript.Singleton.IAPPrice3;

      // Example label: "x12 - " followed by pack 2's price text.
      string theText = "x" + GemSuggested.ToString() + " - " + TextForIAP;

      // When the pack is unavailable the whole label becomes the "Not Available" text.
      if (TextForIAP == "Not Available")
        theText = "Not Available";

      NotEnoughIAPText.text = theText;
    }

    /// <summary>
    /// 0 closes the box, 1 starts a rewarded ad, and 2 buys the suggested pack through IAPBuy,
    /// which repeats the availability check.
    /// </summary>
    public void NotEnoughBoxAnswered(int i)
    {
      NotEnoughBox.SetActive(false);
      if(i == 0)
      {
        NotEnoughBox.SetActive(false);
      }
      if (i == 1)
      {
        NotEnoughBox.SetActive(false);
        ShowRewardedAd();
      }
      if (i == 2)
      {
        NotEnoughBox.SetActive(false);
        IAPBuy(NotEnoughSuggested);
      }
    }

    // ---- Confirm box answered --------

    public void ConfirmBoxAnswered(int i)
    {
      // Any value other than 1 counts as No and only closes the box.
      bool Yes = false;
      if (i == 1) // 1 - Yes, 0 - No
        Yes = true;
      if (!Yes)
      {
        ConfirmBox.SetActive(false);
        return; // No was answered, nothing else
      }

      // The branches are separate ifs, but none of them changes ConfirmBoxIs, so at most one runs
      // for a given answer.
      if(ConfirmBoxIs == 999) // Watch ad confirm box
      {
        ConfirmBox.SetActive(false);
        IAPButtonClick();
      }

      if(ConfirmBoxIs == 888) // Tutorial
      {
        ConfirmBox.SetActive(false);
        // Saves first so the balances reach SaveScript before the scene changes.
        SaveData();
        SaveScript.Singleton.ShowTutorial = true;
        LoadingScreen.SetActive(true);
        SceneManager.LoadScene(1);
      }

      if (ConfirmBoxIs == 700) // Watch rewarded video ad
      {
        ConfirmBox.SetActive(false);
        if (Yes)
        {
          ShowRewardedAd();
        }
      }

      if(ConfirmBoxIs == 1) // Buy map with coins
      {
        // SelectMapButton sets CurrentSelectedMap to the map being bought, so the price and
        // ownership lines below use its index. Reversing the order would charge the map that was
        // selected before. ActiveScroll still names that map, because the buy method centered the
        // selector at x = -864·k and the snap step turns that position back into k.
        SelectMapButton(ActiveScroll);
        ConfirmBox.SetActive(false);
        CoinCount = CoinCount - MapCoinPrices[CurrentSelectedMap];
        OwnedMaps[CurrentSelectedMap] = true;
        SaveData();
        CoinCountText.text = CoinCount.ToString();
      }
      if(ConfirmBoxIs == 2) // Buy map with gems
      {
        SelectMapButton(ActiveScroll);
        ConfirmBox.SetActive(false);
        GemCount = GemCount - MapGemPrices[CurrentSelectedMap];
        OwnedMaps[CurrentSelectedMap] = true;
        SaveData();
        GemCountText.text = GemCount.ToString();
      }
      if (ConfirmBoxIs == 3) // Buy Char with coins
      {
        // Buying a character also selects it. SetUpCharSelection then runs again so the cards show
        // the new ownership.
        SelectCharButton(ActiveScroll);
        ConfirmBox.SetActive(false);
        CoinCount = CoinCount - CharCoinPrices[CurrentSelectedChar];
        OwnedChars[CurrentSelectedChar] = true;
        SaveData();
        CoinCountText.text = CoinCount.ToString();
        SetUpCharSelection(ActiveScroll);
      }
      if (ConfirmBoxIs == 4) // Buy Char with gems
      {
        SelectCharButton(ActiveScroll);
        ConfirmBox.SetActive(false);
        GemCount = GemCount - CharGemPrices[CurrentSelectedChar];
        OwnedChars[CurrentSelectedChar] = true;
        SaveData();
        GemCountText.text = GemCount.ToString();
        SetUpCharSelection(ActiveScroll);
      }

      if (ConfirmBoxIs == 5) // Buy Bike with coins
      {
        // As with characters, the scooter is selected before its price is charged by
        // CurrentSelectedBike, and then the cards are rebuilt.
        SelectBikeButton(ActiveScroll);
        ConfirmBox.SetActive(false);
        CoinCount = CoinCount - BikeCoinPrices[CurrentSelectedBike];
        OwnedBikes[CurrentSelectedBike] = true;
        SaveData();
        CoinCountText.text = CoinCount.ToString();
        SetUpBikeSelection(ActiveScroll);
      }
      if (ConfirmBoxIs == 6) // Buy Bike with gems
      {
        SelectBikeButton(ActiveScroll);
        ConfirmBox.SetActive(false);
        GemCount = GemCount - BikeGemPrices[CurrentSelectedBike];
        OwnedBikes[CurrentSelectedBike] = true;
        SaveData();
        GemCountText.text = GemCount.ToString();
        SetUpBikeSelection(ActiveScroll);
      }

      if(ConfirmBoxIs == 11) // Upgrade Char with coins
      {
        ConfirmBox.SetActive(false);
        // Charges the price of the current level, then raises the level by one. Example: level 3
        // costs CharSkillCoinPrices[3] and becomes level 4. Character upgrades do not change the
        // selected character.
        CoinCount = CoinCount - CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedCharSkills1[ActiveScroll]];
        SaveScript.Singleton.SaveData.OwnedCharSkills1[ActiveScroll]++; // Increase +1, maximum is 10, but wont be sold if already max
        SaveData();
        CoinCountText.text = CoinCount.ToString();
        SetUpCharSelection(ActiveScroll);
      }

      if(ConfirmBoxIs == 12) // Upgrade char with gems
      {
        ConfirmBox.SetActive(false);
        GemCount = GemCount - CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedCharSkills1[ActiveScroll]];
        SaveScript.Singleton.SaveData.OwnedCharSkills1[ActiveScroll]++; // Increase +1
        SaveData();
        GemCountText.text = GemCount.ToString();
        SetUpCharSelection(ActiveScroll);
      }

      if (ConfirmBoxIs == 13) // Upgrade char with coins
      {
        ConfirmBox.SetActive(false);
        CoinCount = CoinCount - CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedCharSkills2[ActiveScroll]];
        SaveScript.Singleton.SaveData.OwnedCharSkills2[ActiveScroll]++;
        SaveData();
        CoinCountText.text = CoinCount.ToString();
        SetUpCharSelection(ActiveScroll);
      }

      if (ConfirmBoxIs == 14) // Upgrade char with gems
      {
        ConfirmBox.SetActive(false);
        GemCount = GemCount - CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedCharSkills2[ActiveScroll]];
        SaveScript.Singleton.SaveData.OwnedCharSkills2[ActiveScroll]++;
        SaveData();
        GemCountText.text = GemCount.ToString();
        SetUpCharSelection(ActiveScroll);
      }

      if (ConfirmBoxIs == 21) // Upgrade Bike with coins
      {
        // Scooter upgrades also select the scooter before the level is charged and raised.
        SelectBikeButton(ActiveScroll);
        ConfirmBox.SetActive(false);
        CoinCount = CoinCount - CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills1[ActiveScroll]];
        SaveScript.Singleton.SaveData.OwnedBikeSkills1[ActiveScroll]++;
        SaveData();
        CoinCountText.text = CoinCount.ToString();
        SetUpBikeSelection(ActiveScroll);
      }

      if (ConfirmBoxIs == 22) // Upgrade Bike with gems
      {
        SelectBikeButton(ActiveScroll);
        ConfirmBox.SetActive(false);
        GemCount = GemCount - CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills1[ActiveScroll]];
        SaveScript.Singleton.SaveData.OwnedBikeSkills1[ActiveScroll]++;
        SaveData();
        GemCountText.text = GemCount.ToString();
        SetUpBikeSelection(ActiveScroll);
      }

      if (ConfirmBoxIs == 23) // Upgrade Bike with coins
      {
        SelectBikeButton(ActiveScroll);
        ConfirmBox.SetActive(false);
        CoinCount = CoinCount - CharSkillCoinPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills2[ActiveScroll]];
        SaveScript.Singleton.SaveData.OwnedBikeSkills2[ActiveScroll]++;
        SaveData();
        CoinCountText.text = CoinCount.ToString();
        SetUpBikeSelection(ActiveScroll);
      }

      if (ConfirmBoxIs == 24) // Upgrade Bike with gems
      {
        SelectBikeButton(ActiveScroll);
        ConfirmBox.SetActive(false);
        GemCount = GemCount - CharSkillGemPrices[SaveScript.Singleton.SaveData.OwnedBikeSkills2[ActiveScroll]];
        SaveScript.Singleton.SaveData.OwnedBikeSkills2[ActiveScroll]++;
        SaveData();
        GemCountText.text = GemCount.ToString();
        SetUpBikeSelection(ActiveScroll);
      }

      if (ConfirmBoxIs == 31) // Buy tricks with coins
      {
        ConfirmBox.SetActive(false);
        // Trick ownership is written straight into SaveData.OwnedTricks. SetUpTrickSelection then
        // reloads OwnedTricks from it.
        CoinCount = CoinCount - TrickCoinPrices[ActiveScroll];
        SaveScript.Singleton.SaveData.OwnedTricks[ActiveScroll] = true;
        SaveData();
        CoinCountText.text = CoinCount.ToString();
        SetUpTrickSelection(ActiveScroll);
      }

      if (ConfirmBoxIs == 32) // Buy tricks with gems
      {
        ConfirmBox.SetActive(false);
        GemCount = GemCount - TrickGemPrices[ActiveScroll];
        SaveScript.Singleton.SaveData.OwnedTricks[ActiveScroll] = true;
        SaveData();
        GemCountText.text = GemCount.ToString();
        SetUpTrickSelection(ActiveScroll);
      }
    }

    // ------------ Message Box ---------------

    private void ShowMessageBox(string Title, string Text)
    {
      MessageBox.SetActive(true);
      MessageBoxTitle.text = Title;
      MessageBoxText.text = Text;
    }

    public void MessageBoxOkay() // Called by button in MessageBox
    {
      MessageBox.SetActive(false);
    }

    // ------------- Scroll Menus -------------

    private void ChangeActiveScroll(int i)
    {

    }

    void ScrollFunction(GameObject Selector) // Slides scrollable menu if is moved by swiping it
    {
      bool Moved = false;
      // The press position is saved before the overlay check, so a drag starts from the touch
      // point.
      if (Input.GetMouseButtonDown(0))
      {
        LastMousePos = Input.mousePosition; // Save first touch position
      }
      // Dragging is blocked while the confirm, gem or message box is open. Snapping still runs in
      // that case.
      if (!ConfirmBox.activeInHierarchy && !IAPMenu.activeInHierarchy && !MessageBox.activeInHierarchy)
      {
        if (Input.GetMouseButton(0))
        {
          Moved = true;

          // Positive when the pointer moved left, which moves the content left to a more negative
          // x.
          float MoveX = LastMousePos.x - Input.mousePosition.x; // Distance dragged

          LastMousePos = Input.mousePosition; // Save last mouse position

          Vector2 pos = Selector.GetComponent<RectTransform>().anchoredPosition; // Get position of scroll holder

          pos.x = pos.x - MoveX; // Apply dragging distance

          if (pos.x > 0) // Stops from moving left right (there is nothing in right)
            pos.x = 0;
          // Example with 3 elements: x is held between -1728 and 0, one 864-unit page per element.
          if (pos.x < -(864 * (ScrollAmount - 1))) // Stops from moving too much right (to infinty, screen width * number of elements in scrollview)
            pos.x = -(864 * (ScrollAmount - 1));

          Selector.GetComponent<RectTransform>().anchoredPosition = pos; // Move the scrollview with the described restrictions

        }
      }
      // The snap step runs on every frame with no button held.
      if (!Moved) // if is not moving by dragging then it fixes the scroll to current closest element
      {
        Vector2 pos = Selector.GetComponent<RectTransform>().anchoredPosition; // Selector

        // Looks at where the current position is, starting from the middle of the first element (half of the 864 element width)
        // and moving one element width further each loop until the position is past the middle
        int active = ScrollAmount;
        // Trace for pos.x = -1000 with 3 elements: the thresholds are 432, -432 and -1296. The
        // first one that -1000 exceeds is -1296, at i = 2, and the decrement below turns that into
        // element 1 at x = -864. If no threshold is passed, active starts at ScrollAmount and ends
        // as the last element.
        float middle = 432f;
        for (int i = 0; i < ScrollAmount; i++)
        {
          if (pos.x > (middle)) // When found correct active,
          {
            active = i;
            break; // Stop loop
          }
          else
          {
            middle = middle - 864f;
          }
        }

        active--; // Active will be currently -1 so reduce one to be correct active
        ActiveScroll = active; // Saves
        float lerp = 864f * - active; // Target position of the active element, 864 * active to the left

        if (pos.x != lerp) // If is not in the place where it should be
        {
          if (pos.x > lerp) // If going left (- numbers)
          {
            // The step depends on Screen.width and the frame time, not on the 864 element width.
            // The clamp below stops it from passing the target.
            pos.x = pos.x - Time.deltaTime * (Screen.width) * 1.5f; // move screen width times 1.5f per sec, fixed with camera. if it gets closer or smaller than lerp fix that
            if (pos.x < lerp)
              pos.x = lerp;
          }
          else // If going right, opposite
          {
            pos.x = pos.x + Time.deltaTime * (Screen.width) * 1.5f;
            if (pos.x > lerp)
              pos.x = lerp;
          }

          Selector.GetComponent<RectTransform>().anchoredPosition = pos; // Add to selector position
        }
      }
    }

    // ----------------------- NOT SCROLLVIEW -----------------------

    public void SkillExplanation(int i)
    {
      // 0 - Style, 1 - Jump power, 2 - Earnings, 3 - Speed
      if(i == 0)
      {
        ShowMessageBox("Style", "Upgrading <color=yellow>Style</color> lets you score more points for each trick.");
      }
      if (i == 1)
      {
        ShowMessageBox("Jump Power", "Upgrading <color=yellow>Jump Power</color> lets you jump higher and longer.");
      }
      if (i == 2)
      {
        ShowMessageBox("Earnings", "Upgrading <color=yellow>Earnings</color> lets you earn more coins for each run.");
      }
      if (i == 3)
      {
        ShowMessageBox("Speed", "Upgrading <color=yellow>Speed</color> increases how fast you can rotate in the air. It also increases your top speed.");
      }
    }

    public void PlayMap() // Called by playbutton
    {
      SaveData(); // Saves before game starts
      // The tutorial flag is raised only for a player with no completed runs who starts map 0.
      if (SaveScript.Singleton.SaveData.CompletedRuns == 0 && CurrentSelectedMap == 0)
      {
        SaveScript.Singleton.ShowTutorial = true;
      }
      LoadingScreen.SetActive(true);
      // Scene index is the map index plus one, so map 0 loads the same scene 1 that the tutorial
      // confirm loads.
      SceneManager.LoadScene(CurrentSelectedMap + 1); // Play = index of selected map + 1
    }

    private void ChangeMainMenuActiveButton(int i)
    {
      // The fixed count of 5 matches the MainButtons array and the five Showing values.
      for (int j = 0; j < 5; j++) // Hightlights the current active button (change the color to yellow)
      {
        if (j == i)
          MainButtons[j].GetComponent<Image>().color = Color.yellow;
        else
        {
          MainButtons[j].GetComponent<Image>().color = Color.white;
          
        }
      }
    }

    public void OptionsButtonClick() // Called by button
    {
      if (OptionsMenu.activeSelf)
      {
        OptionsMenu.SetActive(false);
      }
      else
      {
        OptionsMenu.SetActive(true);
        // Settings are read again from PlayerPrefs every time the menu opens, so the toggles show
        // the stored values.
        SetUpSettings();
      }

    }

    // ---------------- OTHER MENUS -----------------
    // ---------------- SCROLL MENUS ----------------

    private void SetUpSettings()
    {
      // GetInt with no default returns 0 for a missing key, so a setting that was never written
      // shows as off.
      ActiveQuality = PlayerPrefs.GetInt("ActiveQuality");
      MusicEnabled = PlayerPrefs.GetInt("MusicEnabled");
      SoundsEnabled = PlayerPrefs.GetInt("SoundsEnabled");
      ShowGUIEnabled = PlayerPrefs.GetInt("ShowGUIEnabled");
      TargetedAdsEnabled = PlayerPrefs.GetInt("TargetedAdsEnabled");


      ChangeEnableDisable(0, ActiveQuality);
      ChangeEnableDisable(1, MusicEnabled);
      ChangeEnableDisable(2, SoundsEnabled);
      ChangeEnableDisable(3, ShowGUIEnabled);
      ChangeEnableDisable(4, TargetedAdsEnabled);
    }

    public void SelectMapButton(int i) // Selected map PlayerPrefs is tutorial independent, will only have an effect if its in a level
    {
      CurrentSelectedMap = i;
      // Kept in PlayerPrefs rather than SaveData, so a PlayerPrefs.DeleteAll resets it to map 0.
      PlayerPrefs.SetInt("CurrentSelectedMap", CurrentSelectedMap);
      BackgroundSprite.sprite = MapSprites[CurrentSelectedMap];
      // Rebuilds the map cards so the SELECTED badge moves to this map.
      SetUpMapSelection(CurrentSelectedMap);
    }

    public void SelectCharButton(int i) // Called by button on the CharHolder Prefab
    {
      CurrentSelectedChar = i;

      // Written only to SaveData. It reaches storage on the next SaveData call.
      SaveScript.Singleton.SaveData.ActiveChar = CurrentSelectedChar; // Save to save script
      // All characters are hidden and then the chosen one is shown, so only one stays active.
      for (int j = 0; j < Characters.Length; j++) // Shows active char
      {
        Characters[j].SetActive(false);
      }
      Characters[CurrentSelectedChar].SetActive(true);
      SetUpCharSelection(CurrentSelectedChar);
    }

    public void SelectBikeButton(int i) // Called by button on the BikeHolder Prefab
    {
      CurrentSelectedBike = i;
      SaveScript.Singleton.SaveData.ActiveBike = i;
      BikeSetup(CurrentSelectedBike); // Change to corresponding color and shows the bike
      SetUpBikeSelection(CurrentSelectedBike);
    }

    private void SetUpMapSelection(int activemap)
    {
      // The children must be named Map1 to MapN. Transform.Find returns null for a missing name.
      ScrollAmount = MapSelector.transform.childCount;
      ActiveScroll = activemap;

      // Jumps straight to x = -864·index, so the snap step in ScrollFunction finds the card
      // already in place.
      float lerp = 864f * -ActiveScroll;
      Vector2 pos = MapSelector.GetComponent<RectTransform>().anchoredPosition;
      pos.x = lerp;
      MapSelector.GetComponent<RectTransform>().anchoredPosition = pos; // Move is to its new place without movements if it was moved recently while active

      for (int i = 0; i < ScrollAmount; i++)
      {
        string name = "Map" + (i + 1).ToString(); // Selected on prefab instance name
        Transform MapObject = MapSelector.transform.Find(name); // Gets the element with the same of i

        // Highscore keys are numbered from 1, like the card names. A score of 0, or a missing key,
        // leaves the label as it is.
        int Highscore = PlayerPrefs.GetInt("Highscore" + (i+1).ToString());
        if (Highscore > 0)
        {
          MapObject.GetComponent<HolderMapSelection>().HighscoreNumber.GetComponent<Text>().text = Highscore.ToString();
        }

        // Each card shows one of three states: SELECTED for the current map, SELECT if it is
        // owned, BUY otherwise.
        if (i == CurrentSelectedMap)
        {
          MapObject.GetComponent<HolderMapSelection>().Selected.SetActive(true); // If its already selected show the 'SELECTED' image
          MapObject.GetComponent<HolderMapSelection>().SelectBox.SetActive(false);
          MapObject.GetComponent<HolderMapSelection>().BuyBox.SetActive(false);
        }
        else
        {
          MapObject.GetComponent<HolderMapSelection>().Selected.SetActive(false); // Otherwise shows buy / select

          if (OwnedMaps[i])
          {
            MapObject.GetComponent<HolderMapSelection>().SelectBox.SetActive(true); // If user owns the map show 'SELECT' button
            MapObject.GetComponent<HolderMapSelection>().BuyBox.SetActive(false);
          }
          else
          {
            MapObject.GetComponent<HolderMapSelection>().BuyBox.SetActive(true); // Else if user dont owns show 'BUY' button
            MapObject.GetComponent<HolderMapSelection>().SelectBox.SetActive(false);
          }
        }
      }
    }

    private void SetUpCharSelection(int activechar)
    {
      ScrollAmount = CharSelector.transform.childCount;
      ActiveScroll = activechar;

      float lerp = 864f * -ActiveScroll;
      Vector2 pos = CharSelector.GetComponent<RectTransform>().anchoredPosition;
      pos.x = lerp;
      CharSelector.GetComponent<RectTransform>().anchoredPosition = pos;

      for (int i = 0; i < ScrollAmount; i++)
      {
        string name = "Char" + (i + 1).ToString();
        Transform CharObject = CharSelector.transform.Find(name);
        // The character cards reuse HolderMapSelection for their Selected, SelectBox and BuyBox
        // objects.
        HolderMapSelection holder = CharObject.GetComponent<HolderMapSelection>();
        SkillHolder skill1 = CharObject.Find("SkillBox1").GetComponent<SkillHolder>();
        SkillHolder skill2 = CharObject.Find("SkillBox2").GetComponent<SkillHolder>();

        if (!CharSpritesSet)
        {
          // Preview sprites are loaded from Resources at CharSprites/1, CharSprites/2 and so on,
          // on the first build only.
          CharObject.Find("PlayerImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("CharSprites/" + (i + 1).ToString());
        }

        if (i == CurrentSelectedChar)
        {
          holder.Selected.SetActive(true);
          holder.SelectBox.SetActive(false);
          holder.BuyBox.SetActive(false);
        }
        else
        {
          holder.Selected.SetActive(false);

          if (OwnedChars[i])
          {
            holder.SelectBox.SetActive(true); // If user owns the map show 'SELECT' button
            holder.BuyBox.SetActive(false);
          }
          else
          {
            holder.BuyBox.SetActive(true); // Else if user dont owns show 'BUY' button
            holder.SelectBox.SetActive(false);
          }
        }

        // Skill boxes of characters that are not owned are disabled. A maxed skill further down
        // disables its box again even when the character is owned.
        if (!OwnedChars[i])
        {
          skill1.Disable(); // If doesnt owns the skill is disabled
          skill2.Disable();
        }
        else
        {
          skill1.Enable();
          skill2.Enable();
        }

        int ownedskill1 = SaveScript.Singleton.SaveData.OwnedCharSkills1[i]; // Current owned skill level
        int ownedskill2 = SaveScript.Singleton.SaveData.OwnedCharSkills2[i]; // Current owned skill level
        GameObject[] skill1Points = skill1.SkillPoints;
        GameObject[] skill2Points = skill2.SkillPoints;

        // A level below 10 shows the price of the next step from the 10-entry tables. A level of
        // 10 or more shows N/A.
        if (ownedskill1 < 10) // if not maxed
        {
          skill1.SkillCoinPriceText.text = CharSkillCoinPrices[ownedskill1].ToString();
          skill1.SkillGemPriceText.text = CharSkillGemPrices[ownedskill1].ToString();
        }
        else // ifmaxed
        {
          skill1.SkillCoinPriceText.text = "N/A";
          skill1.SkillGemPriceText.text = "N/A";
          skill1.Disable(); // dont let player interact no more, we dont want him to buy no more than 10 skills
        }

        if (ownedskill2 < 10) // if not maxed
        {
          skill2.SkillCoinPriceText.text = CharSkillCoinPrices[ownedskill2].ToString();
          skill2.SkillGemPriceText.text = CharSkillGemPrices[ownedskill2].ToString();
        }
        else // ifmaxed
        {
          skill2.SkillCoinPriceText.text = "N/A";
          skill2.SkillGemPriceText.text = "N/A";
          skill2.Disable();
        }

        // Ten points per skill box, with the first level-many points yellow. Example: level 3
        // colors points 0 to 2 yellow and 3 to 9 black.
        for (int j = 0; j < 10; j++)
        {
          if (j < ownedskill1) // if skill is owned
          {
            skill1Points[j].GetComponent<Image>().color = Color.yellow; // owned ones are yellow
          }
          else
          {
            skill1Points[j].GetComponent<Image>().color = Color.black; // others is dark
          }
          if (j < ownedskill2) // if skill is owned
          {
            skill2Points[j].GetComponent<Image>().color = Color.yellow;
          }
          else
          {
            skill2Points[j].GetComponent<Image>().color = Color.black;
          }
        }

      }
      CharSpritesSet = true;
    }

    private void SetUpBikeSelection(int activebike)
    {
      ScrollAmount = BikeSelector.transform.childCount;
      ActiveScroll = activebike;

      float lerp = 864f * -ActiveScroll;
      Vector2 pos = BikeSelector.GetComponent<RectTransform>().anchoredPosition;
      pos.x = lerp;
      BikeSelector.GetComponent<RectTransform>().anchoredPosition = pos;

      for (int i = 0; i < ScrollAmount; i++)
      {
        string name = "Bike" + (i + 1).ToString();
        Transform BikeObject = BikeSelector.transform.Find(name);
        HolderMapSelection holder = BikeObject.GetComponent<HolderMapSelection>();
        SkillHolder skill1 = BikeObject.Find("SkillBox1").GetComponent<SkillHolder>(); // First skill
        SkillHolder skill2 = BikeObject.Find("SkillBox2").GetComponent<SkillHolder>(); // Second skill

        if(!BikeSpritesSet)
        {
          // Loads scooter previews from Resources at BikeSprites/1, BikeSprites/2 and so on, once
          // per session.
          BikeObject.Find("BikeImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("BikeSprites/" + (i+1).ToString());
        }

        if (i == CurrentSelectedBike)
        {
          BikeObject.GetComponent<HolderMapSelection>().Selected.SetActive(true);
          BikeObject.GetComponent<HolderMapSelection>().SelectBox.SetActive(false);
          BikeObject.GetComponent<HolderMapSelection>().BuyBox.SetActive(false);
        }
        else
        {
          BikeObject.GetComponent<HolderMapSelection>().Selected.SetActive(false);

          if (OwnedBikes[i])
          {
            BikeObject.GetComponent<HolderMapSelection>().SelectBox.SetActive(true); // If user owns the map show 'SELECT' button
            BikeObject.GetComponent<HolderMapSelection>().BuyBox.SetActive(false);
          }
          else
          {
            BikeObject.GetComponent<HolderMapSelection>().BuyBox.SetActive(true); // Else if user dont owns show 'BUY' button
            BikeObject.GetComponent<HolderMapSelection>().SelectBox.SetActive(false);
          }
        }

        // Same rule as for characters: the skill boxes of a scooter that is not owned are
        // disabled.
        if(!OwnedBikes[i])
        {
          skill1.Disable();
          skill2.Disable();
        }
        else
        {
          skill1.Enable();
          skill2.Enable();
        }
          
        int ownedskill1 = SaveScript.Singleton.SaveData.OwnedBikeSkills1[i]; // Current owned skill level
        int ownedskill2 = SaveScript.Singleton.SaveData.OwnedBikeSkills2[i];
        GameObject[] skill1Points = skill1.SkillPoints;
        GameObject[] skill2Points = skill2.SkillPoints;

        

        if (ownedskill1 < 10) // if not maxed
        {
          // The scooter skill prices shown here come from the character skill tables, matching
          // what the upgrade methods charge.
          skill1.SkillCoinPriceText.text = CharSkillCoinPrices[ownedskill1].ToString();
          skill1.SkillGemPriceText.text = CharSkillGemPrices[ownedskill1].ToString();
        }
        else // ifmaxed
        {
          skill1.SkillCoinPriceText.text = "N/A";
          skill1.SkillGemPriceText.text = "N/A";
          skill1.Disable();
        }
        if (ownedskill2 < 10)
        {
          skill2.SkillCoinPriceText.text = CharSkillCoinPrices[ownedskill2].ToString();
          skill2.SkillGemPriceText.text = CharSkillGemPrices[ownedskill2].ToString();
        }
        else // ifmaxed
        {
          skill2.SkillCoinPriceText.text = "N/A";
          skill2.SkillGemPriceText.text = "N/A";
          skill2.Disable();
        }

        for (int j = 0; j < 10; j++)
        {
          if (j < ownedskill1) // if skill is owned
          {
            skill1Points[j].GetComponent<Image>().color = Color.yellow; // owned ones are yellow
          }
          else
          {
            skill1Points[j].GetComponent<Image>().color = Color.black; // others is dark
          }
          if (j < ownedskill2)
          {
            skill2Points[j].GetComponent<Image>().color = Color.yellow;
          }
          else
          {
            skill2Points[j].GetComponent<Image>().color = Color.black;
          }
        }
      }
      BikeSpritesSet = true;
    }

    private void SetUpTrickSelection(int trick)
    {
      // Tricks use a fixed 8 cards named Trick1 to Trick8 instead of the child count.
      ScrollAmount = 8;
      ActiveScroll = trick;

      float lerp = 864f * -ActiveScroll;
      Vector2 pos = TrickSelector.GetComponent<RectTransform>().anchoredPosition;
      pos.x = lerp;
      TrickSelector.GetComponent<RectTransform>().anchoredPosition = pos;
      // Ownership is reloaded from the save on every build, so purchases written to
      // SaveData.OwnedTricks show up here.
      OwnedTricks = SaveScript.Singleton.SaveData.OwnedTricks;

      for (int i = 0; i < 8; i++)
      {
        string name = "Trick" + (i + 1).ToString();
        HolderMapSelection holder = TrickSelector.transform.Find(name).GetComponent<HolderMapSelection>();

        // Owned tricks show the Selected badge. Tricks have no separate select step.
        if(OwnedTricks[i])
        {
          holder.BuyBox.SetActive(false);
          holder.Selected.SetActive(true);
        }
        else
        {
          holder.BuyBox.SetActive(true);
          holder.Selected.SetActive(false);
        }
      }
    }

    // ------------ Options ------

    private void ChangeEnableDisable(int a, int b) // a - 0 is quality button, 1, 2, 3 are Music Sounds ShowButtons, 4 is targeted ads, b is enabled - 1 / disabled - 0
    {  
      // Any nonzero b counts as enabled.
      if (b == 0)
      {
        SettingsEnabledDisabled[a].GetComponent<Image>().sprite = TextureDisabled;
        SettingsEnabledDisabled[a].GetComponent<Image>().color = Color.red;
      }
      else
      {
        SettingsEnabledDisabled[a].GetComponent<Image>().sprite = TextureEnabled;
        SettingsEnabledDisabled[a].GetComponent<Image>().color = Color.yellow;
      }
    }

    public void SettingsButtonClick(int i) // Called by SettingsButtons with i numbers enum
    {
      Debug.Log("Settingsbuttonclick" + i);
      // Each toggle flips its state, stores it in PlayerPrefs and updates its icon. Quality is
      // also applied at once, using the same levels as Start: 1 uses level 3 and 0 uses level 1.
      if (i == 0) // Quality High/ Medium
      {
        if (ActiveQuality == 1)
        {
          ActiveQuality = 0;
          PlayerPrefs.SetInt("ActiveQuality", ActiveQuality);
          ChangeEnableDisable(0, ActiveQuality);
          QualitySettings.SetQualityLevel(1);
        }
        else
        {
          ActiveQuality = 1;
          PlayerPrefs.SetInt("ActiveQuality", ActiveQuality);
          ChangeEnableDisable(0, ActiveQuality);
          QualitySettings.SetQualityLevel(3);
        }
      }

      if (i == 1) // Music
      {
        // Only the PlayerPrefs value changes here. Anything that plays music reads it from there.
        if (MusicEnabled == 1)
        {
          MusicEnabled = 0;
          PlayerPrefs.SetInt("MusicEnabled", MusicEnabled);
          ChangeEnableDisable(1, MusicEnabled);
        }
        else
        {
          MusicEnabled = 1;
          PlayerPrefs.SetInt("MusicEnabled", MusicEnabled);
          ChangeEnableDisable(1, MusicEnabled);
        }
      }

      if (i == 2) // Sound Effects
      {
        if (SoundsEnabled == 1)
        {
          SoundsEnabled = 0;
          PlayerPrefs.SetInt("SoundsEnabled", SoundsEnabled);
          PlayerPrefs.SetInt("MusicEnabled", MusicEnabled);
          ChangeEnableDisable(2, SoundsEnabled);
        }
        else
        {
          SoundsEnabled = 1;
          PlayerPrefs.SetInt("SoundsEnabled", SoundsEnabled);
          PlayerPrefs.SetInt("MusicEnabled", MusicEnabled);
          ChangeEnableDisable(2, SoundsEnabled);
        }
      }

      if (i == 3) // Persistent ShowGUI
      {
        if (ShowGUIEnabled == 1)
        {
          ShowGUIEnabled = 0;
          PlayerPrefs.SetInt("ShowGUIEnabled", ShowGUIEnabled);
          ChangeEnableDisable(3, ShowGUIEnabled);
        }
        else
        {
          ShowGUIEnabled = 1;
          PlayerPrefs.SetInt("ShowGUIEnabled", ShowGUIEnabled);
          ChangeEnableDisable(3, ShowGUIEnabled);
        }
      }

      if (i == 4) // Targeted Ads
      {
        if (TargetedAdsEnabled == 1)
        {
          TargetedAdsEnabled = 0;
          PlayerPrefs.SetInt("TargetedAdsEnabled", TargetedAdsEnabled);
          ChangeEnableDisable(4, TargetedAdsEnabled);
        }
        else
        {
          TargetedAdsEnabled = 1;
          PlayerPrefs.SetInt("TargetedAdsEnabled", TargetedAdsEnabled);
          ChangeEnableDisable(4, TargetedAdsEnabled);
        }
      }
    }

    public void IAPButtonClick()
    {
      // Opens or closes the gem menu. ConfirmBoxAnswered also reaches this for pending action 999.
      if (IAPMenu.activeSelf)
      {
        IAPMenu.SetActive(false);
      }
      else
      {
        IAPMenu.SetActive(true);
      }
    }

    public void ClickButtonReward()
    {
      // With pending action 700, a Yes in the confirm box starts the rewarded ad.
      ConfirmBoxIs = 700;
      ShowConfirmBox("Rewarded Video", "Would you like to watch a rewarded video ad, to recieve 30 <color=yellow>coins</color>?");     
    }

    public void ShowRewardedAd()
    {
      // Coins are not granted here. They are granted in RewardedAdReturn when it receives state 0.
      if (SaveScript.Singleton.adScript.IsRewardedReady())
      {
        SaveScript.Singleton.adScript.ShowRewardedAd();
      }
      else
      {
        ShowMessageBox("Could not load ad", "Could not load a rewarded video ad. Make sure you are connected to the internet, and try again.");
      }
    }

    public void RewardedAdReturn(int state) // Callback called by adscript after rewarded video users finished seeing
    {
      if(state == 0) // Sucess
      {
        // Only state 0 grants the 30 coins, and the new balance is saved at once.
        CoinCount = CoinCount + 30;
        CoinCountText.text = CoinCount.ToString();
        SaveData();
        ShowMessageBox("Reward Successful", "You have recieved 30 <color=yellow>coins</color>!");
      }
      if(state == 1) // Skipped Ad
      {
        ShowMessageBox("Ad Skipped", "Rewarded video was skipped. Watch the entire ad to get a reward.");
      }
      if(state == 2) // Failed
      {
        ShowMessageBox("Ad Failed", "Could not show rewarded ad. Make sure you are conneced to the internet, or try again later.");
      }
    }

    

    public void MainButtonClick(int i)
    {
      // Showing is set before the branches. Any value above 0 shows the back button, whose job
      // Escape also does.
      Showing = i;
      if (Showing > 0)
      {
        BackButton.SetActive(true);
      }
      else
      {
        BackButton.SetActive(false);
      }
      if (i == 0)
      {
        // Main view: all selectors are hidden and ShowScroll is off, so Update stops calling
        // ScrollFunction.
        BackgroundMenu.SetActive(false);
        ShowScroll = false;
        MapSelector.SetActive(false);
        CharSelector.SetActive(false);
        BikeSelector.SetActive(false);
        TrickSelector.SetActive(false);
        MenuOnlyObjects.SetActive(true);
        ChangeMainMenuActiveButton(0);
      }
      if (i == 1)
      {
        BackgroundMenu.SetActive(true);
        ShowScroll = true;
        CharSelector.SetActive(false);
        BikeSelector.SetActive(false);
        TrickSelector.SetActive(false);
        MapSelector.SetActive(true);
        // Each selector opens centered on the current selection.
        SetUpMapSelection(CurrentSelectedMap);
        MenuOnlyObjects.SetActive(false);
        ChangeMainMenuActiveButton(1);
      }
      if (i == 2)
      {
        BackgroundMenu.SetActive(true);
        ShowScroll = true;
        MapSelector.SetActive(false);
        CharSelector.SetActive(true);
        BikeSelector.SetActive(false);
        TrickSelector.SetActive(false);
        SetUpCharSelection(CurrentSelectedChar);
        MenuOnlyObjects.SetActive(false);
        ChangeMainMenuActiveButton(2);
      }
      if (i == 3)
      {
        BackgroundMenu.SetActive(true);
        ShowScroll = true;
        MapSelector.SetActive(false);
        CharSelector.SetActive(false);
        BikeSelector.SetActive(true);
        TrickSelector.SetActive(false);
        SetUpBikeSelection(CurrentSelectedBike);
        MenuOnlyObjects.SetActive(false);
        ChangeMainMenuActiveButton(3);
      }

      if (i == 4)
      {
        BackgroundMenu.SetActive(true);
        ShowScroll = true;
        MapSelector.SetActive(false);
        CharSelector.SetActive(false);
        BikeSelector.SetActive(false);
        TrickSelector.SetActive(true);
        // Tricks have no stored selection, so this tab opens at the first trick.
        SetUpTrickSelection(0);
        MenuOnlyObjects.SetActive(false);
        ChangeMainMenuActiveButton(4);
      }
    }


}
