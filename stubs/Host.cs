// Stand-in for the Unity engine: the host's part, which Unity itself does and its API does not
// show (running frames, sending messages by name, cloning hierarchies, loading scenes), used by
// the example and the tests; and the scene manager, which records the loaded scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	/// <summary>
	/// What the engine does between the scripts: frames, messages, clones, scene loads.
	/// </summary>
	public static class Host {
		internal class Pending {
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		internal static readonly List<Object> live = new List<Object>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Called with a scene's name when it loads, so the host can build its objects; objects
		/// created meanwhile belong to that scene.
		/// </summary>
		public static event Action<string> SceneLoaded;

		public static bool QuitRequested { get; internal set; }

		public static IReadOnlyList<string> LoadedScenes { get { return SceneManager.loaded; } }

		public static void RegisterResource(string path, Object asset) {
			Resources.registered[path] = asset;
		}

		/// <summary>
		/// One frame: pending scene loads, Start, Update, due Invokes, then the Animators.
		/// </summary>
		public static void Frame(float deltaTime = 1f / 60f) {
			SceneManager.ProcessPending();
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			MonoBehaviour[] scripts = live.OfType<MonoBehaviour>().ToArray();
			foreach (MonoBehaviour script in scripts) {
				if (Running(script) && !script.started) {
					script.started = true;
					Send(script, "Start");
				}
			}
			foreach (MonoBehaviour script in scripts) {
				if (Running(script) && script.started) Send(script, "Update");
			}
			foreach (Pending due in invokes.Where(p => p.due <= Time.time).ToArray()) {
				invokes.Remove(due);
				if (due.target != null) Send(due.target, due.method);
			}
			foreach (Animator animator in live.OfType<Animator>().ToArray()) {
				if (Running(animator)) animator.Step();
			}
		}

		/// <summary>
		/// Runs frames of the given length for the given time.
		/// </summary>
		public static void Run(float seconds, float deltaTime = 0.1f) {
			for (float t = 0; t < seconds; t += deltaTime) {
				Frame(deltaTime);
			}
		}

		/// <summary>
		/// Starts clean: every object gone, no scene loaded, PlayerPrefs emptied unless kept (a
		/// restart of the game).
		/// </summary>
		public static void Reset(bool keepPlayerPrefs = false) {
			foreach (Object o in live) {
				o.destroyed = true;
			}
			live.Clear();
			invokes.Clear();
			Resources.registered.Clear();
			SceneManager.loaded.Clear();
			SceneManager.pending.Clear();
			SceneManager.activeScene = "";
			SceneLoaded = null;
			QuitRequested = false;
			Time.time = 0;
			Time.timeScale = 1;
			AudioListener.volume = 1;
			PlayerPrefs.Unload();
			if (!keepPlayerPrefs) PlayerPrefs.DeleteAll();
		}

		private static bool Running(Behaviour b) {
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Calls a message such as Awake or Update by name, private or public, if the type has it.
		/// </summary>
		internal static void Send(Object target, string message) {
			MethodInfo method;
			Type type = target.GetType();
			if (!messages.TryGetValue((type, message), out method)) {
				for (Type t = type; method == null && t != null; t = t.BaseType) {
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				messages[(type, message)] = method;
			}
			if (method != null) method.Invoke(target, null);
		}

		internal static void RaiseSceneLoaded(string scene) {
			if (SceneLoaded != null) SceneLoaded(scene);
		}

		/// <summary>
		/// Sends OnEnable or OnDisable (Awake first, the first time) through a hierarchy whose
		/// activity changed.
		/// </summary>
		internal static void ActiveChanged(GameObject go, bool active) {
			foreach (Component c in go.components.ToArray()) {
				if (active && !c.woken) {
					c.Wake();
				} else if (c is Behaviour b && b.enabled && c.woken) {
					Send(c, active ? "OnEnable" : "OnDisable");
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
			}
		}

		/// <summary>
		/// Copies a GameObject's hierarchy with its components; fields that point into the
		/// original hierarchy point into the copy.
		/// </summary>
		internal static Object Clone(Object original, Transform parent) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray()) {
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			}
			copy.transform.SetParent(parent);
			if (copy.activeInHierarchy) ActiveChanged(copy, true);
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name);
			copy.isActive = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				map[c] = copy.AddComponent(c.GetType(), false);
			}
			foreach (Transform child in source.transform.children) {
				CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
			}
			return copy;
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			if (from is Transform t) {
				Transform copy = (Transform)to;
				copy.position = t.position;
				copy.localPosition = t.localPosition;
				copy.localScale = t.localScale;
			}
			for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType) {
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (serialized && !typeof(Events.UnityEvent).IsAssignableFrom(f.FieldType)) {
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map) {
			Object mapped;
			if (value is Object o && map.TryGetValue(o, out mapped)) return mapped;
			if (value is Array array) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			return value;
		}
	}
}

namespace UnityEngine.SceneManagement {

	public enum LoadSceneMode {
		Single,
		Additive
	}

	/// <summary>
	/// Records which scenes are loaded; a load or unload takes effect at the start of the next
	/// frame, as in Unity, where Single unloads every scene's objects but those kept on load.
	/// </summary>
	public static class SceneManager {
		internal static string activeScene = "";
		internal static readonly List<string> loaded = new List<string>();
		internal static readonly List<(string scene, LoadSceneMode mode, bool unload)> pending = new List<(string, LoadSceneMode, bool)>();

		public static void LoadScene(string sceneName) {
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode) {
			pending.Add((sceneName, mode, false));
		}

		public static void UnloadSceneAsync(string sceneName) {
			pending.Add((sceneName, LoadSceneMode.Additive, true));
		}

		internal static void ProcessPending() {
			var requests = pending.ToArray();
			pending.Clear();
			foreach (var request in requests) {
				if (request.unload || request.mode == LoadSceneMode.Single) {
					foreach (GameObject root in Host.live.OfType<GameObject>().Where(g => g.transform.parent == null).ToArray()) {
						if (root.scene != null && (!request.unload || root.scene == request.scene)) Object.Destroy(root);
					}
					if (request.unload) {
						loaded.Remove(request.scene);
						continue;
					}
					loaded.Clear();
				}
				string previous = activeScene;
				activeScene = request.scene;
				loaded.Add(request.scene);
				Debug.Log("Scene loaded: " + request.scene);
				Host.RaiseSceneLoaded(request.scene);
				if (request.mode == LoadSceneMode.Additive) activeScene = previous;
			}
		}
	}
}
