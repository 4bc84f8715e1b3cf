// Stand-in for the Unity engine (UnityEngine): a plain object model, not the real engine. Objects,
// components, game objects and transforms, with Unity's lifecycle rules, so the game's scripts run
// without Unity. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		// Unity's rule: a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object other)
		{
			if (other == null) {
				return destroyed;
			}
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float delay)
		{
			if (obj != null) {
				Engine.ScheduleDestroy(obj, delay);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null) {
				Engine.DestroyNow(obj);
			}
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject;
			if (source == null) {
				source = ((Component)original).gameObject;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree(source, null, map);
			copy.transform.position = source.transform.position;
			foreach (object made in map.Values) {
				Component c = made as Component;
				if (c == null) {
					continue;
				}
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = f.GetValue(c);
						if (value != null && map.ContainsKey(value)) {
							f.SetValue(c, map[value]);
						}
					}
				}
			}
			if (!Engine.Building && copy.activeInHierarchy) {
				copy.OnBecameActive();
			}
			return original is GameObject ? (Object)copy : (Object)map[original];
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name, parent);
			copy.activeSelf = source.activeSelf;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform) {
					continue;
				}
				Component made = (Component)c.MemberwiseClone();
				made.ResetEngineState(copy);
				copy.components.Add(made);
				map[c] = made;
			}
			foreach (Transform child in source.transform.children) {
				CloneTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool active {
			get { return owner.active; }
			set { owner.active = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(string typeName)
		{
			return owner.GetComponent(typeName);
		}

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			owner.SendMessage(methodName, value);
		}

		internal virtual void ResetEngineState(GameObject newOwner)
		{
			owner = newOwner;
			awoken = false;
			started = false;
			destroyed = false;
		}
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) {
					return;
				}
				isEnabled = value;
				if (!Engine.Building && owner.activeInHierarchy && awoken) {
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf_ = true;
		private readonly Transform ownTransform;

		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, null)
		{
		}

		internal GameObject(string name, Transform parent)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			if (parent == null) {
				Engine.AddRoot(this);
			} else {
				ownTransform.SetParentKeepLocal(parent);
			}
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeSelf {
			get { return activeSelf_; }
			internal set { activeSelf_ = value; }
		}

		public bool activeInHierarchy {
			get {
				return activeSelf_ && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy);
			}
		}

		public bool active {
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf_ == value) {
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelf_ = value;
			if (Engine.Building || wasActive == activeInHierarchy) {
				return;
			}
			if (value) {
				OnBecameActive();
			} else {
				OnBecameInactive();
			}
		}

		internal void OnBecameActive()
		{
			foreach (Component c in components.ToArray()) {
				if (c.destroyed || !activeInHierarchy) {
					continue;
				}
				if (!c.awoken) {
					c.awoken = true;
					Engine.Call(c, "Awake");
				}
				Behaviour b = c as Behaviour;
				if (b != null && b.enabled && !c.destroyed) {
					Engine.Call(c, "OnEnable");
				}
			}
			foreach (Transform child in ownTransform.children.ToArray()) {
				if (child.gameObject.activeSelf_ && activeInHierarchy) {
					child.gameObject.OnBecameActive();
				}
			}
		}

		internal void OnBecameInactive()
		{
			foreach (Component c in components.ToArray()) {
				Behaviour b = c as Behaviour;
				if (b != null && b.enabled && c.awoken) {
					Engine.Call(c, "OnDisable");
				}
			}
			foreach (Transform child in ownTransform.children.ToArray()) {
				if (child.gameObject.activeSelf_) {
					child.gameObject.OnBecameInactive();
				}
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string typeName)
		{
			return AddComponent(Engine.FindType(typeName));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.owner = this;
			components.Add(c);
			if (!Engine.Building && activeInHierarchy) {
				c.awoken = true;
				Engine.Call(c, "Awake");
				Behaviour b = c as Behaviour;
				if (b != null && b.enabled && !c.destroyed) {
					Engine.Call(c, "OnEnable");
				}
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) {
				if (c is T && !c.destroyed) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(string typeName)
		{
			foreach (Component c in components) {
				if (c.GetType().Name == typeName && !c.destroyed) {
					return c;
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, true);
		}

		/// <summary>
		/// A message that no component answers is dropped silently here; Unity's default
		/// SendMessageOptions.RequireReceiver logs an error instead.
		/// </summary>
		private void SendMessage(string methodName, object value, bool hasValue)
		{
			foreach (Component c in components.ToArray()) {
				if (c.destroyed) {
					continue;
				}
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName, hasValue ? 1 : 0) ?? Engine.FindMethod(c.GetType(), methodName, hasValue ? 0 : 1);
				if (m == null) {
					continue;
				}
				Engine.Invoke(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
		}

		/// <summary>
		/// The name is matched whole against each object's name; Unity also reads a name containing
		/// '/' as a path.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject root in Engine.Roots()) {
				GameObject found = FindActive(root, name);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		private static GameObject FindActive(GameObject go, string name)
		{
			if (!go.activeSelf_) {
				return null;
			}
			if (go.name == name) {
				return go;
			}
			foreach (Transform child in go.transform.children) {
				GameObject found = FindActive(child.gameObject, name);
				if (found != null) {
					return found;
				}
			}
			return null;
		}
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		/// <summary>
		/// Only the world position is kept here; Unity's parent setter also keeps world rotation
		/// and scale by changing the local ones.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				SetParentKeepLocal(value);
				position = world;
			}
		}

		internal void SetParentKeepLocal(Transform value)
		{
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			} else {
				Engine.RemoveRoot(owner);
			}
			parentTransform = value;
			if (value != null) {
				value.children.Add(this);
			} else {
				Engine.AddRoot(owner);
			}
		}

		public Vector3 position {
			// Parents' rotations are ignored here: world position is parent position plus parent
			// scale times local position, e.g. a parent at (10, 0, 0) with scale 2 and local (1,
			// 1, 0) gives (12, 2, 0); Unity also rotates the offset.
			get {
				if (parentTransform == null) {
					return localPosition;
				}
				Vector3 p = parentTransform.position;
				Vector3 s = parentTransform.lossyScale;
				return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
			}
			set {
				if (parentTransform == null) {
					localPosition = value;
					return;
				}
				Vector3 p = parentTransform.position;
				Vector3 s = parentTransform.lossyScale;
				localPosition = new Vector3(Divide(value.x - p.x, s.x), Divide(value.y - p.y, s.y), Divide(value.z - p.z, s.z));
			}
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public Vector3 lossyScale {
			get {
				if (parentTransform == null) {
					return localScale;
				}
				Vector3 s = parentTransform.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform child in current.children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			// relativeTo is ignored, so the turn is always about the local axes, unlike Unity's
			// Space.World.
			localRotation = localRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
