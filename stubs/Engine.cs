// Stand-in for the Unity player loop: the world of objects, scene loading, Awake / Start / Update, coroutines
// and end-of-frame destruction. Engine is the stand-in's own API for the host and the tests, not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;

		internal static readonly List<GameObject> World = new List<GameObject>();
		static readonly List<CoroutineState> Coroutines = new List<CoroutineState>();
		static readonly List<Object> ToDestroy = new List<Object>();
		static readonly Dictionary<int, Action> SceneBuilders = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
		static int pendingScene = -1;
		static bool building, inEndOfFrame;
		internal static int activeScene;
		internal static double now;
		internal static float deltaTime;
		public static int Frame { get; private set; }

		// Where the game's logs and opened addresses go.
		public static Action<string> Log = Console.WriteLine;

		public static IEnumerable<GameObject> Objects => World.ToList();

		public static void RegisterScene(int index, Action builder) => SceneBuilders[index] = builder;

		public static void Reset()
		{
			World.Clear();
			Coroutines.Clear();
			ToDestroy.Clear();
			pendingScene = -1;
			now = 0;
			deltaTime = 0;
			Frame = 0;
			Time.timeScale = 1f;
			Input.Reset();
			PlayerPrefs.Reload();
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Physics.Reset();
			QualitySettings.level = 0;
			SystemInfo.operatingSystem = "Linux";
			Application.platform = RuntimePlatform.LinuxPlayer;
			UnityEngine.Purchasing.UnityPurchasing.Reset();
			UnityEngine.Advertisements.Advertisement.Reset();
		}

		// Builds a scene at once, as the host does at launch.
		public static void LoadScene(int index)
		{
			foreach (GameObject go in World.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
			{
				Kill(go);
			}
			activeScene = index;
			building = true;
			try
			{
				SceneBuilders[index]();
			}
			finally
			{
				building = false;
			}
			foreach (GameObject go in World.ToList())
			{
				AwakeIfActive(go);
			}
			FlushDestroyed();
		}

		internal static void RequestScene(int index) => pendingScene = index;

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				RunFrame();
			}
		}

		public static void RunFrame()
		{
			Frame++;
			// Each frame advances time by a fixed 0.02 s times Time.timeScale, unlike Unity, where
			// deltaTime follows the real length of the frame.
			deltaTime = FrameTime * Time.timeScale;
			now += deltaTime;
			// Physics steps exactly once per frame here, unlike Unity, whose fixed-step physics
			// may run zero or more times in one frame.
			Physics.Step();
			List<MonoBehaviour> scripts = World.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in scripts)
			{
				if (!b.started && Runs(b))
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in scripts)
			{
				if (b.started && Runs(b))
				{
					Call(b, "Update");
				}
			}
			ResumeCoroutines(false);
			inEndOfFrame = true;
			ResumeCoroutines(true);
			inEndOfFrame = false;
			Input.EndFrame();
			FlushDestroyed();
			if (pendingScene >= 0)
			{
				int scene = pendingScene;
				pendingScene = -1;
				if (SceneBuilders.ContainsKey(scene))
				{
					LoadScene(scene);
				}
				else
				{
					Log("Scene " + scene + " couldn't be loaded because it has not been added to the build settings");
				}
			}
		}

		static bool Runs(MonoBehaviour b) => b && b.awoken && b.enabled && b.gameObject.inWorld && b.gameObject.activeInHierarchy;

		// Calls a script's message (Awake, Start, Update, OnTriggerEnter...) if it has one; an exception is
		// logged and the frame goes on, as in Unity.
		internal static void Call(MonoBehaviour b, string message, params object[] args)
		{
			Type type = b.GetType();
			if (!Methods.TryGetValue((type, message), out MethodInfo m))
			{
				m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				Methods[(type, message)] = m;
			}
			if (m == null)
			{
				return;
			}
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Log("Exception in " + type.Name + "." + message + ": " + e.InnerException);
			}
		}

		internal static void AddToWorld(GameObject go)
		{
			go.inWorld = true;
			World.Add(go);
			foreach (Transform child in go.transform.children)
			{
				AddToWorld(child.gameObject);
			}
			if (!building && go.transform.parent == null)
			{
				AwakeIfActive(go);
			}
		}

		// A prefab is kept out of the world: not found, not updated, no physics, until instantiated.
		public static void MakePrefab(GameObject go)
		{
			go.inWorld = false;
			World.Remove(go);
			foreach (Transform child in go.transform.children)
			{
				MakePrefab(child.gameObject);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (!building && c is MonoBehaviour b && c.gameObject.inWorld && c.gameObject.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (go.activeInHierarchy)
			{
				if (!building && go.inWorld)
				{
					AwakeIfActive(go);
				}
				return;
			}
			Coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
		}

		static void AwakeIfActive(GameObject go)
		{
			if (!go.inWorld || !go.activeInHierarchy)
			{
				return;
			}
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (!b.awoken && b)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				AwakeIfActive(child.gameObject);
			}
		}

		internal static GameObject Find(string name)
		{
			string[] parts = name.Split(new[] { '/' }, 2);
			GameObject go = World.FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy && (parts.Length == 1 || g.transform.parent == null));
			if (go != null && parts.Length > 1)
			{
				Transform t = go.transform.Find(parts[1]);
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return go;
		}

		internal static void DestroyAtEndOfFrame(Object o)
		{
			if (o)
			{
				ToDestroy.Add(o);
			}
		}

		static void FlushDestroyed()
		{
			List<Object> list = ToDestroy.ToList();
			ToDestroy.Clear();
			foreach (Object o in list)
			{
				if (o is GameObject go)
				{
					Kill(go);
				}
				else if (o is Component c)
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
		}

		static void Kill(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList())
			{
				Kill(child.gameObject);
			}
			go.destroyed = true;
			go.inWorld = false;
			World.Remove(go);
			if (go.transform.parent != null && !go.transform.parent.gameObject.destroyed)
			{
				go.transform.parent.children.Remove(go.transform);
			}
			Coroutines.RemoveAll(c => c.owner.gameObject == null);
		}

		class CoroutineState
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public double resumeAt;
			public int resumeFrame;
			public bool endOfFrame;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			CoroutineState c = new CoroutineState { owner = owner, routine = routine };
			Coroutines.Add(c);
			Step(c);
			// The returned handle is a new empty object tied to no routine, unlike Unity's
			// Coroutine.
			return new Coroutine();
		}

		internal static void StopCoroutine(IEnumerator routine) => Coroutines.RemoveAll(c => c.routine == routine);

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (CoroutineState c in Coroutines.ToList())
			{
				if (c.endOfFrame == endOfFrame && c.resumeFrame <= Frame && now >= c.resumeAt - 1e-6 && Coroutines.Contains(c))
				{
					Step(c);
				}
			}
		}

		static void Step(CoroutineState c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Log("Exception in coroutine of " + c.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more)
			{
				Coroutines.Remove(c);
				return;
			}
			object wait = c.routine.Current;
			c.endOfFrame = wait is WaitForEndOfFrame;
			// Only WaitForSeconds and WaitForEndOfFrame are waited on. Anything else yielded, a
			// Coroutine included, resumes on the next frame, unlike Unity, which waits for a
			// yielded Coroutine to finish.
			c.resumeAt = wait is WaitForSeconds w ? now + w.seconds : 0;
			c.resumeFrame = c.endOfFrame && !inEndOfFrame ? Frame : Frame + 1;
		}
	}

	public class Coroutine
	{
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}
}
