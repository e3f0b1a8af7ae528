/*
 * Plays the tutorial from a new save. It checks that the rider is locked at z 700 with the HUD
 * hidden. It then sends taps and swipes on either side of the screen, waiting on
 * TutorialScript.AtStep before each input, and checks the lock, physics, animator and grounding
 * that each step produces. Finishing returns to scene 1 and clears the lock, and the relaunched
 * save counts one completed run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void TheTutorialWalksFromItsFirstPageToFinishIt()
	{
		string folder = Play.Launch();
		Play.Click("PlayMap");
		Play.Run("frames 2");
		PlayerScript p = Host.Find("Player").GetComponent<PlayerScript>();
		TutorialScript t = Host.Find("MapToMenuPfb/Tutorial").GetComponent<TutorialScript>();
		Assert.True(Play.Active("TutorialCourse") && Play.Active("MapToMenuPfb/Tutorial/Page0"));
		Assert.False(Play.Active("MapToMenuPfb/DuringGameplay"));
		Assert.Equal(700f, p.transform.position.z);
		Assert.True(p.LockForTutorial);
		// Twenty frames pass without movement, showing that the lock holds the rider in place.
		Play.Run("frames 20");
		Assert.Equal(700f, p.transform.position.z);

		Play.Run("mousedown 400 500", "mouseup 400 500");
		Play.RunUntil(() => t.AtStep == 1);
		Assert.Equal(0f, p.CurrentSpeed);
		Assert.True(Play.Active("MapToMenuPfb/Tutorial/Page1") && !Play.Active("MapToMenuPfb/Tutorial/Page0"));

		Play.Run("mousedown 1500 500", "mouseup 1500 500");
		Play.RunUntil(() => t.AtStep == 2);
		// The rider stays kinematic until the swipe at step 2 releases it and starts a trick.
		Assert.True(p.GetComponent<Rigidbody>().isKinematic);
		Play.Run("mousedown 400 500", "mousemove 400 800", "mouseup 400 800");
		Assert.False(p.GetComponent<Rigidbody>().isKinematic);
		Assert.True(Play.Anim.GetInteger("Trick") > 8);

		Play.RunUntil(() => t.AtStep == 3);
		Play.Run("mousedown 1500 500", "mousemove 1500 800", "mouseup 1500 800");
		Play.RunUntil(() => t.AtStep == 4);
		// A nonzero model yaw after the tap shows that it turned the model.
		Play.Run("mousedown 400 500", "mouseup 400 500", "frames 5");
		Assert.NotEqual(0f, p.Model.localEulerAngles.y);

		Play.RunUntil(() => t.AtStep == 5);
		Play.Run("mousemove 300 500", "frames 5");
		Assert.Equal(1, Play.Anim.GetInteger("Manual"));
		Play.RunUntil(() => t.AtStep == 6);
		Assert.Equal(0, Play.Anim.GetInteger("Manual"));
		// A tap at step 6 lifts the rider off the ground within three frames.
		Play.Run("mousedown 1500 500", "mouseup 1500 500", "frames 3");
		Assert.False(p.Grounded);

		Play.RunUntil(() => t.AtStep == 7);
		Assert.True(Play.Active("MapToMenuPfb/Tutorial/Page7"));
		Assert.Null(GameObject.FindWithTag("RagDoll"));
		Play.Run("click MapToMenuPfb/Tutorial TutorialScript.FinishIt", "frames 2");

		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.False(Play.Active("MapToMenuPfb/Tutorial") || Play.Active("TutorialCourse"));
		Assert.False(Host.Find("Player").GetComponent<PlayerScript>().LockForTutorial);
		// Relaunching from the same folder reads the completed run back from the save.
		Play.Launch(folder);
		Assert.Equal(1, Play.Save.CompletedRuns);
	}
}
