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
