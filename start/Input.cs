// The host's touch screen and keyboard: a script of the player's input (--input FILE), run line by line on the
// player loop, and the read-out of what the screen shows. Frames are paced to real time while it runs, so the
// server's replies come as they would on a phone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public class InputScript
{
	/// <summary>How long a line waits for its object (real time).</summary>
	const double WaitSeconds = 30;

	readonly string[] _lines;
	readonly int _maxFrames;
	readonly Stopwatch _clock = new Stopwatch();
	public int Frames;

	public InputScript(string[] lines, int maxFrames)
	{
		_lines = lines;
		_maxFrames = maxFrames;
	}

	bool Over => PlayerLoop.Quit || (_maxFrames >= 0 && Frames >= _maxFrames);

	/// <summary>Runs every line; 0 when the script ends (or --frames or Application.Quit end it first), 1 when a line's object does not come.</summary>
	public int Run()
	{
		_clock.Start();
		foreach (string raw in _lines)
		{
			string line = raw.Trim(' ', '\t', '\r');
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (Over) return 0;
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (!Do(words[0], words.Skip(1).ToArray(), line)) return 1;
		}
		return 0;
	}

	bool Do(string verb, string[] args, string line)
	{
		switch (verb)
		{
			case "tap":
			{
				if (!Find(args[0], TakesTouches, out GameObject go, out string gui)) return NotFound(args[0]);
				Log("tap " + args[0]);
				if (go == null)
				{
					GUI.PendingClick = gui;
					Step();
					return true;
				}
				Touch(go, true);
				Step();
				Touch(go, false);
				Step();
				return true;
			}
			case "type":
			{
				if (!Find(args[0], g => g.GetComponent<UIInput>() != null, out GameObject go, out _)) return NotFound(args[0]);
				// The text after the name, as it stands; in quotes ("…") it may be empty or hold spaces at its ends.
				string text = line.Substring(line.IndexOf(args[0], line.IndexOf(' '), StringComparison.Ordinal) + args[0].Length).TrimStart(' ', '\t');
				if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"")) text = text.Substring(1, text.Length - 2);
				Log("type " + args[0] + " " + text);
				UIInput input = go.GetComponent<UIInput>();
				UICamera.Click(go);
				Step();
				input.value = "";
				foreach (char c in text)
				{
					input.value += c;
					Step();
				}
				input.Submit();
				input.isSelected = false;
				Step();
				return true;
			}
			case "press":
			{
				if (!Find(args[0], TakesTouches, out GameObject go, out _)) return NotFound(args[0]);
				Log("press " + args[0] + " " + args[1]);
				Touch(go, true);
				HoldFor(Seconds(args[1]), () => Input.SimulateTouch(UICamera.TouchPosition(), TouchPhase.Stationary));
				Touch(go, false);
				Step();
				return true;
			}
			case "drag":
			{
				if (!Find(args[0], TakesTouches, out GameObject go, out _)) return NotFound(args[0]);
				Log("drag " + args[0] + " " + args[1] + " " + args[2] + " " + args[3]);
				var delta = new Vector2(Seconds(args[1]), Seconds(args[2]));
				int frames = Math.Max(1, (int)Math.Round(Seconds(args[3]) / PlayerLoop.FrameTime));
				Touch(go, true);
				Step();
				for (int i = 0; i < frames && !Over; i++)
				{
					UICamera.Drag(go, delta / frames);
					Input.SimulateTouch(UICamera.TouchPosition(), TouchPhase.Moved);
					Step();
				}
				Touch(go, false);
				Step();
				return true;
			}
			case "back":
				Log("back");
				Input.SimulateKeyDown(KeyCode.Escape);
				Step();
				Input.SimulateKeyUp(KeyCode.Escape);
				Step();
				return true;
			case "wait":
				Log("wait " + args[0]);
				HoldFor(Seconds(args[0]), null);
				return true;
			case "screen":
				UnityEngine.Debug.Log(Screen());
				return true;
		}
		Log("unknown line: " + line);
		return false;
	}

	/// <summary>One finger down or up on the object: NGUI's press, release and click, and the engine's touch at that point.</summary>
	static void Touch(GameObject go, bool down)
	{
		if (down) UICamera.Press(go, true);
		Vector2 at = UICamera.TouchPosition();
		if (!down) UICamera.Press(go, false);
		Input.SimulateTouch(at, down ? TouchPhase.Began : TouchPhase.Ended);
	}

	static float Seconds(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	void HoldFor(float seconds, Action eachFrame)
	{
		int frames = (int)Math.Round(seconds / PlayerLoop.FrameTime);
		for (int i = 0; i < frames && !Over; i++)
		{
			eachFrame?.Invoke();
			Step();
		}
	}

	/// <summary>One frame, then a sleep until real time has caught up with game time.</summary>
	void Step()
	{
		PlayerLoop.Frame();
		Frames++;
		double ahead = Frames * (double)PlayerLoop.FrameTime - _clock.Elapsed.TotalSeconds;
		if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
	}

	static void Log(string text) => UnityEngine.Debug.Log("[input] " + text);

	bool NotFound(string name)
	{
		if (Over) return true;
		Log(name + " not found");
		UnityEngine.Debug.Log(Screen());
		return false;
	}

	static bool TakesTouches(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		if (c != null && c.enabled) return true;
		Collider2D c2 = go.GetComponent<Collider2D>();
		return c2 != null && c2.enabled;
	}

	/// <summary>
	/// Waits (the loop running) for an active object that the filter takes whose name is NAME or whose path ends in
	/// /NAME; NAME#k takes the k-th in screen order (top to bottom, left to right). An IMGUI button drawn with the
	/// text NAME is found as gui.
	/// </summary>
	bool Find(string spec, Func<GameObject, bool> filter, out GameObject found, out string gui)
	{
		string name = spec;
		int index = 1;
		int hash = spec.LastIndexOf('#');
		if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out int k)) { name = spec.Substring(0, hash); index = k; }
		var wait = Stopwatch.StartNew();
		while (true)
		{
			var matches = Shown().Where(g => filter(g) && Matches(g, name)).ToList();
			if (matches.Count >= index)
			{
				found = matches.Select((g, i) => (g, i, p: ScreenPoint(g)))
					.OrderByDescending(m => Math.Round(m.p.y)).ThenBy(m => Math.Round(m.p.x)).ThenBy(m => m.i)
					.ElementAt(index - 1).g;
				gui = null;
				return true;
			}
			if (index == 1 && GUI.Drawn.Contains(name))
			{
				found = null;
				gui = name;
				return true;
			}
			if (wait.Elapsed.TotalSeconds > WaitSeconds || Over) break;
			Step();
		}
		found = null;
		gui = null;
		return false;
	}

	static bool Matches(GameObject go, string name) => go.name == name || Path(go).EndsWith("/" + name, StringComparison.Ordinal);

	static string Path(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	static Vector3 ScreenPoint(GameObject go)
	{
		Camera cam = UICamera.currentCamera;
		return cam != null ? cam.WorldToScreenPoint(go.transform.position) : Vector3.zero;
	}

	/// <summary>Every active object, root by root, in hierarchy order.</summary>
	static IEnumerable<GameObject> Shown()
	{
		foreach (GameObject root in PlayerLoop.Roots())
			if (root.activeInHierarchy)
				foreach (GameObject go in Below(root)) yield return go;
	}

	static IEnumerable<GameObject> Below(GameObject go)
	{
		yield return go;
		foreach (Transform child in go.transform.Cast<Transform>().ToList())
			if (child.gameObject.activeSelf)
				foreach (GameObject g in Below(child.gameObject)) yield return g;
	}

	/// <summary>
	/// What the screen shows: each active object that shows something (a visible widget, an input, a toggle, a
	/// slider, a popup list, a text mesh, or a collider that takes touches) with the objects above it, indented; the
	/// open dialogs last, then the IMGUI buttons.
	/// </summary>
	public static string Screen()
	{
		var text = new StringBuilder("[screen] " + Application.loadedLevelName + "\n");
		DialogManager dialogs = UnityEngine.Object.FindObjectOfType<DialogManager>();
		var last = new StringBuilder();
		foreach (GameObject root in PlayerLoop.Roots())
			if (root.activeInHierarchy) Write(root, 0, dialogs != null ? dialogs.gameObject : null, text, last);
		if (last.Length > 0) text.Append("dialogs:\n").Append(last);
		foreach (string button in GUI.Drawn) text.Append("gui \"").Append(button).Append("\" [tap]\n");
		return text.ToString().TrimEnd('\n');
	}

	/// <summary>Writes the object and its shown children; false when nothing under it shows.</summary>
	static bool Write(GameObject go, int depth, GameObject dialogs, StringBuilder into, StringBuilder last)
	{
		if (go == dialogs)
		{
			var sub = new StringBuilder();
			bool any = false;
			foreach (Transform child in go.transform.Cast<Transform>().ToList())
				if (child.gameObject.activeSelf && Write(child.gameObject, 0, null, sub, last)) any = true;
			last.Insert(0, sub.ToString());
			return any;
		}
		var below = new StringBuilder();
		bool shown = false;
		foreach (Transform child in go.transform.Cast<Transform>().ToList())
			if (child.gameObject.activeSelf && Write(child.gameObject, depth + 1, dialogs, below, last)) shown = true;
		string what = Shows(go);
		if (what == null && !shown) return false;
		into.Append(new string(' ', depth * 2)).Append(go.name).Append(what).Append('\n').Append(below);
		return true;
	}

	/// <summary>What the object shows (" \"text\"", " sprite=…", " [tap]" …), or null.</summary>
	static string Shows(GameObject go)
	{
		var s = new StringBuilder();
		foreach (UIWidget w in go.GetComponents<UIWidget>())
		{
			if (!w.isVisible) continue;
			if (w is UILabel label) s.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
			else if (w is UISprite sprite) s.Append(" sprite=").Append(sprite.spriteName);
			else if (w is UITexture tex) s.Append(" texture=").Append(tex.mainTexture != null ? tex.mainTexture.name : "none");
		}
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) s.Append(" input=\"").Append(input.value).Append('"');
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null) s.Append(" toggle=").Append(toggle.value ? "on" : "off");
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (bar != null) s.Append(" value=").Append(bar.value.ToString("0.##", CultureInfo.InvariantCulture));
		UIPopupList popup = go.GetComponent<UIPopupList>();
		if (popup != null) s.Append(" popup=\"").Append(popup.value).Append('"');
		EasyFontTextMesh mesh = go.GetComponent<EasyFontTextMesh>();
		if (mesh != null && mesh.enabled) s.Append(" \"").Append(mesh.Text.Replace("\n", "\\n")).Append('"');
		if (TakesTouches(go)) s.Append(" [tap]");
		return s.Length > 0 ? s.ToString() : null;
	}
}
