// Stand-in for the Unity engine (not rebuilt): a scene of objects and components run frame by frame
// by the host, with the members the game's scripts call. Drawing is the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

#pragma warning disable 660, 661
namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		// As in the engine, a destroyed object compares equal to null.
		static bool Gone (Object o) { return ReferenceEquals (o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b) { return Gone (a) ? Gone (b) : ReferenceEquals (a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Only a GameObject is removed here, and it goes at once. Unity also destroys a component
		/// passed in, and waits until the end of the frame.
		/// </summary>
		public static void Destroy (Object o) {
			if (o is GameObject g)
				g.Remove ();
		}

		// Copies the whole tree of the object to the scene root; references inside the tree point at the copies.
		public static Object Instantiate (Object original) {
			var copies = new Dictionary<Object, Object> ();
			GameObject source = original is Component c ? c.gameObject : (GameObject) original;
			source.Copy (null, copies).name = source.name + "(Clone)";
			// Only public instance fields carry over to the copies. Unity's Instantiate also
			// copies private fields marked SerializeField.
			foreach (var pair in copies)
				if (pair.Key is Component)
					foreach (var field in pair.Key.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance))
						field.SetValue (pair.Value, Remap (field.GetValue (pair.Key), copies));
			((GameObject) copies [source]).Wake ();
			return copies [original];
		}

		static object Remap (object value, Dictionary<Object, Object> copies) {
			if (value is Object o)
				return copies.TryGetValue (o, out Object copy) ? copy : o;
			if (value is IList list) {
				var fresh = (IList) Activator.CreateInstance (value.GetType ());
				foreach (object item in list)
					fresh.Add (Remap (item, copies));
				return fresh;
			}
			return value;
		}
	}

	public class GameObject : Object {
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;
		readonly List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value) {
			activeSelf = value;
			Wake ();
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = Attach (new T ());
			Wake ();
			return component;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();

		T Attach<T> (T component) where T : Component {
			component.gameObject = this;
			components.Add (component);
			if (component is MonoBehaviour behaviour)
				Engine.behaviours.Add (behaviour);
			return component;
		}

		// Awake runs once, when the component's object is first active in the hierarchy.
		internal void Wake () {
			if (!activeInHierarchy)
				return;
			foreach (var behaviour in components.OfType<MonoBehaviour> ().Where (b => !b.awoken).ToArray ()) {
				behaviour.awoken = true;
				behaviour.Call ("Awake");
			}
			foreach (var child in transform.children.ToArray ())
				child.gameObject.Wake ();
		}

		internal GameObject Copy (Transform parent, Dictionary<Object, Object> copies) {
			var copy = new GameObject (name) { activeSelf = activeSelf };
			copy.transform.parent = parent;
			copies [this] = copy;
			copies [transform] = copy.transform;
			foreach (var component in components)
				copies [component] = copy.Attach ((Component) Activator.CreateInstance (component.GetType ()));
			foreach (var child in transform.children)
				child.gameObject.Copy (copy.transform, copies);
			return copy;
		}

		internal void Remove () {
			foreach (var child in transform.children.ToArray ())
				child.gameObject.Remove ();
			transform.parent = null;
			foreach (var component in components) {
				component.destroyed = true;
				Engine.behaviours.Remove (component as MonoBehaviour);
			}
			transform.destroyed = destroyed = true;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

		internal void Call (string method) {
			var key = (GetType (), method);
			if (!methods.TryGetValue (key, out MethodInfo info))
				methods [key] = info = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			info?.Invoke (this, null);
		}

		public void StartCoroutine (IEnumerator routine) {
			// A yield of null, or of anything but WaitForSeconds, waits zero seconds. A coroutine
			// started during Update therefore resumes at the end of that same frame, whereas Unity
			// would resume it the next frame.
			if (routine.MoveNext ())
				Engine.At (this, null, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => StartCoroutine (routine));
		}

		public void Invoke (string method, float time) {
			Engine.At (this, method, time, () => Call (method));
		}

		public void InvokeRepeating (string method, float time, float repeatRate) {
			Engine.At (this, method, time, () => {
				Call (method);
				InvokeRepeating (method, repeatRate, repeatRate);
			});
		}

		public void CancelInvoke (string method) {
			Engine.timed.RemoveAll (t => t.owner == this && t.method == method);
		}
	}

	/// <summary>
	/// The host's side of the engine: the live behaviours, and one call that runs a frame.
	/// </summary>
	public static class Engine {
		public static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static readonly List<(MonoBehaviour owner, string method, float due, Action run)> timed = new List<(MonoBehaviour, string, float, Action)> ();
		static float time;

		internal static void At (MonoBehaviour owner, string method, float delay, Action run) {
			timed.Add ((owner, method, time + delay, run));
		}

		// Start and Update of the enabled behaviours on active objects, then what waited for this time.
		public static void Frame (bool tap = false) {
			Input.tap = tap;
			time += Time.deltaTime;
			foreach (var behaviour in behaviours.ToArray ()) {
				if (behaviour == null || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
					continue;
				if (!behaviour.started) {
					behaviour.started = true;
					behaviour.Call ("Start");
				}
				behaviour.Call ("Update");
			}
			foreach (var t in timed.Where (t => t.due <= time).ToArray ())
				if (timed.Remove (t) && t.owner != null)
					t.run ();
			Input.tap = false;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition, localScale = new Vector3 (1, 1, 1);
		public Quaternion rotation = Quaternion.Euler (0, 0, 0);
		Transform up;
		internal readonly List<Transform> children = new List<Transform> ();

		public Transform parent {
			get => up;
			set {
				up?.children.Remove (this);
				up = value;
				value?.children.Add (this);
			}
		}

		// Rotation and scale are left out: a world position is the parent's plus the local one.
		public Vector3 position {
			get => up == null ? localPosition : up.position + localPosition;
			set => localPosition = up == null ? value : value - up.position;
		}

		public int childCount => children.Count;
		public Transform GetChild (int index) => children [index];
		/// <summary>
		/// Matches a direct child's exact name only. Unity's Find also follows paths such as "a/b".
		/// </summary>
		public Transform Find (string childName) => children.Find (c => c.name == childName);

		public void SetSiblingIndex (int index) {
			up.children.Remove (this);
			up.children.Insert (index, this);
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float magnitude => (float) Math.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3 ();
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp (t, 0, 1);
	}

	/// <summary>
	/// A roll about z only, the one turn a 2D game makes: Euler's x and y are not used.
	/// </summary>
	public struct Quaternion {
		public float z, w;

		public static Quaternion Euler (float x, float y, float z) {
			double half = z * Math.PI / 360;
			return new Quaternion { z = (float) Math.Sin (half), w = (float) Math.Cos (half) };
		}

		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
			t = Math.Clamp (t, 0, 1);
			float sign = a.z * b.z + a.w * b.w < 0 ? -1 : 1;
			float z = a.z + (sign * b.z - a.z) * t, w = a.w + (sign * b.w - a.w) * t;
			float length = (float) Math.Sqrt (z * z + w * w);
			return new Quaternion { z = z / length, w = w / length };
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color (Color32 c) => new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public static class Mathf {
		public static float Abs (float f) => Math.Abs (f);
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
		public static float value => (float) random.NextDouble ();
	}

	public static class Time {
		/// <summary>
		/// Fixed at a sixtieth of a second per frame, whereas Unity measures the real time of each
		/// frame.
		/// </summary>
		public static float deltaTime => 1f / 60;
	}

	public static class Input {
		internal static bool tap;
		public static bool GetMouseButtonDown (int button) => button == 0 && tap;
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Kept in a file in the working directory, so progress survives a restart.
	/// </summary>
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.json";

		static Dictionary<string, string> Read () => File.Exists (file) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (file)) : new Dictionary<string, string> ();

		static void Write (string key, string value) {
			var all = Read ();
			all [key] = value;
			File.WriteAllText (file, JsonSerializer.Serialize (all));
		}

		public static void SetInt (string key, int value) => Write (key, value.ToString ());
		public static int GetInt (string key) => int.TryParse (GetString (key), out int value) ? value : 0;
		public static void SetString (string key, string value) => Write (key, value);
		public static string GetString (string key, string defaultValue = "") => Read ().GetValueOrDefault (key, defaultValue);
	}

	public class TextAsset : Object {
		public readonly string text;
		public TextAsset (string text) { this.text = text; }
	}

	/// <summary>
	/// Holds the objects the host stored by path, as the build's resources would.
	/// </summary>
	public static class Resources {
		public static readonly Dictionary<string, Object> stored = new Dictionary<string, Object> ();
		public static Object Load (string path) => stored.GetValueOrDefault (path);
	}

	public static class Application {
		/// <summary>
		/// Prints the address instead of opening it, as Unity does.
		/// </summary>
		public static void OpenURL (string url) => Console.WriteLine (url);
	}

	public class ParticleSystem : MonoBehaviour {
		public class MainModule {
			public Color startColor;
		}

		public MainModule main = new MainModule ();
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}
}

namespace UnityEngine.UI {
	public class Image : MonoBehaviour {
		public float fillAmount;
	}
}
