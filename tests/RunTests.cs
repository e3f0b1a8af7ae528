/*
 * Drives a ride to the end screen and checks what the run pays, that the rider stays stopped
 * afterwards, that scene 0 shows the saved coins and highscore, and that the ShowGUIEnabled
 * preference hides the in-game HUD.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RunTests
{
	static PlayerScript RideToTheEnd(int points, int highscore = 0)
	{
		// The setup lambda runs before the ride starts, so the owned skill and the stored
		// highscore are in place when the run begins.
		PlayerScript p = Play.Ride(s =>
		{
			s.OwnedBikeSkills1[0] = 3;
			PlayerPrefs.SetInt("Highscore1", highscore);
		});
		p.transform.position = new Vector3(0, 0, -198);
		// Points are set after the rider is moved, so the end screen reports exactly this value.
		p.CurrentPoints = points;
		Play.RunUntil(() => Play.Active("MapToMenuPfb/EndScreen"));
		return p;
	}

	[Fact]
	public void TheEndStopsTheRiderAndPaysTheRun()
	{
		PlayerScript p = RideToTheEnd(1234);
		Assert.Equal("1234", Play.Text("MapToMenuPfb/DuringGameplay/Points"));
		Assert.Equal("1234", Play.Text("MapToMenuPfb/EndScreen/Points"));
		Assert.Equal("16", Play.Text("MapToMenuPfb/EndScreen/Coins"));
		Assert.Equal(16, Play.Save.Coins);
		Assert.Equal(2, Play.Save.CompletedRuns);
		Assert.Equal(1234, PlayerPrefs.GetInt("Highscore1"));

		Play.Run("wait 2");
		Assert.Equal(0f, p.CurrentSpeed);
		float z = p.transform.position.z;
		Play.Run("frames 5");
		// The position must not change across five frames after the two-second wait, which shows
		// the rider is halted and not just slow.
		Assert.Equal(z, p.transform.position.z);

		Play.Run("click MapToMenuPfb MapToMenu.BackToMenu", "frames 2");
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal("16", Play.Text("Canvas/Coins"));
		Play.Click("MainButtonClick", 1);
		Assert.Equal("1234", Play.Text("Canvas/MapSelector/Map1/Highscore"));
	}

	[Fact]
	public void ALowerScoreKeepsTheHighscore()
	{
		// A score of 500 is below the stored 900, so PlayerPrefs is left unchanged while the run
		// still pays 6 coins.
		RideToTheEnd(500, 900);
		Assert.Equal(900, PlayerPrefs.GetInt("Highscore1"));
		Assert.Equal(6, Play.Save.Coins);
	}

	[Fact]
	public void TheShowGuiSettingHidesTheHud()
	{
		Play.Ride(s => PlayerPrefs.SetInt("ShowGUIEnabled", 0));
		Assert.False(Play.Active("MapToMenuPfb/DuringGameplay"));

		Play.Ride();
		Assert.True(Play.Active("MapToMenuPfb/DuringGameplay"));
	}
}
