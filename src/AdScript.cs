/*
 * Drives one rewarded ad placement. Initialize passes the saved Targeted Ads choice to the service
 * as consent and starts it, IsRewardedReady asks whether the placement can play, and
 * ShowRewardedAd plays it and turns the result into a number for the MenuScript on the object
 * named Main Camera.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdScript : MonoBehaviour {

	public string GameId = "1000000";
	public string RewardedPlacement = "rewardedVideo";
	public bool TestMode = true;

	public void Initialize()
	{
		// The Targeted Ads option is handed to the ad service as consent before it starts.
		MetaData gdprMetaData = new MetaData("gdpr");
		// An unset preference reads as 0, so consent stays "false" until the option is saved as 1.
		gdprMetaData.Set("consent", PlayerPrefs.GetInt("TargetedAdsEnabled") == 1 ? "true" : "false");
		Advertisement.SetMetaData(gdprMetaData);

		Advertisement.Initialize(GameId, TestMode);
	}

	public bool IsRewardedReady()
	{
		return Advertisement.IsReady(RewardedPlacement);
	}

	public void ShowRewardedAd()
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show(RewardedPlacement, options);
	}

	void HandleShowResult(ShowResult result)
	{
		// 0 finished, 1 skipped, 2 failed, as MenuScript.RewardedAdReturn reads them.
		int state = 2;
		if (result == ShowResult.Finished)
		{
			state = 0;
		}
		if (result == ShowResult.Skipped)
		{
			state = 1;
		}

		GameObject mc = GameObject.Find("Main Camera");
		if (mc)
		{
			mc.GetComponent<MenuScript>().RewardedAdReturn(state);
		}
	}

}
