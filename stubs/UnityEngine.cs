// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.UI): not Unity,
// only the members the game's scripts, the example and the tests call. Objects, components, scenes and
// prefabs are plain; Engine.Tick runs one frame of the scripts' Start, Update and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object counts as null, as in Unity.
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !a && !b;
		public static bool operator !=(Object a, Object b) => !(a == b);

		/// <summary>
		/// Only GameObjects can be cloned here; a component passed in fails the cast, whereas Unity
		/// clones its whole object and returns the matching component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object => Copy(original, null, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Copy(original, position, rotation);

		// Copies the whole hierarchy with each component's public fields; references inside the
		// original point at the copies. The copy's root is activated, which wakes its scripts.
		static T Copy<T>(T original, Vector3? position, Quaternion rotation) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			GameObject root = (GameObject)(Object)original;
			GameObject copy = Copy(root, null, map);
			copy.name = root.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
			{
				foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					object value = field.GetValue(pair.Key);
					if (value is Object o)
					{
						value = map.GetValueOrDefault(o, o);
					}
					else if (value is Object[] array)
					{
						var copied = (Object[])array.Clone();
						for (int i = 0; i < copied.Length; i++)
						{
							copied[i] = array[i] is null ? null : map.GetValueOrDefault(array[i], array[i]);
						}
						value = copied;
					}
					else if (value != null && !(value is string) && !field.FieldType.IsValueType)
					{
						continue;
					}
					field.SetValue(pair.Value, value);
				}
			}
			if (position != null)
			{
				copy.transform.localPosition = position.Value;
				copy.transform.localRotation = rotation;
			}
			// The copy is always activated, whereas Unity keeps the original's active state.
			copy.SetActive(true);
			return (T)map[original];
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
			copy.transform.parent = parent;
			map[original] = copy;
			foreach (Component c in original.components)
			{
				map[c] = c is Transform ? copy.transform : copy.Add((Component)Activator.CreateInstance(c.GetType(), true));
			}
			foreach (Transform child in original.transform.children)
			{
				Copy(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Accepts only GameObjects and destroys at once, whereas Unity also destroys
			// components and waits until the end of the frame.
			var go = (GameObject)obj;
			go.transform.parent = null;
			Engine.Remove(go);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal bool active = true, kept;
		internal string scene;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			// An object made before any scene is loaded or active gets no scene, so Single loads
			// never destroy it; in Unity every object belongs to a scene.
			scene = SceneManager.loading ?? SceneManager.active;
			transform = Add(new Transform());
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Calls no OnDisable on deactivation, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
			Engine.Wake(this);
		}

		public bool CompareTag(string tag) => this.tag == tag;

		internal T Add<T>(T component) where T : Component
		{
			component.go = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = Add(new T());
			Engine.Wake(this);
			return component;
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => !includeInactive && !activeInHierarchy ? new T[0] :
			components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();

		public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

		// Calls the named method, of any visibility, on each component that has it.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToList())
			{
				Engine.Call(c, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public bool CompareTag(string tag) => go.CompareTag(tag);
		public T GetComponent<T>() where T : class => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() where T : class => go.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this };
			coroutine.stack.Push(routine);
			Engine.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));

		// There is no Invoke here, so nothing is ever invoking.
		public bool IsInvoking(string methodName) => false;
		public void CancelInvoke(string methodName) { }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		float resumeAt;
		/// <summary>
		/// A coroutine ends only when it finishes or its owner is destroyed; Unity also stops it
		/// when the owner's object is deactivated.
		/// </summary>
		internal bool done => stack.Count == 0 || !owner;

		// Runs on until the routine waits: null waits a frame, WaitForSeconds its seconds, a yielded
		// IEnumerator runs to its end first and a finished AsyncOperation goes on at once.
		internal void Step()
		{
			while (stack.Count > 0 && Time.time >= resumeAt)
			{
				IEnumerator routine = stack.Peek();
				if (!routine.MoveNext())
				{
					stack.Pop();
				}
				else if (routine.Current is IEnumerator inner)
				{
					stack.Push(inner);
				}
				else if (routine.Current is WaitForSeconds wait)
				{
					resumeAt = Time.time + wait.seconds;
				}
				else if (!(routine.Current is AsyncOperation))
				{
					return;
				}
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation { }

	// For the host alone: runs frames and clears the engine between runs.
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		// One frame: Start once on each active, enabled script not yet started, then Update, then the coroutines.
		public static void Tick(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (MonoBehaviour script in Scripts().Where(s => !s.started).ToList())
			{
				script.started = true;
				Call(script, "Start");
			}
			foreach (MonoBehaviour script in Scripts().ToList())
			{
				if (script && script.started) Call(script, "Update");
			}
			foreach (Coroutine coroutine in coroutines.ToList())
			{
				if (!coroutine.done) coroutine.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			coroutines.Clear();
			Time.time = Time.deltaTime = 0;
			PlayerPrefs.values.Clear();
			Resources.assets.Clear();
			Input.mouseButtons = new bool[3];
			SceneManager.Reset();
		}

		static IEnumerable<MonoBehaviour> Scripts() =>
			objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(s => s.enabled);

		// Awake, then OnEnable, on each script not yet woken, component by component, children after.
		internal static void Wake(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
			{
				script.awoken = true;
				Call(script, "Awake");
				if (script.enabled) Call(script, "OnEnable");
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				Wake(child.gameObject);
			}
		}

		internal static void Remove(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList())
			{
				Remove(child.gameObject);
			}
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour script && script.awoken) Call(script, "OnDestroy");
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static object Call(object target, string methodName, object value = null)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				return method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Vector3 localScale = Vector3.one;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		// World position: the parents' positions added; their rotation and scale are ignored.
		public Vector3 position
		{
			get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform is null ? value : value - parentTransform.position;
		}

		public Quaternion rotation
		{
			// Gives the local rotation, whereas Unity combines the parents' rotations.
			get => localRotation;
			set => localRotation = value;
		}

		public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
		public Transform GetChild(int index) => children[index];

		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = Quaternion.Euler(localRotation.eulerAngles + eulerAngles);
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	// Plain: keeps the Euler angles it was made from.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity => new Quaternion();
		public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine(message);
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
		public static void SetInt(string key, int value) => values[key] = value;
	}

	// The host sets the mouse and the screen.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool[] mouseButtons = new bool[3];
		public static bool GetMouseButton(int button) => mouseButtons[button];
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080, whereas Unity reports the real screen width.
		/// </summary>
		public static int width = 1080;
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		/// <summary>
		/// An unknown path throws KeyNotFoundException, whereas Unity returns null.
		/// </summary>
		public static Object Load(string path) => assets[path];
		public static void Add(string path, Object asset) => assets[path] = asset;
	}

	public static class Physics
	{
		// The active colliders on a layer in the mask whose object lies within the radius.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
			Engine.objects.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0 && Vector3.Distance(g.transform.position, position) <= radius)
				.SelectMany(g => g.components.OfType<Collider>()).ToArray();
	}

	public class Collider : Component { }
	public class BoxCollider : Collider { }
	public class Rigidbody : Component { public bool isKinematic; }
	public class Camera : Behaviour { public float orthographicSize; }
	public class MeshRenderer : Component { public Bounds bounds; }

	public class Collision
	{
		public GameObject gameObject;
		public Collision(GameObject gameObject) { this.gameObject = gameObject; }
	}

	public class Animator : Behaviour
	{
		public string lastPlayed;
		public void Play(string stateName) => lastPlayed = stateName;
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying;
		public float volume = 1;
		public void Play() => isPlaying = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name;
		public bool isLoaded => SceneManager.loaded.Contains(name);
	}

	public static class SceneManager
	{
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static List<string> loaded = new List<string>();
		internal static string loading, active;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		// For the host: what builds a scene's objects.
		public static void Add(string name, Action build) => builders[name] = build;

		// Single first destroys every root object of a scene that DontDestroyOnLoad does not keep.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (mode == LoadSceneMode.Single)
			{
				DestroyRoots(g => g.scene != null && !g.kept);
				loaded.Clear();
				active = sceneName;
			}
			loaded.Add(sceneName);
			loading = sceneName;
			// Builds the whole scene before returning, whereas Unity finishes an async load in
			// later frames.
			builders[sceneName]();
			loading = null;
			sceneLoaded?.Invoke(new Scene { name = sceneName }, mode);
			return new AsyncOperation();
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			DestroyRoots(g => g.scene == sceneName);
			loaded.Remove(sceneName);
			return new AsyncOperation();
		}

		static void DestroyRoots(Func<GameObject, bool> which)
		{
			foreach (GameObject go in Engine.objects.Where(g => g.transform.parent is null && which(g)).ToList())
			{
				Object.Destroy(go);
			}
		}

		public static Scene GetSceneByName(string name) => new Scene { name = name };
		public static Scene GetActiveScene() => new Scene { name = active };

		public static bool SetActiveScene(Scene scene)
		{
			active = scene.name;
			return true;
		}

		internal static void Reset()
		{
			builders.Clear();
			loaded.Clear();
			loading = active = null;
			sceneLoaded = null;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text; }

	public class Button : Component
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			Action listeners;
			public void AddListener(Action call) => listeners += call;
			public void RemoveListener(Action call) => listeners -= call;
			public void Invoke() => listeners?.Invoke();
		}
	}
}
