// Stand-in for the Unity engine (UnityEngine): the player's frame loop, not the real engine. Scenes
// are made by builders that the host registers by name; a frame runs Start, Update, coroutines,
// Invoke timers, animations and delayed destroys, and switches scenes at its end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal float resumeAt;
		internal AsyncOperation waitFor;
		internal bool finished;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.owner = this;
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void Invoke(string methodName, float time)
		{
			Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.time + time, repeat = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		}
	}

	/// <summary>
	/// The host's side of the engine: the scenes, the frame loop and what the host feeds in.
	/// </summary>
	public static class Engine
	{
		internal class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
		}

		private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		private static List<GameObject> roots = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Timer> timers = new List<Timer>();
		private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		private static string pendingLevel;
		private static AsyncOperation pendingOperation;

		/// <summary>While a scene builder runs, no lifecycle method is called.</summary>
		public static bool Building { get; private set; }

		/// <summary>Each call on the Android activity, as "method(arguments)".</summary>
		public static readonly List<string> AndroidCalls = new List<string>();

		/// <summary>The sounds and animation clips played, in order.</summary>
		public static readonly List<string> Played = new List<string>();

		public static bool QuitRequested { get; internal set; }

		/// <summary>Forgets every scene, object and stored value, and points the data folder at
		/// dataFolder.</summary>
		public static void Reset(string dataFolder)
		{
			builders.Clear();
			roots = new List<GameObject>();
			coroutines = new List<Coroutine>();
			timers = new List<Timer>();
			pendingDestroys.Clear();
			pendingLevel = null;
			AndroidCalls.Clear();
			Played.Clear();
			Errors.Clear();
			QuitRequested = false;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Application.persistentDataPath = dataFolder;
			Application.loadedLevelName = string.Empty;
			PlayerPrefs.Load();
			Resources.Clear();
			Input.Clear();
		}

		public static void RegisterScene(string name, Action builder)
		{
			builders[name] = builder;
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject root in roots.ToArray()) {
				DestroyNow(root);
			}
			roots = new List<GameObject>();
			coroutines = new List<Coroutine>();
			timers = new List<Timer>();
			pendingDestroys.Clear();
			Building = true;
			try {
				builders[name]();
			} finally {
				Building = false;
			}
			Application.loadedLevelName = name;
			foreach (GameObject root in roots.ToArray()) {
				if (root.activeSelf && !root.destroyed) {
					root.OnBecameActive();
				}
			}
		}

		internal static void RequestLoad(string name, AsyncOperation operation)
		{
			pendingLevel = name;
			pendingOperation = operation;
		}

		/// <summary>Runs one frame of deltaTime seconds.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (GameObject go in AllObjects()) {
				foreach (Component c in go.components.ToArray()) {
					if (c.destroyed || !go.activeInHierarchy) {
						continue;
					}
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.enabled && mb.awoken) {
						if (!mb.started) {
							mb.started = true;
							Call(mb, "Start");
						}
						if (!mb.destroyed && go.activeInHierarchy && mb.enabled) {
							Call(mb, "Update");
						}
					}
					Animation anim = c as Animation;
					if (anim != null && anim.enabled) {
						anim.Tick(Time.deltaTime);
					}
				}
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.finished && Ready(c)) {
					Step(c);
				}
			}
			coroutines.RemoveAll(c => c.finished);
			foreach (Timer t in timers.ToArray()) {
				if (t.due <= Time.time) {
					if (t.owner != null && t.owner.gameObject.activeInHierarchy && t.owner.enabled) {
						Call(t.owner, t.method);
					}
					if (t.repeat >= 0f) {
						t.due += Math.Max(t.repeat, 0.0001f);
					} else {
						timers.Remove(t);
					}
				}
			}
			foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray()) {
				if (d.Value <= Time.time) {
					pendingDestroys.Remove(d);
					DestroyNow(d.Key);
				}
			}
			if (pendingLevel != null) {
				string level = pendingLevel;
				AsyncOperation operation = pendingOperation;
				pendingLevel = null;
				pendingOperation = null;
				LoadScene(level);
				if (operation != null) {
					operation.isDone = true;
				}
			}
			Input.EndFrame();
		}

		/// <summary>Runs frames of 1/60 s for the given game time.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 60f - 0.001f);
			for (int i = 0; i < frames && !QuitRequested; i++) {
				Frame(1f / 60f);
			}
		}

		internal static bool Ready(Coroutine c)
		{
			if (c.owner == null || !c.owner.gameObject.activeInHierarchy) {
				c.finished = true;
				return false;
			}
			if (c.waitFor != null) {
				return c.waitFor.isDone;
			}
			return c.resumeAt <= Time.time;
		}

		internal static void Step(Coroutine c)
		{
			c.waitFor = null;
			c.resumeAt = 0f;
			while (c.stack.Count > 0) {
				IEnumerator top = c.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Report(e);
					c.finished = true;
					return;
				}
				if (!more) {
					c.stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) {
					c.stack.Push((IEnumerator)current);
					continue;
				}
				if (current is WaitForSeconds) {
					c.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
				} else if (current is AsyncOperation) {
					c.waitFor = (AsyncOperation)current;
				} else {
					// Any other yielded value, a Coroutine included, resumes on the next frame
					// here, whereas Unity makes a yielded Coroutine wait until that coroutine
					// ends.
					c.resumeAt = Time.time + 0.00001f;
				}
				return;
			}
			c.finished = true;
		}

		internal static void AddRoot(GameObject go)
		{
			roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			roots.Remove(go);
		}

		public static IEnumerable<GameObject> Roots()
		{
			return roots.ToArray();
		}

		/// <summary>Every object of the scene, parents before their children.</summary>
		public static List<GameObject> AllObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in roots.ToArray()) {
				Collect(root, all);
			}
			return all;
		}

		private static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children) {
				Collect(child.gameObject, all);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null) {
				if (go.activeInHierarchy) {
					go.OnBecameInactive();
				}
				foreach (Transform child in go.transform.children.ToArray()) {
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToArray()) {
					if (c.awoken) {
						Call(c, "OnDestroy");
					}
					c.destroyed = true;
				}
				if (go.transform.parent != null) {
					go.transform.parent.children.Remove(go.transform);
				} else {
					roots.Remove(go);
				}
				go.destroyed = true;
				return;
			}
			Component comp = (Component)obj;
			Behaviour b = comp as Behaviour;
			if (b != null && b.enabled && comp.awoken && comp.gameObject.activeInHierarchy) {
				Call(comp, "OnDisable");
			}
			if (comp.awoken) {
				Call(comp, "OnDestroy");
			}
			comp.gameObject.components.Remove(comp);
			comp.destroyed = true;
		}

		internal static MethodInfo FindMethod(Type type, string name, int argumentCount)
		{
			(Type, string, int) key = (type, name, argumentCount);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) {
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length == argumentCount) {
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a lifecycle or message method by name, as Unity does, private ones too.</summary>
		internal static void Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			if (m == null) {
				return;
			}
			Invoke(c, m, null);
		}

		/// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
		internal static void Invoke(Component c, MethodInfo m, object[] args)
		{
			object result;
			try {
				result = m.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
				return;
			} catch (ArgumentException e) {
				Report(e);
				return;
			}
			if (result is IEnumerator && c is MonoBehaviour) {
				((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			}
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine("exception: " + e);
		}

		/// <summary>The exceptions that scripts threw, logged as Unity does.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				if (a.IsDynamic || a.FullName.StartsWith("System") || a.FullName.StartsWith("Microsoft")) {
					continue;
				}
				foreach (Type t in a.GetTypes()) {
					if (t.Name == name && typeof(Component).IsAssignableFrom(t)) {
						return t;
					}
				}
			}
			throw new ArgumentException("No component type " + name);
		}
	}
}
