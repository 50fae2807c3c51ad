// Stand-in for the game engine's static services (application, log, screen, time, input, physics, player prefs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine{
	public static class Application {
		/// <summary>The current scene ends and the named one is built on the next frame.</summary>
		public static void LoadLevel(string name){ EngineHost.pendingLevel = name; }
		public static void Quit(){ EngineHost.quit = true; }
	}

	public static class Debug {
		public static void Log(object message){ Console.WriteLine(message); }
		public static void LogError(object message){ Console.WriteLine("ERROR: " + message); }
	}

	public static class Screen {
		public static int width { get { return 960; } }
		public static int height { get { return 540; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	/// <summary>Game time: one fixed step of 1/30 s a frame, times timeScale.</summary>
	public static class Time {
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return timeScale / 30f; } }
		public static float timeScale { get; set; } = 1;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>The mouse as the host sets it for the frame; there are no touches.</summary>
	public static class Input {
		internal static Vector2 mouse;
		internal static bool held, wasHeld, down, up;
		internal static float scroll;

		public static Vector3 mousePosition { get { return new Vector3(mouse.x, mouse.y, 0); } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index){ return new Touch(); }
		public static bool GetMouseButton(int button){ return button == 0 && held; }
		public static bool GetMouseButtonDown(int button){ return button == 0 && down; }
		public static bool GetMouseButtonUp(int button){ return button == 0 && up; }
		public static float GetAxis(string axis){ return axis == "Mouse ScrollWheel" ? scroll : 0; }
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Transform transform;
	}

	public static class Physics {
		/// <summary>The nearest hit of the ray on the triangles (either face) of live objects with a mesh collider.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit){
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (GameObject go in EngineHost.LiveObjects()){
				MeshCollider collider = go.GetComponent<MeshCollider>();
				if (collider is null || collider.sharedMesh is null){
					continue;
				}
				Vector3[] v = collider.sharedMesh.vertices.Select(go.transform.toWorld).ToArray();
				int[] t = collider.sharedMesh.triangles;
				for (int i = 0; i + 2 < t.Length; i += 3){
					float d = intersect(ray, v[t[i]], v[t[i + 1]], v[t[i + 2]]);
					if (d < hit.distance){
						hit = new RaycastHit { point = ray.origin + ray.direction * d, distance = d, transform = go.transform };
					}
				}
			}
			if (hit.transform is null){
				hit = new RaycastHit();
				return false;
			}
			return true;
		}

		/// <summary>Möller–Trumbore: the distance along the ray to the triangle, or MaxValue.</summary>
		static float intersect(Ray ray, Vector3 a, Vector3 b, Vector3 c){
			Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2);
			float det = Vector3.Dot(e1, p);
			if (Math.Abs(det) < 1e-12f){
				return float.MaxValue;
			}
			Vector3 s = ray.origin - a, q = Vector3.Cross(s, e1);
			float u = Vector3.Dot(s, p) / det, v = Vector3.Dot(ray.direction, q) / det, d = Vector3.Dot(e2, q) / det;
			return u < 0 || v < 0 || u + v > 1 || d <= 0 ? float.MaxValue : d;
		}
	}

	/// <summary>
	/// Kept in memory; loaded lazily from the file named by PLAYERPREFS_PATH (default
	/// PlayerPrefs.prefs in the working folder) and written by Save. One key a line:
	/// type (i, f or s), tab, key, tab, value.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;

		static string path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.prefs"; } }

		static Dictionary<string, object> data {
			get {
				if (prefs == null){
					prefs = new Dictionary<string, object>();
					foreach (string[] p in File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t', 3)).Where(p => p.Length == 3) : new string[0][]){
						prefs[p[1]] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture) :
							p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
					}
				}
				return prefs;
			}
		}

		internal static void reload(){ lock (EngineHost.sync) prefs = null; }

		static T get<T>(string key, T fallback){
			lock (EngineHost.sync) return data.TryGetValue(key, out object v) && v is T t ? t : fallback;
		}

		static void set(string key, object value){ lock (EngineHost.sync) data[key] = value; }

		public static int GetInt(string key){ return get(key, 0); }
		public static int GetInt(string key, int defaultValue){ return get(key, defaultValue); }
		public static float GetFloat(string key){ return get(key, 0f); }
		public static string GetString(string key, string defaultValue){ return get(key, defaultValue); }
		public static void SetInt(string key, int value){ set(key, value); }
		public static void SetFloat(string key, float value){ set(key, value); }
		public static void SetString(string key, string value){ set(key, value); }
		public static bool HasKey(string key){ lock (EngineHost.sync) return data.ContainsKey(key); }

		public static void Save(){
			lock (EngineHost.sync){
				File.WriteAllLines(path, data.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms{
	/// <summary>Only so that the namespace exists; the game imports it but uses nothing from it.</summary>
	public enum TimeScope { Today, Week, AllTime }
}
