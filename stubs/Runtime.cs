// Stand-in for Unity's runtime services and plain components (Time, Screen, Input, PlayerPrefs, Application,
// SystemInfo, QualitySettings, Debug, Resources, Sprite, Material, AudioClip, Renderer, SpriteRenderer,
// AudioSource, Animator): only the members that the game, the host and the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time => (float)Engine.now;
		public static float deltaTime => Engine.deltaTime;
		public static float timeScale = 1f;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
		public static int sleepTimeout;
	}

	public enum KeyCode
	{
		None, Space, Escape, A, D, S, W, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, LeftShift, RightShift
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// Input as the host sets it: a down or an up is seen in the one frame after the change.
	public static class Input
	{
		static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>(), Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;
		static readonly List<Touch> Touches = new List<Touch>();

		public static Vector3 mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		public static Vector3 acceleration;

		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
		public static bool GetKey(KeyCode key) => Held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => Up.Contains(key);
		public static int touchCount => Touches.Count;
		public static Touch GetTouch(int i) => Touches[i];

		public static void SetMouseButton(bool held)
		{
			if (held != mouseHeld)
			{
				mouseDown = held;
				mouseUp = !held;
			}
			mouseHeld = held;
		}

		public static void SetKey(KeyCode key, bool held)
		{
			if (held && Held.Add(key))
			{
				Down.Add(key);
			}
			if (!held && Held.Remove(key))
			{
				Up.Add(key);
			}
		}

		// Touches for the next frame; ended ones are gone after it.
		public static void SetTouches(params Touch[] touches)
		{
			Touches.Clear();
			Touches.AddRange(touches);
		}

		internal static void EndFrame()
		{
			mouseDown = mouseUp = false;
			Down.Clear();
			Up.Clear();
			Touches.RemoveAll(t => t.phase == TouchPhase.Ended);
		}

		internal static void Reset()
		{
			EndFrame();
			Held.Clear();
			Touches.Clear();
			mouseHeld = false;
			mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			acceleration = Vector3.zero;
		}
	}

	// Kept in a file in persistentDataPath so settings survive a restart.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
						: new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Write();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}

		static void Write() => File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));

		internal static void Reload() => values = null;
	}

	public enum RuntimePlatform
	{
		WindowsEditor, OSXPlayer, IPhonePlayer, Android, LinuxPlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		// The folder that PERSISTENT_DATA_PATH names, else save/ under the current folder.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Directory.GetCurrentDirectory(), "save");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) => Engine.Log("OpenURL: " + url);
	}

	public static class SystemInfo
	{
		public static string operatingSystem = "Linux";
	}

	public static class QualitySettings
	{
		internal static int level;

		public static void SetQualityLevel(int index) => level = index;
		public static int GetQualityLevel() => level;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log(message?.ToString());
	}

	// Missing art: every load gives a blank placeholder sprite of that name.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object, new() => new T { name = path };
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		bool playing;
		double startedAt;

		// Playing until Stop or until the clip's length has passed.
		public bool isPlaying => playing && (clip == null || Engine.now < startedAt + clip.length);

		public void Play()
		{
			playing = true;
			startedAt = Engine.now;
		}

		public void Stop() => playing = false;
	}
}
