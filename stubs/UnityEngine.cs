// Stand-in for the Unity engine, which is a whole host program and is not rebuilt here: only the
// members the game's scripts call, with the semantics they rely on, plus the host's part (Host)
// that the example and the tests use to build objects and run frames. Written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// Base of every engine object; a destroyed object compares equal to null.
	/// </summary>
	public class Object {
		internal bool destroyed;
		private string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		public Object() {
			Host.live.Add(this);
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return o != null;
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>
		/// Destruction is immediate in this stub, even in the middle of a frame; Unity's Destroy
		/// waits until the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj == null) return;
			if (obj is GameObject go) {
				go.DestroyTree();
			} else if (obj is Component c) {
				c.DestroyComponent();
			} else {
				Host.Send(obj, "OnDisable");
				Host.Send(obj, "OnDestroy");
				obj.destroyed = true;
				Host.live.Remove(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of whatever object is passed, even a child; Unity acts only on root
			// objects and warns for others.
			if (go != null) go.transform.Root.gameObject.scene = null;
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Host.Clone(original, null);
		}

		public static GameObject Instantiate(GameObject original, Transform parent) {
			return (GameObject)Host.Clone(original, parent);
		}

		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Host.live.OfType<T>().Where(o => !(o is Component c) || c.gameObject.activeInHierarchy).ToArray();
		}
	}

	/// <summary>
	/// A named object in the hierarchy holding components; its transform is a RectTransform.
	/// </summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal string scene = SceneManagement.SceneManager.activeScene;
		internal bool isActive = true;
		private RectTransform rectTransform;

		public GameObject(string name) {
			this.name = name;
			rectTransform = new RectTransform();
			rectTransform.gameObject = this;
			components.Add(rectTransform);
		}

		public Transform transform { get { return rectTransform; } }
		public bool activeSelf { get { return isActive; } }
		public bool activeInHierarchy { get { return isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T), true);
		}

		internal Component AddComponent(Type type, bool awake) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				// Unity fills serialized event fields that the scene leaves empty.
				if (typeof(Events.UnityEvent).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null) {
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			}
			components.Add(c);
			if (awake && activeInHierarchy) c.Wake();
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>() {
			return transform.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return transform.GetComponentsInChildren<T>();
		}

		public void SetActive(bool value) {
			if (isActive == value) return;
			bool was = activeInHierarchy;
			isActive = value;
			if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
		}

		internal void DestroyTree() {
			foreach (Transform child in transform.children.ToArray()) {
				child.gameObject.DestroyTree();
			}
			foreach (Component c in components.ToArray()) {
				c.DestroyComponent();
			}
			transform.SetParent(null);
			destroyed = true;
			Host.live.Remove(this);
		}
	}

	/// <summary>
	/// Anything attached to a GameObject.
	/// </summary>
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal bool woken;

		internal void Wake() {
			if (woken) return;
			woken = true;
			Host.Send(this, "Awake");
			if (this is Behaviour b && b.enabled) Host.Send(this, "OnEnable");
		}

		internal void DestroyComponent() {
			if (destroyed) return;
			if (gameObject.activeInHierarchy && (!(this is Behaviour b) || b.enabled)) Host.Send(this, "OnDisable");
			if (woken) Host.Send(this, "OnDestroy");
			destroyed = true;
			gameObject.components.Remove(this);
			Host.live.Remove(this);
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() {
			return gameObject.components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		/// <summary>
		/// This object first, then its children depth first in hierarchy order; active ones only.
		/// </summary>
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			if (!gameObject.activeInHierarchy) return found.ToArray();
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children) {
				found.AddRange(child.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}
	}

	/// <summary>
	/// A component that can be enabled and disabled.
	/// </summary>
	public class Behaviour : Component {
		private bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (woken && gameObject.activeInHierarchy) Host.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	/// <summary>
	/// Base of the game's scripts.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke(string methodName, float time) {
			Host.invokes.Add(new Host.Pending { target = this, method = methodName, due = Time.time + time });
		}
	}

	/// <summary>
	/// Data asset; Awake and OnEnable run when it is created.
	/// </summary>
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject, new() {
			T instance = new T();
			// Names the instance after its type; Unity's CreateInstance leaves the name empty.
			instance.name = typeof(T).Name;
			Host.Send(instance, "Awake");
			Host.Send(instance, "OnEnable");
			return instance;
		}
	}

	/// <summary>
	/// Position, scale and place in the hierarchy; enumerating it gives its children in order.
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		/// <summary>
		/// position and localPosition are separate stored values in this stub; in Unity each is
		/// derived from the other through the parent chain.
		/// </summary>
		public Vector3 position { get; set; }
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		internal Transform Root { get { return parent == null ? this : parent.Root; } }

		public void SetParent(Transform newParent) {
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}
	}

	/// <summary>
	/// The transform of a UI object.
	/// </summary>
	public class RectTransform : Transform {
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString() {
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) {
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ContextMenu : Attribute {
		public ContextMenu(string itemName) {
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	/// <summary>
	/// Writes to the console.
	/// </summary>
	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Application {
		public static string productName { get; set; } = "PuzzleGame";

		public static void OpenURL(string url) {
			// Only logged here; Unity opens the address in the system browser.
			Debug.Log("Open URL: " + url);
		}

		public static void Quit() {
			Debug.Log("Application quit");
			// Only sets a flag for the host; Unity's Quit ends the running player.
			Host.QuitRequested = true;
		}
	}

	/// <summary>
	/// Returns what the host registered under a path, as Unity's build does from Assets/Resources.
	/// </summary>
	public static class Resources {
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static Object Load(string path, Type systemTypeInstance) {
			Object found;
			return path != null && registered.TryGetValue(path, out found) && systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}
	}

	/// <summary>
	/// Saved preferences, written to the file named by the UNITY_PLAYERPREFS environment variable
	/// (playerprefs.json in the working folder when unset) on every change.
	/// </summary>
	public static class PlayerPrefs {
		private static Dictionary<string, string> values;

		private static string FilePath {
			get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.json"; }
		}

		private static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = File.Exists(FilePath)
						? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		internal static void Unload() {
			values = null;
		}

		private static string Get(string key, string type) {
			string value;
			return Values.TryGetValue(key, out value) && value.StartsWith(type) ? value.Substring(type.Length) : null;
		}

		private static void Set(string key, string type, string value) {
			Values[key] = type + value;
			Save();
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, "s:", value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static void SetInt(string key, int value) { Set(key, "i:", value.ToString()); }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Set(key, "f:", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		public static void DeleteAll() {
			Values.Clear();
			Save();
		}

		public static void Save() {
			File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Values));
		}
	}

	public class Sprite : Object {
	}

	public class Material : Object {
	}

	public class AudioClip : Object {
	}

	public static class AudioListener {
		public static float volume { get; set; } = 1;
	}

	/// <summary>
	/// Plays clips; here a play is only logged.
	/// </summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;

		public void Play() {
			Debug.Log("Sound: " + (clip != null ? clip.name : "none") + " at volume " + AudioListener.volume);
		}

		public void PlayOneShot(AudioClip oneShot) {
			Debug.Log("Sound: " + oneShot.name + " at volume " + AudioListener.volume);
		}
	}

	public class ParticleSystem : Component {
		private float simulationSpeed = 1;

		public MainModule main { get { return new MainModule(this); } }

		/// <summary>
		/// Empty in this stub, so nothing is emitted, unlike Unity, where Play starts the particle
		/// system.
		/// </summary>
		public void Play() {
		}

		/// <summary>
		/// Writes through to its particle system.
		/// </summary>
		public struct MainModule {
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) {
				this.system = system;
			}

			public float simulationSpeed {
				get { return system.simulationSpeed; }
				set { system.simulationSpeed = value; }
			}
		}
	}

	public class ParticleSystemRenderer : Component {
		public Material material;
	}
}
