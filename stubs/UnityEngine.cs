// A plain stand-in for the Unity engine (Unity 4 API), not the engine itself: only the members that the game's
// scripts and the example call, and a small host (Engine) that runs the scene's frames, gravity, trigger boxes,
// the IMGUI calls and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 { public float x, y; public Vector2(float x, float y) { this.x = x; this.y = y; } }
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}
	public struct Quaternion { public static Quaternion identity => new Quaternion(); }
	public struct Matrix4x4 {
		public Vector3 position, scale;
		/// <summary>
		/// The rotation r is dropped, unlike Unity's TRS, so GUI.matrix here holds only a move and
		/// a scale.
		/// </summary>
		public static Matrix4x4 TRS(Vector3 p, Quaternion r, Vector3 s) => new Matrix4x4 { position = p, scale = s };
	}
	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}
	public enum KeyCode { Space, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch { public TouchPhase phase; }

	public static class Mathf {
		public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
		public static float Abs(float value) => Math.Abs(value);
	}
	public static class Random {
		static System.Random rng = new System.Random();
		public static int Range(int min, int max) => rng.Next(min, max);
	}
	public static class Time { public static float time, deltaTime; }
	public static class Screen { public static int width = 800, height = 1280; }
	// The host sets the keys held and a click point for the next frame; there is no touch screen.
	public static class Input {
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector2? click;
		/// <summary>
		/// Always 0 here, where a Unity touch device reports the touches present, so GetTouch
		/// always throws.
		/// </summary>
		public static int touchCount => 0;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));
	}
	public static class Application {
		public static bool quitted;
		public static string url;
		/// <summary>
		/// Only sets a flag, unlike the Unity player, which closes; frames still run unless the
		/// host checks quitted.
		/// </summary>
		public static void Quit() => quitted = true;
		public static void OpenURL(string u) { url = u; Console.WriteLine("url: " + u); }
	}
	// Kept as key=value lines in a file of the user's home folder; the host or a test may point path elsewhere.
	public static class PlayerPrefs {
		public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
		static Dictionary<string, string> Load() => !File.Exists(path) ? new Dictionary<string, string>()
			: File.ReadAllLines(path).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
		public static int GetInt(string key) => Load().TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : 0;
		public static void SetInt(string key, int value) {
			var prefs = Load();
			prefs[key] = value.ToString();
			// Writes the file on every SetInt, where Unity keeps prefs in memory until Save or
			// quit.
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
	public class GUISkin { }
	public class GUIStyle { }
	// Each control adds "style: text" to drawn, the host's view of the screen.
	public static class GUI {
		public static Matrix4x4 matrix;
		public static GUISkin skin;
		public static List<string> drawn = new List<string>();
		public static void Box(Rect r, string text, string style) => drawn.Add(style + ": " + text);
		public static void Label(Rect r, string text, string style) => Box(r, text, style);
		public static bool Button(Rect r, string text, string style) {
			Box(r, text, style);
			if (Input.click is not Vector2 c)
				return false;
			float x = (c.x - matrix.position.x) / matrix.scale.x, y = (c.y - matrix.position.y) / matrix.scale.y;
			return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
		public static Object FindObjectOfType(Type type) => Engine.scene.SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		/// <summary>
		/// Does nothing here; this stub loads no scenes, and Engine.Reset kills every object in the
		/// scene regardless.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }
		public static void Destroy(Object o, float seconds = 0) => Engine.doomed.Add((Time.time + seconds, o));
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject can be copied: any other Object makes this cast throw, unlike
			// Unity, which also clones components and assets.
			var copy = Engine.Copy((GameObject)original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}
	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}
		internal T Get<T>() => components.OfType<T>().FirstOrDefault();
		public Rigidbody rigidbody => Get<Rigidbody>();
		public AudioSource audio => Get<AudioSource>();
		public Collider collider => Get<Collider>();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		// A path such as "PathContainer/Segment0" starts at a root object.
		public static GameObject Find(string path) {
			var names = path.Split('/');
			var found = Engine.scene.FirstOrDefault(g => g.name == names[0] && (names.Length == 1 || g.transform.parent == null));
			foreach (var n in names.Skip(1))
				found = found?.transform.children.Select(t => t.gameObject).FirstOrDefault(g => g.name == n);
			return found;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.tag == tag).ToArray();
	}
	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Renderer renderer => gameObject.Get<Renderer>();
		public Rigidbody rigidbody => gameObject.rigidbody;
		public AudioSource audio => gameObject.audio;
		public Collider collider => gameObject.collider;
		internal Component Clone(GameObject owner) {
			var c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}
	public class MonoBehaviour : Component {
		internal bool started;
		public static void print(object message) => Console.WriteLine(message);
	}
	// The world position is the parent's plus the local one; rotation and scale are kept, not composed.
	public class Transform : Component {
		Transform p;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;
		public Quaternion rotation;
		public Vector3 position {
			get => p == null ? localPosition : p.position + localPosition;
			set => localPosition = p == null ? value : value - p.position;
		}
		public Transform parent {
			get => p;
			set { var world = position; p?.children.Remove(this); p = value; value?.children.Add(this); position = world; }
		}
	}
	public class Rigidbody : Component {
		bool kinematic;
		Vector3 v;
		public bool isKinematic { get => kinematic; set { kinematic = value; v = Vector3.zero; } }
		public Vector3 velocity { get => kinematic ? Vector3.zero : v; set => v = value; }
	}
	public class Collider : Component { public bool isTrigger; }
	public class Material : Object {
		public Vector2 offset;
		public Material(string name) { this.name = name; }
		/// <summary>
		/// The property name is ignored and one offset is kept per material, unlike Unity, which
		/// keeps an offset for each texture property.
		/// </summary>
		public void SetTextureOffset(string property, Vector2 value) => offset = value;
	}
	public class Renderer : Component {
		public Material sharedMaterial;
		/// <summary>
		/// Returns the shared material itself, unlike Unity, which gives this renderer its own copy
		/// on first use, so changes made through it reach every renderer sharing it.
		/// </summary>
		public Material material => sharedMaterial;
	}
	public class AudioSource : Component {
		public bool isPlaying;
		public void Play() { isPlaying = true; Console.WriteLine("audio: " + gameObject.name); }
		public void Stop() => isPlaying = false;
	}

	// The host's side, not Unity's API: the scene, one frame of 1/60 s, templates kept out of the scene, a reset.
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject>();
		internal static List<(float at, Object o)> doomed = new List<(float, Object)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void Reset() {
			foreach (var g in scene.ToList())
				Kill(g);
			doomed.Clear();
			touching.Clear();
			Time.time = 0;
			Input.keys.Clear();
			Input.click = null;
			GUI.drawn.Clear();
			Application.quitted = false;
			Application.url = null;
		}

		// Keeps an object and its children out of the scene, as a prefab for Instantiate.
		public static GameObject Prefab(GameObject g) {
			foreach (var t in Tree(g))
				scene.Remove(t.gameObject);
			return g;
		}

		static IEnumerable<Transform> Tree(GameObject g) => g.transform.children.SelectMany(t => Tree(t.gameObject)).Prepend(g.transform);

		internal static GameObject Copy(GameObject original, Transform parent) {
			var g = new GameObject(original.name) { tag = original.tag };
			Transform from = original.transform, to = g.transform;
			to.parent = parent;
			to.localPosition = from.localPosition;
			to.localEulerAngles = from.localEulerAngles;
			to.localScale = from.localScale;
			to.rotation = from.rotation;
			g.components.AddRange(original.components.Where(c => c != from).Select(c => c.Clone(g)));
			foreach (var child in from.children)
				Copy(child.gameObject, to);
			return g;
		}

		static void Kill(Object o) {
			o.destroyed = true;
			if (o is Component c) {
				c.gameObject.components.Remove(c);
				return;
			}
			var root = ((GameObject)o).transform;
			foreach (var t in Tree(root.gameObject).ToList()) {
				scene.Remove(t.gameObject);
				t.gameObject.destroyed = true;
				t.gameObject.components.ForEach(k => k.destroyed = true);
			}
			root.parent?.children.Remove(root);
		}

		static bool Overlap(Transform a, Transform b) {
			Vector3 d = a.position - b.position, s = a.localScale + b.localScale;
			return Math.Abs(d.x) * 2 < Math.Abs(s.x) && Math.Abs(d.y) * 2 < Math.Abs(s.y) && Math.Abs(d.z) * 2 < Math.Abs(s.z);
		}

		static void Call(MonoBehaviour b, string method, params object[] args) {
			if (b)
				b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
		}

		static void Enter(Collider self, Collider other) => self.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Call(m, "OnTriggerEnter", other));

		// Start, gravity, trigger enters, Update, OnGUI, then the destroys that are due.
		public static void Frame() {
			Time.deltaTime = 1 / 60f;
			Time.time += Time.deltaTime;
			var live = scene.ToList();
			var behaviours = live.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in behaviours.Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			foreach (var r in live.Select(g => g.rigidbody).Where(r => r && !r.isKinematic)) {
				r.velocity = r.velocity - new Vector3(0, 9.81f * Time.deltaTime, 0);
				r.transform.position = r.transform.position + r.velocity * Time.deltaTime;
			}
			var colliders = live.Select(g => g.collider).Where(c => c).ToList();
			foreach (var a in colliders)
				foreach (var b in colliders.SkipWhile(c => c != a).Skip(1)) {
					if (!Overlap(a.transform, b.transform))
						touching.Remove((a, b));
					else if ((a.isTrigger || b.isTrigger) && (a.rigidbody || b.rigidbody) && touching.Add((a, b))) {
						Enter(a, b);
						Enter(b, a);
					}
				}
			behaviours.ForEach(b => Call(b, "Update"));
			GUI.drawn.Clear();
			behaviours.ForEach(b => Call(b, "OnGUI"));
			Input.click = null;
			foreach (var d in doomed.Where(d => d.at <= Time.time).ToList()) {
				doomed.Remove(d);
				if (d.o)
					Kill(d.o);
			}
		}
	}
}
