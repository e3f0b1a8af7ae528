/*
 * Rides map 0 through Play.Ride and checks movement, jumps, tricks, manuals, rails and falls. It
 * reads PlayerScript fields, the model Animator's integers, the points text and whether a
 * RagDoll-tagged object exists. Input arrives as host commands, or as touches set through
 * Input.SetTouches with OnPC cleared, in pixels of the 1920×1080 screen. Several cases move the
 * rider to a z on the map to reach a rail, the obstacle or the stairs, then step frames with
 * RunUntil.
 */
using UnityEngine;
using Xunit;

public class RideTests
{
	static Vector3 At(PlayerScript p) => p.transform.position;

	[Fact]
	public void TheRiderStartsWithTheSavedModelsAndSkills()
	{
		PlayerScript p = Play.Ride(s =>
		{
			s.ActiveChar = 2;
			s.ActiveBike = 5;
			s.OwnedCharSkills1[2] = 4;
			s.OwnedCharSkills2[2] = 5;
			s.OwnedBikeSkills2[5] = 4;
		});

		// ActiveChar 2 shows Characters[2], and ActiveBike 5 expects the second bike model,
		// Bikes[1].
		Assert.True(p.Characters[2].activeSelf && !p.Characters[0].activeSelf);
		Assert.True(p.Bikes[1].activeSelf && !p.Bikes[0].activeSelf);
		// The saved skills give gravity −10.5, MaxSpeed 10, MaxRotationSpeed 570 and SkillStyle 4,
		// and the rider moves toward negative z.
		Assert.Equal(-10.5f, Physics.gravity.y, 3);
		Assert.Equal(10f, p.MaxSpeed);
		Assert.Equal(570f, p.MaxRotationSpeed);
		Assert.Equal(4, p.SkillStyle);
		float z = At(p).z;
		Play.Run("frames 10");
		Assert.True(At(p).z < z);
	}

	[Fact]
	public void PedallingSpeedsUpToTheTopSpeed()
	{
		PlayerScript p = Play.Ride();
		float before = p.CurrentSpeed;
		// A click at x 700 pedals and adds more than 1.5 to the speed. W from 7.9 lands exactly on
		// MaxSpeed, so the gain is capped.
		Play.Run("mousedown 700 500", "mouseup 700 500");
		Assert.True(p.CurrentSpeed > before + 1.5f);
		p.CurrentSpeed = 7.9f;
		Play.Run("keydown W", "keyup W");
		Assert.Equal(p.MaxSpeed, p.CurrentSpeed);

		// From a standstill, one frame brings the speed up to 2.
		p.CurrentSpeed = 0f;
		Play.Run("frames 1");
		Assert.Equal(2f, p.CurrentSpeed);

		// Pitched 10° for 50 frames, the speed from 5 is expected at 5 + 1.2 − 0.3 = 5.9 to one
		// decimal.
		p.CurrentSpeed = 5f;
		p.transform.eulerAngles = new Vector3(10, 180, 0);
		Play.Run("frames 50");
		Assert.Equal(5f + 1.2f - 0.3f, p.CurrentSpeed, 1);
	}

	[Fact]
	public void AJumpLandsAndBanksThePoints()
	{
		PlayerScript p = Play.Ride();
		// A click at x 1200 jumps and D in the air scores. Landing banks the rounded points into
		// the points text and clears CurrentPoints.
		Play.Run("mousedown 1200 500", "mouseup 1200 500", "frames 3");
		Assert.False(p.Grounded);
		Assert.True(At(p).y > 0.2f);
		Play.Run("keydown D", "keyup D");
		Assert.True(p.CurrentPoints > 0);
		int points = Mathf.RoundToInt(p.CurrentPoints);

		Play.RunUntil(() => p.Grounded, 2);
		Assert.Equal(0f, At(p).y, 3);
		Assert.Equal(points.ToString(), Play.Text("MapToMenuPfb/DuringGameplay/Points"));
		Assert.Equal(0f, p.CurrentPoints);
	}

	[Fact]
	public void ASwipeMarksTheTrickJumpsAndScores()
	{
		PlayerScript p = Play.Ride(s => s.OwnedTricks[0] = true);
		RectTransform left = Host.Find("MapToMenuPfb/Tricks2").GetComponent<RectTransform>();
		// The left trick panel is square on screen: its width is 0.3 × 1080/1920 = 0.16875 of the
		// screen width, centred at 0.25.
		Assert.Equal(0.25f, (left.anchorMin.x + left.anchorMax.x) / 2, 4);
		Assert.Equal(0.3f * 1080 / 1920, left.anchorMax.x - left.anchorMin.x, 4);
		Play.Run("mousedown 1200 500");
		RectTransform right = Host.Find("MapToMenuPfb/Tricks1").GetComponent<RectTransform>();
		// The right panel centres on the press: 1200/1920 = 0.625, with height 0.3.
		Assert.Equal(1200f / 1920, (right.anchorMin.x + right.anchorMax.x) / 2, 4);
		Assert.Equal(0.3f, right.anchorMax.y - right.anchorMin.y, 4);
		// With only OwnedTricks[0] set, Trick2 shows and Trick4 stays hidden.
		Assert.True(Play.Active("MapToMenuPfb/Tricks1/Trick2"));
		Assert.False(Play.Active("MapToMenuPfb/Tricks1/Trick4"));
		Play.Run("mousemove 1200 800");
		// Dragging 300 pixels up marks Trick1 yellow, and releasing plays trick 1, hides its slot
		// and jumps.
		Assert.Equal(Color.yellow, Play.ColorOf("MapToMenuPfb/Tricks1/Trick1/Mark"));
		Play.Run("mouseup 1200 800");
		Assert.Equal(1, Play.Anim.GetInteger("Trick"));
		Assert.False(Play.Active("MapToMenuPfb/Tricks1/Trick1"));
		Play.Run("frames 2");
		Assert.False(p.Grounded);
		Assert.True(p.CurrentPoints > 0);

		Play.RunUntil(() => p.Grounded, 2);
		Play.Run("frames 5");
		Assert.True(int.Parse(Play.Text("MapToMenuPfb/DuringGameplay/Points")) > 0);
		Assert.Null(GameObject.FindWithTag("RagDoll"));
	}

	/// <summary>
	/// x 1500 is on the right half; x 600 on the left expects tricks from 9 up. With dx −300, dy
	/// 250 gives trick 2 if owned or 3 if not, while dy 350 gives 1 either way. A 700-pixel
	/// sideways swipe expects 0.
	/// </summary>
	[Theory]
	[InlineData(1500, 0, 300, false, 1)]
	[InlineData(1500, -300, 250, true, 2)]
	[InlineData(1500, -300, 250, false, 3)]
	[InlineData(1500, -300, 350, false, 1)]
	[InlineData(1500, -300, -250, false, 3)]
	[InlineData(1500, -300, -350, true, 4)]
	[InlineData(1500, -300, -350, false, 5)]
	[InlineData(1500, 300, -250, false, 7)]
	[InlineData(1500, 300, 250, true, 8)]
	[InlineData(1500, 300, -350, true, 6)]
	[InlineData(600, 0, 300, false, 9)]
	[InlineData(600, 300, 250, true, 16)]
	[InlineData(600, 300, 250, false, 15)]
	[InlineData(1500, -700, 300, true, 0)]
	public void SwipesPickTricksByAngleAndOwnership(int x, int dx, int dy, bool owned, int trick)
	{
		// Setup replaces the whole array with eight entries, all owned or none.
		Play.Ride(s => s.OwnedTricks = new[] { owned, owned, owned, owned, owned, owned, owned, owned });
		Play.Run("mousedown " + x + " 500", "mouseup " + (x + dx) + " " + (500 + dy));

		Assert.Equal(trick, Play.Anim.GetInteger("Trick"));
	}

	[Theory]
	[InlineData(0, 300, false, 1)]
	[InlineData(0, -300, false, 5)]
	[InlineData(300, 250, true, 8)]
	[InlineData(-300, -350, false, 5)]
	public void TouchSwipesPickTheSameTricks(int dx, int dy, bool owned, int trick)
	{
		PlayerScript p = Play.Ride(s => s.OwnedTricks = new[] { owned, owned, owned, owned, owned, owned, owned, owned });
		// OnPC false routes input through touches. Each SetTouches lasts one frame, and ended
		// touches are dropped after it.
		p.OnPC = false;
		Input.SetTouches(new Touch { position = new Vector2(1500, 500), phase = TouchPhase.Began });
		Engine.RunFrame();
		Input.SetTouches(new Touch { position = new Vector2(1500 + dx, 500 + dy), phase = TouchPhase.Ended });
		Engine.RunFrame();

		Assert.Equal(trick, Play.Anim.GetInteger("Trick"));
	}

	[Fact]
	public void TouchesInTheTopRightCornerAreLeftForTheButtons()
	{
		PlayerScript p = Play.Ride();
		p.OnPC = false;
		// A touch at (1800, 1050) in the top-right corner starts nothing; one at (1800, 30) starts
		// a swipe, and ending it in place jumps.
		Input.SetTouches(new Touch { position = new Vector2(1800, 1050), phase = TouchPhase.Began });
		Engine.RunFrame();
		Assert.False(Play.Active("MapToMenuPfb/Tricks1/Trick1"));

		Input.SetTouches(new Touch { position = new Vector2(1800, 30), phase = TouchPhase.Began });
		Engine.RunFrame();
		Assert.True(Play.Active("MapToMenuPfb/Tricks1/Trick1"));
		Input.SetTouches(new Touch { position = new Vector2(1800, 30), phase = TouchPhase.Ended });
		Play.Run("frames 3");
		Assert.False(p.Grounded);
	}

	[Fact]
	public void ADoubleTrickScoresItsLengthOnceWhenItStarts()
	{
		PlayerScript p = Play.Ride();
		// States[0] is replaced so that trick 1 plays TrickDouble, length 2. Its gain is 100 × 2 /
		// 2 × 0.4 = 40, counted once.
		Play.Anim.States[0] = ("Trick", "TrickDouble", 2f);
		Play.Run("keydown Space", "keyup Space", "frames 2");
		float before = p.CurrentPoints;
		Play.Run("keydown Alpha1", "frames 2");
		Assert.Equal(100 * 2f / 2 * 0.4f, p.CurrentPoints - before, 2);
	}

	[Fact]
	public void HeldTrickKeysPlayInTheAirAndLandingInOneFalls()
	{
		PlayerScript p = Play.Ride();
		// Shift with Alpha3 gives trick 11, eight above the plain key. The keys stay held, so the
		// rider lands mid-trick and falls, losing the points.
		Play.Run("keydown Space", "keyup Space", "keydown LeftShift", "keydown Alpha3");
		Assert.Equal(11, Play.Anim.GetInteger("Trick"));
		Play.Run("frames 1");
		Assert.True(p.CurrentPoints > 0);

		Play.Run("wait 1");
		Assert.NotNull(GameObject.FindWithTag("RagDoll"));
		Assert.True(Play.Active("MapToMenuPfb/FallNotice"));
		Assert.Equal(0f, p.CurrentPoints);
		Assert.Equal("0", Play.Text("MapToMenuPfb/DuringGameplay/Points"));
	}

	[Fact]
	public void SpinsTurnHalfATurnAndLandSwitch()
	{
		PlayerScript p = Play.Ride();
		Play.Run("keydown Space", "keyup Space", "keydown D", "keyup D");
		Play.RunUntil(() => p.Grounded, 2);
		Play.Run("frames 5");
		Assert.Equal(180f, p.Model.localEulerAngles.y);
		Assert.True(Play.Anim.GetBool("Switch"));
		// A half turn scores round(80 × 0.4) = 32 and lands switch at 180°.
		int halfTurn = Mathf.RoundToInt(80 * 0.4f);
		Assert.Equal(halfTurn.ToString(), Play.Text("MapToMenuPfb/DuringGameplay/Points"));

		// Two A taps turn a full turn the other way, back to 180°, and add 64, for 96 in all.
		Play.Run("wait 0.5", "keydown Space", "keyup Space", "keydown A", "keyup A", "keydown A", "keyup A");
		Play.RunUntil(() => p.Grounded, 2);
		Play.Run("frames 5");
		Assert.Equal(180f, p.Model.localEulerAngles.y);
		Assert.Equal((3 * halfTurn).ToString(), Play.Text("MapToMenuPfb/DuringGameplay/Points"));
	}

	[Fact]
	public void ATapTooLateInTheAirDoesNotSpin()
	{
		PlayerScript p = Play.Ride();
		// D pressed 0.5 s into the air neither turns the model nor scores.
		Play.Run("keydown Space", "keyup Space", "wait 0.5", "keydown D", "keyup D");
		Play.RunUntil(() => p.Grounded, 2);
		Assert.Equal(0f, p.Model.localEulerAngles.y);
		Assert.Equal("0", Play.Text("MapToMenuPfb/DuringGameplay/Points"));
	}

	[Fact]
	public void ManualsScoreWhileHeldAndFallWhenLeaningTooFar()
	{
		PlayerScript p = Play.Ride();
		Play.Run("mousemove 400 500", "wait 1");
		Assert.Equal(1, Play.Anim.GetInteger("Manual"));
		// Leaning left at x 400 holds manual 1. After 1 s the points exceed 40 + 10.8 = 50.8, and
		// centring at 960 ends the manual and banks them.
		Assert.True(p.CurrentPoints > 100 * 0.4f + 30 * 0.4f * 0.9f);
		Play.Run("mousemove 960 500");
		Assert.Equal(0, Play.Anim.GetInteger("Manual"));
		Assert.NotEqual("0", Play.Text("MapToMenuPfb/DuringGameplay/Points"));

		// Leaning right at 1500 gives manual 2, and 1910, near the edge, throws the rider.
		Play.Run("mousemove 1500 500", "frames 2");
		Assert.Equal(2, Play.Anim.GetInteger("Manual"));
		Play.Run("mousemove 1910 500");
		Assert.NotNull(GameObject.FindWithTag("RagDoll"));
	}

	/// <summary>
	/// Places the rider at z −36, waits until past −38.6, jumps, runs the in-air commands and waits
	/// up to 2 s to land on the rail.
	/// </summary>
	static PlayerScript JumpOntoTheRail(params string[] inTheAir)
	{
		PlayerScript p = Play.Ride();
		p.transform.position = new Vector3(0, 0, -36);
		Play.RunUntil(() => At(p).z < -38.6f);
		Play.Run("keydown Space", "keyup Space", "frames 2");
		Play.Run(inTheAir);
		Play.RunUntil(() => p.Grounded, 2);
		return p;
	}

	[Fact]
	public void AJumpOntoARailGrindsAndLeavingItBanks()
	{
		PlayerScript p = JumpOntoTheRail();
		GameObject rail = GameObject.Find("SlideColliders/Rail");
		// The rail collider is solid, and the rider grinds at y 0.5 with Slide 1; leaning left
		// gives 2 and centring gives 1 again.
		Assert.False(rail.GetComponent<BoxCollider>().isTrigger);
		Assert.Equal(0.5f, At(p).y, 2);
		Assert.Equal(1, Play.Anim.GetInteger("Slide"));
		Play.Run("mousemove 400 500", "frames 1");
		Assert.Equal(2, Play.Anim.GetInteger("Slide"));
		Play.Run("mousemove 960 500", "frames 1");
		Assert.Equal(1, Play.Anim.GetInteger("Slide"));

		// Riding off the rail to the ground ends the slide and banks more than 100 points.
		Play.RunUntil(() => At(p).y < 0.01f && p.Grounded, 10);
		Assert.Equal(0, Play.Anim.GetInteger("Slide"));
		Assert.True(int.Parse(Play.Text("MapToMenuPfb/DuringGameplay/Points")) > 100);
	}

	/// <summary>
	/// Regular stance uses Slide 1 and 3, switch stance 9 and 10. A lean at 1500 enters the side
	/// slide, 1200 keeps it and 1100 returns to the middle.
	/// </summary>
	[Theory]
	[InlineData(false, 1, 3)]
	[InlineData(true, 9, 10)]
	public void ASideSlideReturnsToTheMiddleWithinTheHysteresis(bool switchStance, int middle, int side)
	{
		JumpOntoTheRail(switchStance ? new[] { "keydown D", "keyup D" } : new string[0]);
		Assert.Equal(middle, Play.Anim.GetInteger("Slide"));
		Play.Run("mousemove 1500 500", "frames 1");
		Assert.Equal(side, Play.Anim.GetInteger("Slide"));
		Play.Run("mousemove 1200 500", "frames 1");
		Assert.Equal(side, Play.Anim.GetInteger("Slide"));
		Play.Run("mousemove 1100 500", "frames 1");
		Assert.Equal(middle, Play.Anim.GetInteger("Slide"));
	}

	[Fact]
	public void ASpinTappedTooLateBeforeARailPicksTheWallSlide()
	{
		// D pressed 0.36 s after the jump and still held on landing picks slide 4.
		JumpOntoTheRail("wait 0.36", "keydown D");
		Assert.Equal(4, Play.Anim.GetInteger("Slide"));
	}

	[Fact]
	public void HittingTheObstacleRespawnsPastIt()
	{
		PlayerScript p = Play.Ride();
		// At z −72 the rider hits the obstacle: a ragdoll appears, RespawnZone becomes the respawn
		// point and the character's renderer is hidden.
		p.transform.position = new Vector3(0, 0, -72);
		Play.RunUntil(() => GameObject.FindWithTag("RagDoll") != null);
		Assert.Same(GameObject.Find("RespawnZone"), p.SpecialRespawn);
		Assert.True(Play.Active("MapToMenuPfb/FallNotice"));
		Assert.False(p.Characters[0].GetComponent<Renderer>().enabled);

		// After 2.02 s the rider is back at (0, 0, −85), visible, and rides on past it.
		Play.Run("wait 2.02");
		Assert.Equal(new Vector3(0, 0, -85), At(p));
		Assert.Null(GameObject.FindWithTag("RagDoll"));
		Assert.False(Play.Active("MapToMenuPfb/FallNotice"));
		Assert.True(p.Characters[0].GetComponent<Renderer>().enabled);
		Play.Run("frames 10");
		Assert.True(At(p).z < -85);
	}

	[Fact]
	public void TheSideShiftMovesTheRiderAndTheStairsThrowHimOff()
	{
		PlayerScript p = Play.Ride();
		// Past z −150 the rider shifts to x 2 within 0.6 s.
		p.transform.position = new Vector3(0, 0, -148);
		Play.RunUntil(() => At(p).z < -150f);
		Play.Run("wait 0.6");
		Assert.Equal(2f, At(p).x, 3);

		// From z −117 the stairs throw the rider, who respawns at x 0 facing 180°.
		p.transform.position = new Vector3(0, 0, -117);
		Play.RunUntil(() => GameObject.FindWithTag("RagDoll") != null);
		Play.Run("wait 2.02");
		Assert.Null(GameObject.FindWithTag("RagDoll"));
		Assert.Equal(0f, At(p).x);
		Assert.Equal(180f, p.transform.eulerAngles.y);
	}
}
