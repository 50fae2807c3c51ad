// Stand-in for the game engine's assets (meshes, materials, textures, text, clips) and Resources loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine{
	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];

		/// <summary>Each vertex gets the normalized sum of the normals of its triangles.</summary>
		public void RecalculateNormals(){
			normals = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3){
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 n = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				normals[a] += n;
				normals[b] += n;
				normals[c] += n;
			}
			normals = normals.Select(n => n.normalized).ToArray();
		}

		public void RecalculateBounds(){}
		public void Optimize(){}

		/// <summary>Unit cube centred on the origin.</summary>
		internal static Mesh cube(){
			Mesh m = new Mesh { name = "Cube" };
			m.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, (i >> 2) - 0.5f)).ToArray();
			m.triangles = new int[] { 0,2,1, 1,2,3, 4,5,6, 5,7,6, 0,1,4, 1,5,4, 2,6,3, 3,6,7, 0,4,2, 2,4,6, 1,3,5, 3,7,5 };
			m.RecalculateNormals();
			return m;
		}

		/// <summary>Cylinder of radius 0.5 from y = -1 to 1, twelve sides.</summary>
		internal static Mesh cylinder(){
			const int n = 12;
			List<Vector3> v = new List<Vector3> { new Vector3(0, 1, 0), new Vector3(0, -1, 0) };
			List<int> t = new List<int>();
			for (int i = 0; i < n; i++){
				float angle = 2 * Mathf.PI * i / n;
				v.Add(new Vector3(0.5f * Mathf.Cos(angle), 1, 0.5f * Mathf.Sin(angle)));
				v.Add(new Vector3(0.5f * Mathf.Cos(angle), -1, 0.5f * Mathf.Sin(angle)));
				int a = 2 + 2 * i, b = 2 + 2 * ((i + 1) % n);
				t.AddRange(new int[] { 0, b, a, 1, a + 1, b + 1, a, b, a + 1, b, b + 1, a + 1 });
			}
			Mesh m = new Mesh { name = "Cylinder", vertices = v.ToArray(), triangles = t.ToArray() };
			m.RecalculateNormals();
			return m;
		}
	}

	/// <summary>Keeps the colours and textures set on it by shader property name.</summary>
	public class Material : Object {
		internal readonly Dictionary<string, Color> colors;
		internal readonly Dictionary<string, Texture> textures;

		internal Material(){
			colors = new Dictionary<string, Color>();
			textures = new Dictionary<string, Texture>();
		}

		public Material(Material source){
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color {
			get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; }
			set { colors["_Color"] = value; }
		}

		public void SetColor(string property, Color c){ colors[property] = c; }
		public void SetTexture(string property, Texture t){ textures[property] = t; }
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	/// <summary>Keeps its pixels, row by row from the bottom (y up).</summary>
	public class Texture2D : Texture {
		Color[] pixels;

		public Texture2D(int width, int height){
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height){}

		/// <summary>Coordinates outside the texture are clamped to its edge.</summary>
		public Color GetPixel(int x, int y){
			return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
		}

		/// <summary>Writes outside the texture are ignored.</summary>
		public void SetPixel(int x, int y, Color c){
			if (x >= 0 && y >= 0 && x < width && y < height){
				pixels[y * width + x] = c;
			}
		}

		public Color[] GetPixels(){ return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors){ Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public void Apply(){}
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	public class AudioClip : Object {}

	/// <summary>
	/// Loads Resources/&lt;name&gt;.&lt;ext&gt; beside the build output; the extension gives the kind.
	/// A .prefab holds one object a line, indented by one space a level, each followed by its
	/// components: "renderer" (a MeshRenderer) or "particles" (a ParticleSystem).
	/// </summary>
	public static class Resources {
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string name){ return Load(name, typeof(Object)); }

		public static Object Load(string name, Type type){
			Object asset;
			lock (cache){
				if (!cache.TryGetValue(name, out asset)){
					cache[name] = asset = read(name);
				}
			}
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)){
				return go.GetComponent(type);
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		static Object read(string name){
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", name);
			if (File.Exists(path + ".txt")){
				return new TextAsset { name = name, text = File.ReadAllText(path + ".txt") };
			}
			if (File.Exists(path + ".png")){
				// The PNG header holds the width and height, big-endian, at bytes 16 and 20.
				byte[] b = File.ReadAllBytes(path + ".png");
				Texture2D t = new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]) { name = name };
				t.SetPixels(Enumerable.Repeat(Color.white, t.width * t.height).ToArray());
				return t;
			}
			if (File.Exists(path + ".mat")){
				return new Material { name = name };
			}
			if (File.Exists(path + ".wav")){
				return new AudioClip { name = name };
			}
			if (File.Exists(path + ".prefab")){
				return readPrefab(File.ReadAllLines(path + ".prefab"));
			}
			return null;
		}

		static GameObject readPrefab(string[] lines){
			List<GameObject> levels = new List<GameObject>();
			foreach (string line in lines.Where(l => l.Trim().Length > 0)){
				int depth = line.Length - line.TrimStart(' ').Length;
				string[] words = line.Trim().Split(' ');
				GameObject go = new GameObject(words[0], false);
				foreach (string component in words.Skip(1)){
					go.AddComponent(component == "particles" ? typeof(ParticleSystem) : typeof(MeshRenderer));
				}
				if (depth > 0){
					go.transform.parent = levels[depth - 1].transform;
				}
				levels.RemoveRange(depth, levels.Count - depth);
				levels.Add(go);
			}
			return levels[0];
		}
	}
}
