// Stand-in for the Unity engine (UnityEngine): time, application, screen, input, stored settings,
// logging, resources, cameras, physics, sound and animation as plain code, not the real engine.
// Cameras map one world unit to one screen pixel; sound keeps its play state and makes none; art
// is a blank placeholder; the Android activity records each call and does nothing else.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Menu = 319
	}

	public enum SystemLanguage
	{
		Chinese,
		English
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed and writable here; in Unity, Screen.width and height are read-only and report the
		/// real screen or window size.
		/// </summary>
		public static int width = 480;
		public static int height = 800;
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string persistentDataPath { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.RequestLoad(name, operation);
			return operation;
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}

	/// <summary>Keys and the mouse, fed by the host through Press and Pointer.</summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static bool held;
		private static bool pressed;
		private static bool released;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			// Only button 0 is modelled, so any other button reads false here, unlike Unity.
			return button == 0 && pressed;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && released;
		}

		/// <summary>Host: the key counts as pressed during the next frame.</summary>
		public static void Press(KeyCode key)
		{
			keysDown.Add(key);
		}

		/// <summary>Host: moves the pointer, and holds or releases the first button.</summary>
		public static void Pointer(Vector3 position, bool down)
		{
			mousePosition = position;
			pressed |= down && !held;
			released |= !down && held;
			held = down;
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			pressed = false;
			released = false;
		}

		internal static void Clear()
		{
			EndFrame();
			held = false;
		}
	}

	/// <summary>Int and string settings, kept in a file in the data folder.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> ints = new Dictionary<string, int>();
		private static Dictionary<string, string> strings = new Dictionary<string, string>();

		private static string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		internal static void Load()
		{
			ints = new Dictionary<string, int>();
			strings = new Dictionary<string, string>();
			if (File.Exists(FilePath)) {
				Dictionary<string, JsonElement> all = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath));
				ints = all["ints"].Deserialize<Dictionary<string, int>>();
				strings = all["strings"].Deserialize<Dictionary<string, string>>();
			}
		}

		private static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(new Dictionary<string, object> { { "ints", ints }, { "strings", strings } }));
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
			// Each set writes the file at once here; Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			Save();
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			strings[key] = value;
			Save();
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild = true;

		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
	}

	/// <summary>Any name gives an inactive blank placeholder object of that name, the same one
	/// each time, so the host may add components to it.</summary>
	public static class Resources
	{
		private static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

		public static Object Load(string name)
		{
			GameObject go;
			// Unknown names never give null here, unlike Unity's Resources.Load.
			if (!loaded.TryGetValue(name, out go)) {
				go = new GameObject(name);
				go.activeSelf = false;
				Engine.RemoveRoot(go);
				loaded[name] = go;
			}
			return go;
		}

		internal static void Clear()
		{
			loaded.Clear();
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 extents = new Vector3(0.5f, 0.5f, 0.5f);
	}

	public static class Physics
	{
		/// <summary>Casts along +z through the boxes of enabled BoxColliders on active objects: the
		/// box nearest the camera wins, then the one whose centre is nearest the ray.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float bestDepth = float.MaxValue, bestOffset = float.MaxValue;
			foreach (GameObject go in Engine.AllObjects()) {
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null || !box.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) {
					continue;
				}
				Vector3 c = go.transform.position;
				Vector3 s = go.transform.lossyScale;
				float ex = Math.Abs(box.extents.x * s.x), ey = Math.Abs(box.extents.y * s.y), ez = Math.Abs(box.extents.z * s.z);
				float dx = Math.Abs(ray.origin.x - c.x), dy = Math.Abs(ray.origin.y - c.y);
				if (dx > ex || dy > ey) {
					continue;
				}
				// Ray direction and distance play no part here, and a box behind the origin still
				// counts with a negative depth; Unity's Raycast follows the direction and stops at
				// distance.
				float depth = c.z - ez - ray.origin.z;
				float offset = dx * dx + dy * dy;
				if (depth < bestDepth || (depth == bestDepth && offset < bestOffset)) {
					bestDepth = depth;
					bestOffset = offset;
					hit.collider = box;
				}
			}
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public int cullingMask = -1;

		public static Camera[] allCameras {
			get {
				List<Camera> all = new List<Camera>();
				foreach (GameObject go in Engine.AllObjects()) {
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled && go.activeInHierarchy) {
						all.Add(cam);
					}
				}
				return all.ToArray();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Unlike Unity, fieldOfView and camera rotation are unused: with the 480 by 800 screen
			// and the camera at (0, 0, -10), screen point (240, 400, 10) maps to (0, 0, 0).
			return new Vector3(c.x + p.x - Screen.width / 2f, c.y + p.y - Screen.height / 2f, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(p.x - c.x + Screen.width / 2f, p.y - c.y + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward);
		}
	}

	public class Material
	{
		public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		internal override void ResetEngineState(GameObject newOwner)
		{
			base.ResetEngineState(newOwner);
			material = new Material();
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	/// <summary>Keeps the play state and notes each clip played; makes no sound.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float maxDistance = 500f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			// isPlaying stays true until Pause; in Unity it turns false once the clip ends.
			isPlaying = true;
			if (clip != null) {
				Engine.Played.Add(clip.name);
			}
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip oneShot, float volume)
		{
			if (oneShot != null) {
				Engine.Played.Add(oneShot.name);
			}
		}
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		/// <summary>
		/// Fixed for every clip; Unity takes the length from the clip itself.
		/// </summary>
		public float length = 0.5f;
		internal float time;
	}

	/// <summary>A clip plays for its length, backwards when its speed is negative; nothing moves.</summary>
	public class Animation : Behaviour
	{
		private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		private AnimationState playing;
		private List<Action> whenFinished = new List<Action>();
		public string clip = string.Empty;

		public AnimationState this[string clipName] {
			get {
				AnimationState state;
				// Any name gets a state here; Unity's indexer gives null for a clip the component
				// lacks.
				if (!states.TryGetValue(clipName, out state)) {
					state = new AnimationState { name = clipName };
					states[clipName] = state;
				}
				return state;
			}
		}

		public bool Play()
		{
			return Play(clip);
		}

		public bool Play(string clipName)
		{
			playing = this[clipName];
			playing.time = playing.speed < 0f ? playing.length : 0f;
			Engine.Played.Add(clipName);
			return true;
		}

		/// <summary>Runs once when the clip that plays now ends.</summary>
		public void OnFinished(Action action)
		{
			whenFinished.Add(action);
		}

		internal void Tick(float deltaTime)
		{
			if (playing == null) {
				return;
			}
			playing.time += deltaTime * playing.speed;
			if ((playing.speed >= 0f && playing.time >= playing.length) || (playing.speed < 0f && playing.time <= 0f)) {
				playing = null;
				Action[] actions = whenFinished.ToArray();
				whenFinished.Clear();
				foreach (Action a in actions) {
					a();
				}
			}
		}

		internal override void ResetEngineState(GameObject newOwner)
		{
			base.ResetEngineState(newOwner);
			states = new Dictionary<string, AnimationState>();
			playing = null;
			whenFinished = new List<Action>();
		}
	}

	/// <summary>The Android side: each call is recorded and printed, nothing else happens, and
	/// nothing is ever answered (no purchase, no coins).</summary>
	public class AndroidJavaObject
	{
		private readonly string className;

		public AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			string call = methodName + "(" + string.Join(", ", Array.ConvertAll(args, a => "\"" + a + "\"")) + ")";
			Engine.AndroidCalls.Add(call);
			Console.WriteLine("android: " + call);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			// Gives a new object named after the field instead of the static field's value that
			// Unity's GetStatic reads.
			return (T)new AndroidJavaObject(fieldName);
		}
	}
}
