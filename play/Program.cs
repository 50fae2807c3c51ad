// The host program: plays the engine's part for the game in src/. It starts a scene, runs frames
// and turns typed commands, one a line on standard input, into the player's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	const int FRAMES_PER_SECOND = 30;

	public static void Main (string[] args) {
		Scenes.register();
		EngineHost.Start(args.Length > 0 ? args[0] : "MainUI");
		Console.WriteLine("Scene " + EngineHost.CurrentScene + ". Commands: frames N, wait SECONDS, screen, click TEXT, tap NAME, drag DX DY, press X Y, scroll D, objects [PREFIX], quit");
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			if (line.Trim() == "quit") {
				break;
			}
			try {
				run(line.Trim());
			} catch (FormatException) {
				Console.WriteLine("? " + line);
			}
		}
		EngineHost.SavePlayerPrefs();
	}

	static void run (string command) {
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		string rest = command.Substring(words[0].Length).Trim();
		switch (words[0]) {
		case "frames":
			frames(int.Parse(rest));
			break;
		case "wait":
			// Paced in real time, as the engine's frames are, so that work on the game's own
			// threads (map loading, computer players thinking) keeps up with the frames.
			int waitFrames = (int)(number(rest) * FRAMES_PER_SECOND);
			for (int i = 0; i < waitFrames && !EngineHost.QuitRequested; i++) {
				EngineHost.RunFrame();
				System.Threading.Thread.Sleep(1000 / FRAMES_PER_SECOND);
			}
			break;
		case "screen":
			foreach (GUIRecord control in EngineHost.DrawnControls) {
				Console.WriteLine(control);
			}
			break;
		case "click":
			click(rest);
			break;
		case "tap":
			tap(rest);
			break;
		case "drag":
			drag(number(words[1]), number(words[2]));
			break;
		case "press":
			Vector2 point = new Vector2(number(words[1]), Screen.height - number(words[2]));
			EngineHost.SetMouse(point, true);
			frames(1);
			EngineHost.SetMouse(point, false);
			frames(1);
			break;
		case "scroll":
			EngineHost.SetScroll(number(rest));
			frames(1);
			break;
		case "objects":
			foreach (string name in EngineHost.LiveObjects().Select(o => o.name).Where(n => n.StartsWith(rest)).OrderBy(n => n, StringComparer.Ordinal)) {
				Console.WriteLine(name);
			}
			break;
		default:
			Console.WriteLine("? " + command);
			break;
		}
	}

	static float number (string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static void frames (int count) {
		for (int i = 0; i < count && !EngineHost.QuitRequested; i++) {
			EngineHost.RunFrame();
		}
	}

	/// <summary>
	/// Runs frames until a control with this text is drawn and pressed, for at most ten seconds.
	/// </summary>
	static void click (string text) {
		EngineHost.PendingClick = text;
		for (int i = 0; i < 10 * FRAMES_PER_SECOND && EngineHost.PendingClick != null && !EngineHost.QuitRequested; i++) {
			EngineHost.RunFrame();
		}
		if (EngineHost.PendingClick != null) {
			Console.WriteLine("No control \"" + text + "\" was drawn");
			EngineHost.PendingClick = null;
		}
	}

	/// <summary>
	/// Presses and releases the pointer at the screen point of the middle of the object's mesh (or
	/// its position); the game's own raycast decides what is hit.
	/// </summary>
	static void tap (string name) {
		GameObject target = EngineHost.LiveObjects().FirstOrDefault(o => o.name == name);
		if (target == null) {
			Console.WriteLine("No object " + name);
			return;
		}
		Vector3 center = target.transform.position;
		MeshFilter meshFilter = target.GetComponent<MeshFilter>();
		if (meshFilter != null && meshFilter.mesh != null && meshFilter.mesh.vertices.Length > 0) {
			center = Vector3.zero;
			foreach (Vector3 vertex in meshFilter.mesh.vertices) {
				center += vertex;
			}
			center = center / meshFilter.mesh.vertices.Length;
		}
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(center);
		Vector2 point = new Vector2(screenPoint.x, screenPoint.y);
		EngineHost.SetMouse(point, true);
		frames(1);
		EngineHost.SetMouse(point, false);
		frames(1);
	}

	/// <summary>
	/// Holds the pointer at the middle of the screen and moves it by (dx, dy) pixels over ten
	/// frames, y up, then releases it.
	/// </summary>
	static void drag (float dx, float dy) {
		Vector2 start = new Vector2(Screen.width / 2, Screen.height / 2);
		int steps = 10;
		for (int i = 0; i <= steps; i++) {
			EngineHost.SetMouse(new Vector2(start.x + dx * i / steps, start.y + dy * i / steps), true);
			frames(1);
		}
		EngineHost.SetMouse(new Vector2(start.x + dx, start.y + dy), false);
		frames(1);
	}
}
