// Stand-in for the game engine's object model (objects, components, transforms, cameras, renderers, audio, particles).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine{
	public class Object {
		static int nextId;
		internal int id = Interlocked.Increment(ref nextId);
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID(){ return id; }
		public override string ToString(){ return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o){ return base.Equals(o); }
		public override int GetHashCode(){ return base.GetHashCode(); }
		internal static int newId(){ return Interlocked.Increment(ref nextId); }

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b){
			if (a is null){
				return b is null || b.destroyed;
			}
			return b is null ? a.destroyed : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b){ return !(a == b); }

		/// <summary>A copy in the scene; for a component, the matching component of the copied object.</summary>
		public static Object Instantiate(Object original){
			if (original is GameObject go){
				GameObject copy = go.copy();
				copy.name = go.name + "(Clone)";
				return copy;
			}
			Component c = (Component)original;
			GameObject clone = (GameObject)Instantiate(c.gameObject);
			return clone.components[c.gameObject.components.IndexOf(c)];
		}

		public static void Destroy(Object obj){ Destroy(obj, 0); }

		public static void Destroy(Object obj, float delay){
			if (obj is GameObject go){
				EngineHost.destroy(go, delay);
			} else if (obj is Component c){
				lock (EngineHost.sync){
					c.gameObject.components.Remove(c);
				}
				c.destroyed = true;
			} else if (!(obj is null)){
				obj.destroyed = true;
			}
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject() : this("New Game Object"){}
		public GameObject(string name) : this(name, true){}

		/// <summary>Objects outside the scene are asset templates (prefabs).</summary>
		internal GameObject(string name, bool inScene){
			this.name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			if (inScene){
				lock (EngineHost.sync){
					EngineHost.objects.Add(this);
				}
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Component AddComponent(Type type){
			Component c = (Component)Activator.CreateInstance(type);
			c.go = this;
			lock (EngineHost.sync){
				components.Add(c);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type){
			lock (EngineHost.sync){
				return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
			}
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>A scene copy of this object with copies of its components and children.</summary>
		internal GameObject copy(){
			GameObject g = new GameObject(name);
			g.transform.position = transform.position;
			g.transform.rotation = transform.rotation;
			g.transform.localScale = transform.localScale;
			List<Component> source;
			List<Transform> children;
			lock (EngineHost.sync){
				source = components.Skip(1).ToList();
				children = transform.children.ToList();
			}
			foreach (Component c in source){
				Component clone = c.cloneFor(g);
				lock (EngineHost.sync){
					g.components.Add(clone);
				}
			}
			foreach (Transform child in children){
				child.gameObject.copy().transform.parent = g.transform;
			}
			return g;
		}

		/// <summary>An object with a mesh and a renderer (no collider).</summary>
		public static GameObject CreatePrimitive(PrimitiveType type){
			GameObject g = new GameObject(type.ToString());
			g.AddComponent<MeshFilter>().mesh = type == PrimitiveType.Cube ? Mesh.cube() : Mesh.cylinder();
			g.AddComponent<MeshRenderer>();
			return g;
		}
	}

	public enum PrimitiveType { Cylinder = 2, Cube = 3 }

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }
		public override string name { get { return go.name; } set { go.name = value; } }

		internal Component cloneFor(GameObject g){
			Component c = (Component)MemberwiseClone();
			c.go = g;
			c.id = newId();
			c.destroyed = false;
			c.cloned();
			return c;
		}

		internal virtual void cloned(){}
	}

	/// <summary>Position, rotation and scale are world values; the parent only groups children.</summary>
	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent {
			get { return parentTransform; }
			set {
				lock (EngineHost.sync){
					if (!(parentTransform is null)){
						parentTransform.children.Remove(this);
					}
					parentTransform = value;
					if (!(value is null)){
						value.children.Add(this);
					}
				}
			}
		}

		public Transform FindChild(string childName){
			lock (EngineHost.sync){
				return children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == childName);
			}
		}

		public void LookAt(Transform target, Vector3 worldUp){
			rotation = Quaternion.LookRotation(target.position - position, worldUp);
		}

		/// <summary>Rotates by Euler angles in degrees, around the object's own axes.</summary>
		public void Rotate(float x, float y, float z){ rotation = rotation * Quaternion.Euler(x, y, z); }

		public Vector3 TransformDirection(Vector3 direction){ return rotation * direction; }

		internal Vector3 toWorld(Vector3 local){ return position + rotation * Vector3.Scale(localScale, local); }
	}

	public class Behaviour : Component {}

	/// <summary>The engine calls Start, Update, LateUpdate, OnGUI and OnDestroy by reflection.</summary>
	public class MonoBehaviour : Behaviour {
		internal bool started;
		internal override void cloned(){ started = false; }
	}

	/// <summary>Perspective camera looking along its transform's forward (z) axis.</summary>
	public class Camera : Behaviour {
		static Camera mainCamera;
		public float fieldOfView = 60;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The first camera in the live scene.</summary>
		public static Camera main {
			get {
				if (mainCamera is null || mainCamera.destroyed){
					mainCamera = EngineHost.LiveObjects().Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => !(c is null));
				}
				return mainCamera;
			}
		}

		float tanHalf { get { return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		/// <summary>Viewport x, y in 0..1 and z the distance along the view axis.</summary>
		public Vector3 WorldToViewportPoint(Vector3 p){
			Vector3 c = transform.rotation.inverse * (p - transform.position);
			return new Vector3((c.x / (c.z * tanHalf * aspect) + 1) / 2, (c.y / (c.z * tanHalf) + 1) / 2, c.z);
		}

		/// <summary>Screen pixels, y up, and z the distance along the view axis.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p){
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v){
			Vector3 c = new Vector3((2 * v.x - 1) * v.z * tanHalf * aspect, (2 * v.y - 1) * v.z * tanHalf, v.z);
			return transform.position + transform.rotation * c;
		}

		public Ray ScreenPointToRay(Vector3 s){
			Vector3 c = new Vector3((2 * s.x / Screen.width - 1) * tanHalf * aspect, (2 * s.y / Screen.height - 1) * tanHalf, 1);
			return new Ray(transform.position, transform.rotation * c);
		}
	}

	/// <summary>The material getter gives this renderer its own copy on first use, as the engine does.</summary>
	public class Renderer : Component {
		public bool enabled = true;
		Material assigned;
		bool ownCopy;

		public Material material {
			get {
				if (!ownCopy){
					assigned = assigned is null ? new Material() : new Material(assigned);
					ownCopy = true;
				}
				return assigned;
			}
			set { assigned = value; ownCopy = false; }
		}

		internal override void cloned(){ ownCopy = false; }
	}

	public class MeshRenderer : Renderer {}

	public class TrailRenderer : Renderer {
		public float time, startWidth, endWidth;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class MeshCollider : Component {
		public Mesh sharedMesh;
	}

	/// <summary>PlayOneShot plays for a fixed half second of game time.</summary>
	public class AudioSource : Behaviour {
		float playingUntil = -1;
		public bool isPlaying { get { return Time.time < playingUntil; } }
		public void PlayOneShot(AudioClip clip){ playingUntil = Time.time + 0.5f; }
	}

	/// <summary>Alive for one second of game time after creation, Instantiate or Play.</summary>
	public class ParticleSystem : Component {
		float startTime = Time.time;
		public Color startColor = Color.white;
		public void Play(){ startTime = Time.time; }
		public void Stop(){}
		public bool IsAlive(){ return Time.time < startTime + 1; }
		internal override void cloned(){ Play(); }
	}
}
