// The player: starts the game at scene 0, runs frames at a fixed step and turns typed lines into input.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Seconds of game time per frame, and also the longest wait for typed input (50 ms) before an
	/// idle frame runs.
	/// </summary>
	const float step = 0.05f;

	public static void Main() {
		Scenes.Register();
		EngineHost.LoadScene(0);

		BlockingCollection<string> lines = new BlockingCollection<string>();
		// The reader runs on a background thread so a ReadLine that is still blocked does not keep
		// the process alive after Main returns. The end of input completes the collection.
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		// The loop stops on quit, or once input has ended and every queued line has been taken.
		while (!EngineHost.quitRequested && !lines.IsCompleted) {
			string line;
			// A line that arrives runs in place of that frame. Commands that need time step frames
			// themselves.
			if (lines.TryTake(out line, (int)(step * 1000))) Run(line.Trim());
			else EngineHost.Frame(step);
			// A page the game opens would show in the browser.
			foreach (string url in EngineHost.openedURLs) Console.WriteLine("opened " + url);
			// The list is cleared so each opened URL is printed once.
			EngineHost.openedURLs.Clear();
		}
	}

	static void Run(string line) {
		// The line splits into at most two parts, so a path with spaces stays whole: "click UI
		// Root/Tabs/Stat" gives the command "click" and the path "UI Root/Tabs/Stat".
		string[] words = line.Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0]) {
		case "":
			break;
		case "click":
			EngineHost.StartNew();
			GameObject go = Find(arg);
			if (go != null) UICamera.Notify(go, "OnClick", null);
			EngineHost.Frame(step);
			break;
		case "wait":
			EngineHost.RunFor(Number(arg, 1f), step);
			break;
		case "back":
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.Frame(step);
			break;
		case "press":
			Press(arg);
			break;
		case "show":
			if (arg == "") {
				foreach (string text in GUI.labels) Console.WriteLine("GUI: " + text);
				break;
			}
			GameObject shown = Find(arg);
			if (shown != null) Show(shown.transform, arg);
			break;
		case "quit":
			EngineHost.quitRequested = true;
			break;
		default:
			Console.WriteLine("commands: click <path> | wait <seconds> | back | press <path> [seconds] | show [<path>] | quit");
			break;
		}
	}

	// press <path> [seconds]: the mouse is held over the object (where the UI camera sees it), then let go.
	static void Press(string arg) {
		// A trailing number is the hold time, so "… /Slot0 2" holds for 2 seconds. A last word
		// that is not a number stays part of the path.
		int space = arg.LastIndexOf(' ');
		float seconds = 0.5f;
		// A failed TryParse leaves seconds at 0, so the default is set again.
		if (space > 0 && float.TryParse(arg.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) arg = arg.Substring(0, space);
		else seconds = 0.5f;
		GameObject go = Find(arg);
		if (go == null) return;
		Camera cam = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		float pixel = 2 * cam.orthographicSize / Screen.height;
		// Because the UI camera's size is half the screen height, pixel is 1: at 600 pixels high
		// the size is 300, and 2·300/600 = 1. The offset from the camera is then in pixels, and
		// adding half the screen turns it into a screen position measured from the bottom left.
		Vector3 p = (go.transform.position - cam.transform.position) / pixel + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		EngineHost.SetMouse(p, true);
		EngineHost.RunFor(seconds, step);
		EngineHost.SetMouse(p, false);
		EngineHost.Frame(step);
	}

	// Every UILabel and tk2dTextMesh under the object, with its path and whether it is shown.
	static void Show(Transform t, string path) {
		UILabel label = t.GetComponent<UILabel>();
		tk2dTextMesh mesh = t.GetComponent<tk2dTextMesh>();
		if (label != null || mesh != null) {
			// Line breaks are escaped so each label prints on one line.
			string text = (label != null ? label.text : mesh.text).Replace("\r", "").Replace("\n", "\\n");
			Console.WriteLine("{0} = \"{1}\"{2}", path, text, t.gameObject.activeInHierarchy ? "" : " (hidden)");
		}
		// Child paths join names with "/", the same form Find takes.
		foreach (Transform child in t) Show(child, path + "/" + child.name);
	}

	static GameObject Find(string path) {
		GameObject go = GameObject.Find(path);
		if (go == null) Console.WriteLine("no object " + path);
		return go;
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse whatever the system locale is. Bad or empty text gives
	/// the fallback, so "wait" alone runs 1 second.
	/// </summary>
	static float Number(string s, float fallback) {
		float f;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : fallback;
	}
}
