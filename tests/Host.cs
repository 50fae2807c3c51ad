using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using WarOfDice;
using Xunit;

/// <summary>
/// Plays scenes as the host program does: the host's scene registry, the engine stand-in's frame
/// loop, clicks by control text and taps at screen points.
/// </summary>
static class Host {
	static readonly StringBuilder output = new StringBuilder();

	/// <summary>Keeps what the game prints (the engine stand-in prints exceptions in frames) and echoes it.</summary>
	class Tee : TextWriter {
		readonly TextWriter echo;
		public Tee (TextWriter echo) { this.echo = echo; }
		public override Encoding Encoding { get { return echo.Encoding; } }
		public override void Write (char value) { lock (output) { output.Append(value); echo.Write(value); } }
		public override void Write (string value) { lock (output) { output.Append(value); echo.Write(value); } }
	}

	static Host () {
		Scenes.register();
		Console.SetOut(new Tee(Console.Out));
	}

	/// <summary>
	/// Starts the scene with fresh player preferences in a temporary file and the game's static
	/// switches at their launch values (the map on Earth, ranks read from the fresh preferences).
	/// </summary>
	public static void start (string scene) {
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".prefs"));
		TutorialController.IS_TUTORIAL = false;
		MainUI.INITIAL_UI = MainUI.InitialUI.Main;
		Armory.isLocked = true;
		lock (output) {
			output.Clear();
		}
		EngineHost.Start(scene);
		while (Maps.getCurrentMap() != MapName.EARTH) {
			Maps.nextMap();
		}
		PlayerRankManager.update();
	}

	/// <summary>What the game printed since the scene started.</summary>
	public static string log {
		get { lock (output) return output.ToString(); }
	}

	public static void noExceptions () {
		string text = log;
		int at = text.IndexOf("Exception:");
		Assert.True(at < 0, at < 0 ? "" : text.Substring(at, Math.Min(400, text.Length - at)));
	}

	public static void frames (int count) {
		for (int i = 0; i < count; i++) {
			EngineHost.RunFrame();
		}
	}

	/// <summary>
	/// Runs frames until the condition holds. Frames are a little apart in real time, so that the
	/// game's own threads (map loading, the computer players' search) keep up.
	/// </summary>
	public static void until (Func<bool> condition, int maxFrames = 20000) {
		for (int i = 0; i < maxFrames && !condition(); i++) {
			EngineHost.RunFrame();
			if (i % 10 == 0) {
				Thread.Sleep(1);
			}
		}
		if (!condition()) {
			string text = log;
			Assert.Fail("condition not reached; last screen:\n" + string.Join("\n", EngineHost.DrawnControls) + "\nlast output:\n" + text.Substring(Math.Max(0, text.Length - 2000)));
		}
	}

	public static bool drawn (string text) {
		return EngineHost.DrawnControls.Any(c => c.text == text);
	}

	public static bool drawnContaining (string text) {
		return EngineHost.DrawnControls.Any(c => c.text.Contains(text));
	}

	/// <summary>The message board's current message (the one drawn on its label texture).</summary>
	public static string message () {
		List<GUIRecord> controls = EngineHost.DrawnControls;
		int at = controls.FindIndex(c => c.kind == "Texture" && c.text == "MessageLabelTexture");
		return at < 0 || at + 1 >= controls.Count ? null : controls[at + 1].text;
	}

	public static void click (string text) {
		EngineHost.PendingClick = text;
		until(() => EngineHost.PendingClick == null, 600);
	}

	/// <summary>
	/// Waits until the control is drawn on a screen that stays the same for a frame (no slide
	/// between screens is running), then clicks it.
	/// </summary>
	public static void clickWhenDrawn (string text) {
		steady(() => drawn(text));
		click(text);
	}

	/// <summary>As clickWhenDrawn, but presses the pointer in the middle of the control that pick finds on the screen.</summary>
	public static void pressWhenDrawn (Func<List<GUIRecord>, GUIRecord> pick) {
		steady(() => pick(EngineHost.DrawnControls) != null);
		Rect rect = pick(EngineHost.DrawnControls).rect;
		press(rect.x + rect.width / 2, rect.y + rect.height / 2);
	}

	static void steady (Func<bool> condition) {
		string last = null;
		until(() => {
			string screen = string.Join("\n", EngineHost.DrawnControls);
			bool steady = screen == last && condition();
			last = screen;
			return steady;
		});
	}

	/// <summary>Presses and releases the button at a point of the last screen (GUI coordinates, y down).</summary>
	public static void press (float x, float y) {
		EngineHost.SetMouse(new Vector2(x, Screen.height - y), true);
		frames(1);
		EngineHost.SetMouse(new Vector2(x, Screen.height - y), false);
		frames(1);
	}

	public static GameObject planet () {
		return EngineHost.LiveObjects().First(o => o.name == "DicePlanet");
	}

	public static T field<T> (object owner, string name) {
		return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
	}

	public static Main main () {
		return planet().GetComponent<Main>();
	}

	public static GameController controller () {
		return field<GameController>(main(), "gameController");
	}

	public static StateContext context () {
		return field<StateMachine>(main(), "stateMachine").context;
	}

	public static GameStateTracker tracker () {
		return controller().getGameStateTracker();
	}

	public static Player human () {
		return controller().getHumanPlayers()[0];
	}

	/// <summary>
	/// Starts a match with this many players and makes the first player in turn order the human
	/// by tapping its computer icon on the choose-player screen.
	/// </summary>
	public static void startMatch (int numPlayers) {
		start("world");
		GameConfig.setNumPlayers(numPlayers);
		until(() => drawn("Random Player"));
		click("computer");
		until(() => (context().isWaitingForHumanDecision() || !context().currentPlayer.isHuman) && !controller().hasMovingParts());
	}

	public static bool humanDeciding () {
		return context().currentPlayer.isHuman && context().isWaitingForHumanDecision() && !controller().hasMovingParts();
	}

	/// <summary>Waits until no fight runs and nothing moves.</summary>
	public static void settle () {
		until(() => context().subMachinePool.Count == 0 && !context().hasLockedAreas() && !controller().hasMovingParts());
	}

	/// <summary>
	/// An area of the player with at least two dice next to another player's area.
	/// </summary>
	public static KeyValuePair<Area, Area> attackPair (Player player) {
		GameStateTracker tracker = Host.tracker();
		foreach (Area from in tracker.getPlayerAreas(player)) {
			foreach (Area target in from.getNeighbours()) {
				if (tracker.getAreaPopulation(from) >= 2 && !tracker.getAreaOwner(target).Equals(player)) {
					return new KeyValuePair<Area, Area>(from, target);
				}
			}
		}
		throw new Exception("no attack possible");
	}

	/// <summary>Sets up the board: gives the area to the player with this many dice, through its controller.</summary>
	public static void own (Area area, Player player, int dice) {
		AreaController areaController = controller().areaControllers[area];
		areaController.destroyDice(areaController.getDiceCount(), player, false);
		areaController.addDiceToArea(true, dice, false, false);
		areaController.updateColor();
	}

	/// <summary>
	/// Sets up the board so that the attacker's only possible attack is a sure win from an area
	/// of capacity 7 or more onto the target (left with one die): the attacker's other areas keep
	/// one die and the other neighbours of the attacking area become the attacker's.
	/// </summary>
	public static void sureAttackOn (Area target, Player attacker) {
		Area from = target.getNeighbours().First(a => a.capacity >= 7);
		own(target, tracker().getAreaOwner(target), 1);
		foreach (Area area in tracker().getPlayerAreas(attacker)) {
			own(area, attacker, 1);
		}
		foreach (Area neighbour in from.getNeighbours().Where(a => !a.Equals(target))) {
			own(neighbour, attacker, 1);
		}
		own(from, attacker, from.capacity);
	}

	/// <summary>
	/// Turns the camera to face the area, as a drag would, and taps inside its central tile. A
	/// scripted camera move (the tutorial's opening one) is let to finish first.
	/// </summary>
	public static void tap (Area area) {
		until(() => Camera.main.gameObject.GetComponent<CameraControl>().autoCameraControlCompleted);
		// Inside one triangle of the tile's fan, not on the edge between two, which a ray may miss.
		Polygon tile = area.geoOrderedTiles[0];
		Vector3 point = (tile.getCenter() * 4 + tile.getVertices()[0].getVector3() + tile.getVertices()[1].getVector3()) / 6;
		Transform camera = Camera.main.transform;
		camera.position = point.normalized * camera.position.magnitude;
		camera.LookAt(planet().transform, -Vector3.forward);
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(point);
		EngineHost.SetMouse(new Vector2(screenPoint.x, screenPoint.y), true);
		frames(1);
		EngineHost.SetMouse(new Vector2(screenPoint.x, screenPoint.y), false);
		frames(1);
	}
}
