// The example's start: registers the scenes, prefabs and bundle assets, loads MainMenu and plays the
// device from standard input, one command a line (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Setup();
		string line;
		while (!Application.HasQuit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Command(line);
	}

	// The player's start: the scenes and prefabs registered, MainMenu loaded and its first frame run.
	public static void Setup()
	{
		Engine.AddScene("MainMenu", MainMenu.Build);
		for (int i = 1; i <= 3; i++) {
			int n = i;
			Engine.AddScene("Route" + n, () => RouteScenes.Build(n));
		}
		Prefabs.Register();
		Application.LoadLevel("MainMenu");
		Engine.Frame();
	}

	// One command line, then one frame.
	public static void Command(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			if (w.Length > 0)
				Command(w[0], w.Skip(1).ToArray());
		} catch (Exception e) {
			Exception x = e.InnerException ?? e;
			Engine.Print(x.GetType().Name + ": " + x.Message);
		}
		Engine.Frame();
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Command(string verb, string[] a)
	{
		string rest = string.Join(" ", a);
		switch (verb) {
		case "wait": Engine.Run(F(rest)); break;
		case "key": Engine.Key(Enum.Parse<KeyCode>(rest)); break;
		case "down":
			string hit = string.Join(" ", a.Take(a.Length - 2));
			Engine.PointerDown(F(a[a.Length - 2]), F(a[a.Length - 1]), hit == "" ? null : GameObject.Find(hit));
			break;
		case "move": Engine.PointerMove(F(a[0]), F(a[1])); break;
		case "up": Engine.PointerUp(); break;
		case "down2": Engine.SecondFinger(TouchPhase.Began, F(a[0]), F(a[1])); break;
		case "move2": Engine.SecondFinger(TouchPhase.Moved, F(a[0]), F(a[1])); break;
		case "up2": Engine.SecondFinger(TouchPhase.Ended); break;
		case "call": Call(a[0], string.Join(" ", a.Skip(1))); break;
		case "set":
			GameObject g = GameObject.Find(string.Join(" ", a.Take(a.Length - 1)));
			string v = a[a.Length - 1];
			if (g.GetComponents<Slider>().Length > 0)
				g.GetComponent<Slider>().value = F(v);
			else
				g.GetComponent<Toggle>().isOn = v == "1" || v == "true" || v == "on";
			break;
		case "show":
			foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy).ToList())
				foreach (Text t in o.GetComponents<Text>())
					if (t.enabled && !string.IsNullOrEmpty(t.text))
						Engine.Print(o.name + ": " + t.text);
			break;
		case "prefs":
			foreach (string p in PlayerPrefs.Dump())
				Engine.Print(p);
			break;
		default: Engine.Print("unknown command: " + verb); break;
		}
	}

	// What a UI button, toggle or slider wired in the scene does: calls the public method of the
	// active script, with no argument, a number, or the object of that name.
	static void Call(string target, string arg)
	{
		string[] tm = target.Split('.');
		Type type = typeof(MenuScript).Assembly.GetType(tm[0]);
		MethodInfo m = type.GetMethods().First(x => x.Name == tm[1] && x.GetParameters().Length == (arg == "" ? 0 : 1));
		object[] args = arg == "" ? new object[0] : new object[] { Arg(m.GetParameters()[0].ParameterType, arg) };
		object script = m.IsStatic ? null : Engine.FindComponent(type);
		if (m.IsStatic || script != null)
			m.Invoke(script, args);
		else
			Engine.Print("no active " + tm[0]);
	}

	static object Arg(Type t, string s)
	{
		if (t == typeof(GameObject))
			return GameObject.Find(s);
		return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}
}
