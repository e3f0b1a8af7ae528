/*
 * Keeps the run's score and the in-map UI. AddTotalPoints adds to the total and shows it, and
 * Fallen shows a notice for two seconds. ReachedTheEnd turns the points into coins, records the
 * run and any new highscore, saves, and shows the end screen. Start shows the tutorial and hides
 * the gameplay UI according to the saved settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class MapToMenu : MonoBehaviour {

	public GameObject Tricks1; // Right trick canvas
	public GameObject Tricks2; // Left trick canvas

	public GameObject DuringGameplay;
	public Text PointsText;
	public GameObject FallNotice;
	public GameObject TutorialUI;

	public PlayerScript Player;
	public GameObject EndScreen;
	public Text EndPointsText;
	public Text EndCoinsText;

	public int TotalPoints;

	void Start ()
	{
		if (SaveScript.Singleton.ShowTutorial)
		{
			TutorialUI.SetActive(true);
		}

		// An unset preference also reads as 0, so the gameplay UI stays hidden until
		// ShowGUIEnabled is saved as non-zero.
		if (PlayerPrefs.GetInt("ShowGUIEnabled") == 0)
		{
			DuringGameplay.SetActive(false);
		}
	}

	public void AddTotalPoints(int points)
	{
		TotalPoints += points;
		PointsText.text = TotalPoints.ToString();
	}

	public void Fallen()
	{
		// Shown for the 2 s that PlayerScript waits before the respawn.
		FallNotice.SetActive(true);
		StartCoroutine(HideFallNotice());
	}

	IEnumerator HideFallNotice()
	{
		yield return new WaitForSeconds(2f);
		FallNotice.SetActive(false);
	}

	public void ReachedTheEnd()
	{
		// Points / 100, raised by 10 % for each Earnings level.
		int coins = Mathf.RoundToInt(TotalPoints / 100f * (1f + Player.SkillEarn * 0.1f));

		SaveScript.Singleton.SaveData.Coins += coins;
		SaveScript.Singleton.SaveData.CompletedRuns++;

		string key = "Highscore" + SceneManager.GetActiveScene().buildIndex.ToString();
		// The key is Highscore1 in scene 1. An unset key reads as 0, so the first positive score
		// is stored.
		if (TotalPoints > PlayerPrefs.GetInt(key))
		{
			PlayerPrefs.SetInt(key, TotalPoints);
		}
		SaveScript.Singleton.SaveFromSaveData();

		EndPointsText.text = TotalPoints.ToString();
		EndCoinsText.text = coins.ToString();
		EndScreen.SetActive(true);
	}

	public void BackToMenu()
	{
		SceneManager.LoadScene(0);
	}

}
