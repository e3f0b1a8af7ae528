// The map scenes 1 to 3 (scene n is map n - 1; one builder serves all three). The rider starts at the
// origin and rides toward -z: a rail at z -40 to -50, a low obstacle at -80 inside its respawn zone, the
// stairs at -120, a side shift at -150 and the end at -200; the tutorial course lies ahead of the start, at
// z 480 to 720, and is inactive until the tutorial starts.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Layer 2 is Unity's Ignore Raycast layer, used for the player and for every course trigger
	/// except the rail. Layer 8 is the rails' own layer.
	/// </summary>
	const int IgnoreRaycast = 2, Rail = 8;

	static void RegisterMaps()
	{
		for (int scene = 1; scene <= 3; scene++)
		{
			Engine.RegisterScene(scene, BuildMap);
		}
	}

	/// <summary>
	/// The object sits at the given centre with the collider sized around it; the collider is solid
	/// unless trigger is set.
	/// </summary>
	static BoxCollider Box(string name, Transform parent, Vector3 center, Vector3 size, int layer = 0, bool trigger = false)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = center;
		go.layer = layer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static void BuildMap()
	{
		// Centred at -200 with length 420, the ground runs from z 10 to -410, covering the start
		// through the end.
		Box("Ground", null, new Vector3(0, -0.5f, -200), new Vector3(20, 1, 420));
		Transform rails = Obj("SlideColliders").transform;
		SlideColliderScript rail = Box("Rail", rails, new Vector3(0, 0.25f, -45), new Vector3(0.2f, 0.5f, 10), Rail, true).gameObject.AddComponent<SlideColliderScript>();
		rail.Curb = false;
		Box("Obstacle", null, new Vector3(0, 0.25f, -80), new Vector3(4, 0.5f, 1));
		// The zone spans z -70 to -80. Its SpawnPoint child, at local (0, -1, -10), lands at world
		// (0, 0, -85), on the ground just past the obstacle.
		BoxCollider respawn = Box("RespawnZone", null, new Vector3(0, 1, -75), new Vector3(6, 2, 10), IgnoreRaycast, true);
		respawn.gameObject.AddComponent<RespawnScript>();
		Obj("SpawnPoint", respawn.transform).transform.localPosition = new Vector3(0, -1, -10);
		Box("Stairs", null, new Vector3(0, 0.15f, -120), new Vector3(6, 0.3f, 2), IgnoreRaycast, true).gameObject.AddComponent<StairColliderScript>();
		Box("SideShift", null, new Vector3(0, 0.5f, -150), new Vector3(6, 1, 1), IgnoreRaycast, true).gameObject.AddComponent<MoveToSideScript>().MoveDir = 2f;
		Box("End", null, new Vector3(0, 1, -200), new Vector3(20, 2, 1), IgnoreRaycast, true).gameObject.AddComponent<EndColliderScript>();

		// The player is built first because MapToMenuPfb hands it the trick canvases. The menu
		// comes before Music and Tutorial because both hang their UI under it.
		PlayerScript player = Player();
		MapToMenu menu = MapToMenuPfb(player);
		Music(menu);
		Tutorial(player, menu);
	}

	static PlayerScript Player()
	{
		GameObject go = Obj("Player");
		go.layer = IgnoreRaycast;
		// Turning 180 degrees about y points the rider's forward toward -z, the riding direction.
		go.transform.eulerAngles = new Vector3(0, 180, 0);
		go.AddComponent<Rigidbody>();
		BoxCollider body = go.AddComponent<BoxCollider>();
		body.center = new Vector3(0, 0.5f, 0);
		body.size = new Vector3(0.5f, 1, 1);
		PlayerScript p = go.AddComponent<PlayerScript>();
		p.OnPC = true;
		// The mask is 1 | 256 = 257: the Default and Rail layers count as ground, and the Ignore
		// Raycast triggers do not.
		p.GroundLayer = (1 << 0) | (1 << Rail);
		p.LandAngleObj = Obj("LandAngle", go.transform).transform;
		p.Model = Rider("Model", p.LandAngleObj);
		Animator anim = p.Model.gameObject.AddComponent<Animator>();
		anim.States.Add(("Trick", "Trick", 0.6f));
		anim.States.Add(("Manual", "Manual", 1f));
		anim.States.Add(("Slide", "Slide", 1f));
		// The parts are found by the Char1..3 and Bike1..3 names that Rider creates under the
		// model.
		p.Characters = Many(3, i => p.Model.Find("Char" + (i + 1)).gameObject);
		p.Bikes = Many(3, i => p.Model.Find("Bike" + (i + 1)).gameObject);
		p.JumpSound = Sound("JumpSound", go.transform, 0.5f);
		p.LandSound = Sound("LandSound", go.transform, 0.5f);
		p.SlideSound = Sound("SlideSound", go.transform, 2f);
		p.DriveSound = Sound("DriveSound", go.transform, 2f);

		// The ragdoll comes from the same Rider builder, so its names match the model's. As a
		// prefab it is neither found nor updated until it is instantiated.
		Transform ragdoll = Rider("RagDoll", null);
		ragdoll.gameObject.tag = "RagDoll";
		Engine.MakePrefab(ragdoll.gameObject);
		p.RagDollPfb = ragdoll.gameObject;
		return p;
	}

	// The rider's model, and the ragdoll with the same names: characters, scooters and the rig.
	static Transform Rider(string name, Transform parent)
	{
		Transform model = Obj(name, parent).transform;
		for (int i = 1; i <= 3; i++)
		{
			Add<Renderer>("Char" + i, model, false);
			Add<Renderer>("Bike" + i, model, false);
		}
		Transform root = Obj("root", Obj("rig", model).transform).transform;
		Add<Rigidbody>("hips", root).gameObject.AddComponent<CharacterJoint>();
		Add<Rigidbody>("scooter", root);
		return model;
	}

	static AudioSource Sound(string name, Transform parent, float length)
	{
		AudioSource source = Add<AudioSource>(name, parent);
		source.clip = new AudioClip { name = name, length = length };
		return source;
	}

	static MapToMenu MapToMenuPfb(PlayerScript player)
	{
		MapToMenu m = Obj("MapToMenuPfb").AddComponent<MapToMenu>();
		Transform root = m.transform;
		m.Player = player;
		m.DuringGameplay = Obj("DuringGameplay", root);
		m.PointsText = Label("Points", m.DuringGameplay.transform, "0");
		m.Tricks1 = TrickCanvas("Tricks1", root, new Vector2(0.75f, 0.5f));
		m.Tricks2 = TrickCanvas("Tricks2", root, new Vector2(0.25f, 0.5f));
		player.CanvasTricks1 = m.Tricks1.GetComponent<TrickCanvasScript>();
		player.CanvasTricks2 = m.Tricks2.GetComponent<TrickCanvasScript>();
		m.FallNotice = Label("FallNotice", root, "Ouch!").gameObject;
		m.FallNotice.SetActive(false);
		m.EndScreen = Obj("EndScreen", root, false);
		m.EndPointsText = Label("Points", m.EndScreen.transform);
		m.EndCoinsText = Label("Coins", m.EndScreen.transform);
		return m;
	}

	static GameObject TrickCanvas(string name, Transform parent, Vector2 middle)
	{
		GameObject canvas = Obj(name, parent);
		TrickCanvasScript tricks = canvas.AddComponent<TrickCanvasScript>();
		TrickCanvasResizer resizer = canvas.AddComponent<TrickCanvasResizer>();
		// The script and the resizer are given the same size and middle point.
		tricks.Size = resizer.Size = 0.3f;
		tricks.MidPos = resizer.MidPos = middle;
		// The eight trick marks, Trick1 to Trick8, start hidden. Each holds an Image whose sprite
		// carries its card's name.
		tricks.TrickSprites = Many(8, i => Obj("Trick" + (i + 1), canvas.transform, false));
		foreach (GameObject sprite in tricks.TrickSprites)
		{
			Add<Image>("Mark", sprite.transform).sprite = Art(sprite.name);
		}
		return canvas;
	}

	static void Music(MapToMenu menu)
	{
		MusicScript music = Obj("Music").AddComponent<MusicScript>();
		music.gameObject.AddComponent<AudioSource>();
		float[] lengths = { 120, 90, 150 };
		music.AllSongs = Many(3, i => new AudioClip { name = "Song" + (i + 1), length = lengths[i] });
		music.SongTexts = new[] { "First Song - Band", "Second Song - Band", "Third Song - Band" };
		// MusicUI sits under DuringGameplay, so turning the gameplay UI off hides it too.
		music.MusicUI = Obj("MusicUI", menu.DuringGameplay.transform, false);
		music.MusicText = Label("MusicText", music.MusicUI.transform);
	}

	static void Tutorial(PlayerScript player, MapToMenu menu)
	{
		// The tutorial starts inactive under the menu; MapToMenu.Start turns it on when the save
		// asks for the tutorial.
		TutorialScript tutorial = Add<TutorialScript>("Tutorial", menu.transform, false);
		menu.TutorialUI = tutorial.gameObject;
		tutorial.playerScript = player;
		// Eight pages, Page0 to Page7, all hidden at first.
		tutorial.TutorialPages = Many(8, i => Label("Page" + i, tutorial.transform, "Tutorial page " + i).gameObject);
		foreach (GameObject page in tutorial.TutorialPages)
		{
			page.SetActive(false);
		}

		GameObject course = Obj("TutorialCourse", null, false);
		course.AddComponent<HolderCharSelection>().Selected = tutorial.gameObject;
		Box("Ground", course.transform, new Vector3(0, -0.5f, 600), new Vector3(20, 1, 240));
		tutorial.Spawnspot = Obj("Spawn", course.transform).transform;
		// The spawn at z 700 is near the course's far end. Riding toward -z, the rider meets the
		// boxes in the order 690, 670, 640, 620, 600.
		tutorial.Spawnspot.localPosition = new Vector3(0, 0, 700);
		// The two arrays pair by index: Reached1 at 690, Reached4 at 670, on to Reached8 at 600.
		// Steps 2, 3 and 5 get no box.
		float[] steps = { 1, 4, 6, 7, 8 };
		float[] at = { 690, 670, 640, 620, 600 };
		for (int i = 0; i < steps.Length; i++)
		{
			BoxCollider box = Box("Reached" + steps[i], course.transform, new Vector3(0, 1, at[i]), new Vector3(6, 2, 1), IgnoreRaycast, true);
			box.gameObject.AddComponent<TutorialReachedBoxScript>().StepReached = (int)steps[i];
		}
	}
}
