// The start: loads scene 0 and runs the game on typed commands, one a line (README, "Commands").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Registers the scene builders before LoadScene(0) needs one, then hands each input line to
	/// Run until input ends or Run returns false.
	/// </summary>
	public static void Main()
	{
		Scenes.Register();
		Engine.LoadScene(0);
		string line;
		// The condition does all the work: a null from ReadLine at end of input ends the session
		// just as quit does.
		while ((line = Console.ReadLine()) != null && Run(line))
		{
		}
	}

	// Runs one command; false on quit.
	public static bool Run(string line)
	{
		List<string> a = Split(line);
		if (a.Count == 0)
		{
			return true;
		}
		switch (a[0])
		{
			case "quit":
				return false;
			case "frames":
				Engine.RunFrames(int.Parse(a[1]));
				break;
			case "wait":
				// Seconds become whole frames of Engine.FrameTime: wait 1 runs 1 / 0.02 = 50
				// frames, and wait 0.5 runs 25. The invariant culture keeps the dot as the decimal
				// point on any machine.
				Engine.RunFrames((int)Math.Round(float.Parse(a[1], CultureInfo.InvariantCulture) / Engine.FrameTime));
				break;
			case "click":
				Click(a[1], a[2], a.Count > 3 ? int.Parse(a[3]) : (int?)null);
				break;
			case "keydown":
			case "keyup":
				Input.SetKey(Enum.Parse<KeyCode>(a[1]), a[0] == "keydown");
				Engine.RunFrame();
				break;
			case "mousedown":
			case "mousemove":
			case "mouseup":
				Input.mousePosition = new Vector3(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture), 0);
				if (a[0] != "mousemove")
				{
					Input.SetMouseButton(a[0] == "mousedown");
				}
				Engine.RunFrame();
				break;
			case "show":
				foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<Text>() != null))
				{
					Console.WriteLine(PathOf(go.transform) + ": " + go.GetComponent<Text>().text.Replace("\r\n", " "));
				}
				break;
			case "inspect":
				Inspect(a[1]);
				break;
			case "price":
				UnityPurchasing.SetPrice(a[1], decimal.Parse(a[2], CultureInfo.InvariantCulture));
				break;
			default:
				Console.WriteLine("unknown command: " + a[0]);
				break;
		}
		return true;
	}

	/// <summary>
	/// Whitespace between words is skipped. An unquoted word ends at the next space, and a word
	/// opening with a quote runs to the next quote, spaces included, so click "Main Camera"
	/// MenuScript.Play gives three words. A quote left open takes the rest of the line.
	/// </summary>
	static List<string> Split(string line)
	{
		List<string> parts = new List<string>();
		int i = 0;
		while (i < line.Length)
		{
			if (char.IsWhiteSpace(line[i]))
			{
				i++;
				continue;
			}
			char end = line[i] == '"' ? '"' : ' ';
			int start = end == '"' ? i + 1 : i;
			int stop = line.IndexOf(end, start);
			if (stop < 0)
			{
				stop = line.Length;
			}
			parts.Add(line.Substring(start, stop - start));
			i = stop + 1;
		}
		return parts;
	}

	// An object by name or a/b path from its root; active ones first.
	public static GameObject Find(string path)
	{
		// A slash means the first name must be a root object and the rest is found below it.
		// Active matches sort first, yet inactive ones are still returned, unlike Engine.Find, so
		// hidden objects can be clicked and inspected.
		string[] parts = path.Split(new[] { '/' }, 2);
		GameObject go = Engine.Objects.Where(g => g.name == parts[0] && (parts.Length == 1 || g.transform.parent == null)).OrderBy(g => !g.activeInHierarchy).FirstOrDefault();
		if (go != null && parts.Length > 1)
		{
			return go.transform.Find(parts[1])?.gameObject;
		}
		return go;
	}

	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	// Calls a public method of a script, as a button's OnClick does.
	public static void Click(string path, string target, int? arg)
	{
		GameObject go = Find(path);
		string[] parts = target.Split('.');
		// The script is matched by the short name of its type. A missing object, script or method
		// all fall through as null to the one message below.
		Component script = go?.AllComponents.FirstOrDefault(c => c.GetType().Name == parts[0]);
		MethodInfo method = script?.GetType().GetMethod(parts[1]);
		if (method == null)
		{
			Console.WriteLine("no " + target + " on " + path);
			return;
		}
		try
		{
			// With an argument the method gets one int. An exception thrown inside it is unwrapped
			// and printed, so the session goes on.
			method.Invoke(script, arg.HasValue ? new object[] { arg.Value } : null);
		}
		catch (TargetInvocationException e)
		{
			Console.WriteLine("Exception in " + target + ": " + e.InnerException);
		}
	}

	static void Inspect(string path)
	{
		GameObject go = Find(path);
		if (go == null)
		{
			Console.WriteLine("no object " + path);
			return;
		}
		Console.WriteLine(PathOf(go.transform) + " at " + go.transform.position + (go.activeInHierarchy ? "" : " (inactive)"));
		// Lists only components whose type comes from outside the assembly that defines
		// UnityEngine.Object, with their public fields. A field holding a nested class object also
		// gets its own fields printed one level deeper.
		foreach (Component c in go.AllComponents.Where(c => c.GetType().Assembly != typeof(UnityEngine.Object).Assembly))
		{
			Console.WriteLine(c.GetType().Name + ":");
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				object value = f.GetValue(c);
				Console.WriteLine("  " + f.Name + " = " + Format(value));
				if (value != null && f.FieldType.IsNested && f.FieldType.IsClass)
				{
					foreach (FieldInfo inner in f.FieldType.GetFields())
					{
						Console.WriteLine("    " + inner.Name + " = " + Format(inner.GetValue(value)));
					}
				}
			}
		}
	}

	static string Format(object value)
	{
		if (value is string s)
		{
			return "\"" + s + "\"";
		}
		if (value is UnityEngine.Object o)
		{
			return o ? o.name + (o is Component ? " (" + o.GetType().Name + ")" : "") : "null";
		}
		// Strings are tested before IEnumerable because a string is also enumerable and would
		// otherwise print as a list of characters.
		if (value is IEnumerable list)
		{
			return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
		}
		return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
