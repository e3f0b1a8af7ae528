// The one shared helper: a fresh data folder, a launch through the host's scene builders, commands as
// the host takes them.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "scooter-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	// A fresh start of the program on a data folder (a new one unless given), after its first frame.
	public static string Launch(string folder = null, Action beforeStart = null)
	{
		folder = folder ?? NewFolder();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		Engine.Reset();
		SaveScript.Singleton = null;
		typeof(Purchaser).GetField("m_StoreController", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(Purchaser).GetField("m_StoreExtensionProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		beforeStart?.Invoke();
		Scenes.Register();
		Engine.LoadScene(0);
		Engine.RunFrame();
		return folder;
	}

	// Past the first run (no tutorial) on map 0, after the map's first frame.
	public static PlayerScript Ride(Action<SaveScript.SaveClass> setup = null)
	{
		Launch();
		Save.CompletedRuns = 1;
		setup?.Invoke(Save);
		Click("PlayMap");
		Engine.RunFrames(2);
		return Host.Find("Player").GetComponent<PlayerScript>();
	}

	public static void RunUntil(Func<bool> done, float seconds = 10)
	{
		for (int i = 0; i < seconds / Engine.FrameTime && !done(); i++)
		{
			Engine.RunFrame();
		}
		Assert.True(done(), "not reached in " + seconds + " s");
	}

	public static Animator Anim => Host.Find("Player/LandAngle/Model").GetComponent<Animator>();

	public static void Run(params string[] commands)
	{
		foreach (string c in commands)
		{
			Host.Run(c);
		}
	}

	public static MenuScript Menu => Host.Find("Main Camera").GetComponent<MenuScript>();
	public static SaveScript.SaveClass Save => SaveScript.Singleton.SaveData;
	public static string Text(string path) => Host.Find(path).GetComponent<Text>().text;
	public static bool Active(string path) => Host.Find(path).activeInHierarchy;
	public static Color ColorOf(string path) => Host.Find(path).GetComponent<Image>().color;
	public static void Click(string method, int? arg = null) => Host.Click("Main Camera", "MenuScript." + method, arg);
}
