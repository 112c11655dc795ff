using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The typed commands of the start program; Run returns false on quit.
public static class Commands
{
	public static bool Run(string line)
	{
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		switch (a[0])
		{
			case "wait": Host.Wait(Num(a[1])); break;
			case "frames": Host.Frames(int.Parse(a[1])); break;
			case "click": Click(a[1]); break;
			case "pad": Pad(a[1]); break;
			case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Host.Step(); break;
			case "scroll": Scroll(a[1], Num(a[2])); break;
			case "pause": Host.Pause(true); break;
			case "resume": Host.Pause(false); break;
			case "show": foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (t.parent == null) Show(t); break;
			case "board": Board(); break;
			case "quit": Host.Quit(); return false;
			default: Console.WriteLine("unknown command: " + a[0]); break;
		}
		return true;
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// A tap: the Button on the active object of that name gets the click (it ignores it unless active and interactable);
	// while the boot screen (InitialBackground) covers the screen, a tap reaches no button.
	static void Click(string name)
	{
		GameObject g = GameObject.Find(name);
		Button b = g == null ? null : g.GetComponent<Button>();
		if (GameObject.Find("InitialBackground") != null) Console.WriteLine("the boot screen covers " + name);
		else if (b == null) Console.WriteLine("no active button " + name);
		else b.OnPointerClick(new PointerEventData(EventSystem.current));
	}

	// A tap: a pad control held down for two frames (a shot fires on the frame after the press), then released.
	static void Pad(string control)
	{
		Dictionary<string, Vector2> dirs = new Dictionary<string, Vector2> { { "up", Vector2.up }, { "down", -Vector2.up }, { "left", -Vector2.right }, { "right", Vector2.right } };
		InputDevice pad = InputManager.ActiveDevice;
		string[] names = dirs.ContainsKey(control) ? new[] { "DPad", "LeftStick" } : new[] { control == "trigger" ? "RightTrigger" : "Action" + control.Substring(6) };
		foreach (string n in names) pad.Press(n, dirs.ContainsKey(control) ? dirs[control] : Vector2.zero);
		Host.Frames(2);
		foreach (string n in names) pad.Release(n);
	}

	// A sideways drag: the normalized position moves by amount, raising onValueChanged.
	static void Scroll(string name, float amount)
	{
		ScrollRect r = GameObject.Find(name).GetComponent<ScrollRect>();
		r.horizontalNormalizedPosition = Mathf.Clamp01(r.horizontalNormalizedPosition + amount);
	}

	// What the screen shows: windows (active objects named ...Window, ...Popup, ...Menu, ...Panel) as [Name], and non-empty Texts.
	static void Show(Transform t)
	{
		if (!t.gameObject.activeSelf) return;
		string n = t.name;
		if (n.EndsWith("Window") || n.EndsWith("Popup") || n.EndsWith("Menu") || n.EndsWith("Panel")) Console.WriteLine("[" + n + "]");
		Text x = t.GetComponent<Text>();
		if (x != null && x.enabled && x.text != "") Console.WriteLine(n + ": " + x.text.Replace("\n", " "));
		foreach (Transform k in t) Show(k);
	}

	// The rows from 2 behind the player to 7 ahead, farthest first: . walkable, # blocked, ~ deadly, P the player, E an enemy;
	// pickups: $ a coin, m a magnet, s speed, h a shield, w a weapon.
	static void Board()
	{
		MainPlayer p = MainPlayer.Instance;
		if (p == null) return;
		int px = Mathf.RoundToInt(p.transform.position.x), pz = Mathf.RoundToInt(p.transform.position.z);
		HashSet<(int, int)> foes = new HashSet<(int, int)>();
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>()) foes.Add((Mathf.RoundToInt(e.transform.position.x), Mathf.RoundToInt(e.transform.position.z)));
		Dictionary<(int, int), char> loot = new Dictionary<(int, int), char>();
		foreach (Pickup k in Object.FindObjectsOfType<Pickup>())
			if (k.GetComponent<Collider>().enabled) loot[(Mathf.RoundToInt(k.transform.position.x), Mathf.RoundToInt(k.transform.position.z))] = "$mshw"[(int)k.pickupType];
		List<Slice> rows = new List<Slice>(Object.FindObjectsOfType<Slice>());
		rows.RemoveAll(s => s.Index() < pz - 2 || s.Index() > pz + 7);
		rows.Sort((u, v) => v.Index().CompareTo(u.Index()));
		foreach (Slice s in rows)
		{
			StringBuilder marks = new StringBuilder();
			for (int x = 0; x < s.walkability.Length; x++)
				marks.Append(s.Index() == pz && x == px ? 'P' : foes.Contains((x, s.Index())) ? 'E' : loot.ContainsKey((x, s.Index())) ? loot[(x, s.Index())] : s.DeathAt(x) ? '~' : s.WalkableAt(x) ? '.' : '#');
			Console.WriteLine(s.name.Replace("(Clone)", "").PadRight(24) + marks);
		}
	}
}
