// Stand-in for the game engine's player loop (scene registry, frames, host input, drawn controls).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine{
	/// <summary>One control drawn by OnGUI: its kind, its text (or texture name) and its screen rect.</summary>
	public class GUIRecord {
		public string kind;
		public string text;
		public Rect rect;

		public override string ToString(){
			return string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" ({2:0},{3:0},{4:0},{5:0})",
				kind, text.Replace("\n", "\\n"), rect.x, rect.y, rect.width, rect.height);
		}
	}

	/// <summary>Stand-in for the engine's player loop.</summary>
	public static class EngineHost {
		internal static readonly object sync = new object();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GUIRecord> records = new List<GUIRecord>();
		internal static string pendingLevel;
		internal static bool quit;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<GameObject, float>> delayedDestroys = new List<KeyValuePair<GameObject, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static string CurrentScene { get; private set; }
		public static bool QuitRequested { get { return quit; } }
		public static List<GUIRecord> DrawnControls { get { return new List<GUIRecord>(records); } }
		/// <summary>Text or texture name of the control to press; used up when pressed.</summary>
		public static string PendingClick { get; set; }

		public static void RegisterScene(string name, Action build){ scenes[name] = build; }

		/// <summary>Clears everything, reloads PlayerPrefs from PLAYERPREFS_PATH and builds the scene now.</summary>
		public static void Start(string sceneName){
			clearScene();
			Time.now = 0;
			Time.timeScale = 1;
			Input.mouse = Vector2.zero;
			Input.held = Input.wasHeld = Input.down = Input.up = false;
			Input.scroll = 0;
			records.Clear();
			PendingClick = null;
			pendingLevel = null;
			quit = false;
			Random.reset();
			PlayerPrefs.reload();
			build(sceneName);
		}

		public static void RunFrame(){
			if (pendingLevel != null){
				string level = pendingLevel;
				pendingLevel = null;
				foreach (MonoBehaviour b in behaviours()){
					send(b, "OnDestroy");
				}
				clearScene();
				build(level);
			}
			foreach (KeyValuePair<GameObject, float> due in delayedDestroys.Where(d => d.Value <= Time.time).ToList()){
				delayedDestroys.Remove(due);
				destroy(due.Key, 0);
			}
			Input.down = Input.held && !Input.wasHeld;
			Input.up = !Input.held && Input.wasHeld;
			List<MonoBehaviour> live = behaviours();
			foreach (MonoBehaviour b in live.Where(b => !b.started)){
				b.started = true;
				send(b, "Start");
			}
			foreach (MonoBehaviour b in live){
				send(b, "Update");
			}
			foreach (MonoBehaviour b in live){
				send(b, "LateUpdate");
			}
			records.Clear();
			GUI.beginFrame();
			foreach (MonoBehaviour b in live){
				GUI.beginPass();
				send(b, "OnGUI");
			}
			Time.now += Time.deltaTime;
			Input.wasHeld = Input.held;
			Input.scroll = 0;
		}

		public static List<GameObject> LiveObjects(){
			lock (sync){
				return new List<GameObject>(objects);
			}
		}

		/// <summary>Screen pixels, y up; stays until changed.</summary>
		public static void SetMouse(Vector2 screenPosition, bool buttonHeld){
			Input.mouse = screenPosition;
			Input.held = buttonHeld;
		}

		/// <summary>The Mouse ScrollWheel axis for the next frame only.</summary>
		public static void SetScroll(float delta){ Input.scroll = delta; }

		public static void SavePlayerPrefs(){ PlayerPrefs.Save(); }

		static void build(string sceneName){
			CurrentScene = sceneName;
			try {
				scenes[sceneName]();
			} catch (Exception e){
				report(e);
			}
		}

		static void clearScene(){
			lock (sync){
				foreach (GameObject go in objects){
					go.destroyed = true;
					go.components.ForEach(c => c.destroyed = true);
				}
				objects.Clear();
			}
			delayedDestroys.Clear();
		}

		static List<MonoBehaviour> behaviours(){
			lock (sync){
				return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			}
		}

		/// <summary>Removes the object and its children from the scene, now or after the delay in game time.</summary>
		internal static void destroy(GameObject go, float delay){
			if (delay > 0){
				delayedDestroys.Add(new KeyValuePair<GameObject, float>(go, Time.time + delay));
				return;
			}
			if (go.destroyed){
				return;
			}
			List<Transform> children;
			List<MonoBehaviour> scripts;
			lock (sync){
				children = go.transform.children.ToList();
				scripts = go.components.OfType<MonoBehaviour>().ToList();
			}
			children.ForEach(c => destroy(c.gameObject, 0));
			scripts.ForEach(b => send(b, "OnDestroy"));
			lock (sync){
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
				objects.Remove(go);
				go.transform.parent = null;
			}
		}

		/// <summary>Calls the named message method, of any access, declared on the behaviour's class chain.</summary>
		static void send(MonoBehaviour b, string message){
			if (b.destroyed){
				return;
			}
			MethodInfo m;
			lock (messages){
				if (!messages.TryGetValue((b.GetType(), message), out m)){
					for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType){
						m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					}
					messages[(b.GetType(), message)] = m;
				}
			}
			try {
				m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
			} catch (Exception e){
				report(e);
			}
		}

		/// <summary>Logs an exception as the engine would: type, message and the first stack line.</summary>
		static void report(Exception e){
			string first = (e.StackTrace ?? "").Split('\n')[0].Trim();
			Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + (first.Length > 0 ? "\n  " + first : ""));
		}
	}
}
