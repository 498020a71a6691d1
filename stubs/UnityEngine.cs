// Stand-in for the Unity engine's scene objects (not the engine): objects, components, transforms and the
// script messages that a frame sends. Host below is the host's side: it runs frames and broadcasts pause.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static Object Instantiate(Object original) {
			// Only prefabs registered with Resources can be instantiated here; Unity clones any
			// object.
			GameObject go = ((Resources.Prefab)original).build();
			Host.Wake();
			return go;
		}

		public static void Destroy(Object obj) {
			if (obj != null) {
				Host.destroyQueue.Add(obj);
			}
		}

		public static Object FindObjectOfType(Type type) {
			return Host.Live().FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		/// <summary>
		/// This does nothing here; Unity keeps the target alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
		}

		public static implicit operator bool(Object o) {
			return !(o is null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			return ReferenceEquals(a, b) || (a is null && b.destroyed) || (b is null && a.destroyed);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		internal bool awake, started;
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) {
			Host.invokes.Add(new Host.Pending { target = this, method = methodName, due = Time.time + time });
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			Host.Pending p = new Host.Pending { target = this, routine = routine };
			if (Host.Step(p)) {
				Host.coroutines.Add(p);
			}
			return new Coroutine();
		}
	}

	public class Coroutine {
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Awake waits for the next Host.Wake here, whereas Unity runs Awake and OnEnable inside
		/// AddComponent on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : class {
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : class {
			return components.OfType<T>().ToArray();
		}

		/// <summary>
		/// Deactivating sends no OnDisable here, unlike Unity.
		/// </summary>
		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) {
				Enable();
				Host.Wake();
			}
		}

		// OnEnable again for the components, here and below, that woke before.
		private void Enable() {
			foreach (Behaviour b in components.OfType<Behaviour>().Where(b => b.awake).ToList()) {
				Host.Call(b, "OnEnable", null);
			}
			foreach (Transform child in transform) {
				if (child.gameObject.activeSelf) {
					child.gameObject.Enable();
				}
			}
		}

		/// <summary>
		/// A method that no component has is skipped silently here; Unity's SendMessage logs an
		/// error when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (Component c in components.ToArray()) {
				Host.Call(c, methodName, value);
			}
		}

		public static GameObject Find(string name) {
			return Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Transform : Component, IEnumerable {
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent {
			get { return parentTransform; }
			// Setting the parent keeps localPosition here, while Unity's parent setter keeps the
			// world position instead.
			set {
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
			}
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
		}

		public Vector3 lossyScale {
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
			set {
				if (parent == null) {
					localPosition = value;
				}
				else {
					Vector3 s = parent.lossyScale;
					Vector3 v = Quaternion.Inverse(parent.rotation) * (value - parent.position);
					localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
				}
			}
		}

		public void Translate(Vector3 translation) {
			position = position + rotation * translation;
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}

	// The host's side: what the engine does each frame, for the program that plays the engine's part.
	public static class Host {
		internal class Pending {
			public MonoBehaviour target;
			public string method;
			public float due;
			public IEnumerator routine;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static List<Pending> coroutines = new List<Pending>();

		public static IEnumerable<GameObject> Objects { get { return objects; } }

		// Clears the scene and the clock, as loading a new scene in a fresh run.
		public static void Reset() {
			objects.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			coroutines.Clear();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Input.keysDown.Clear();
			Input.touches = new Touch[0];
			NotificationServices.CancelAllLocalNotifications();
		}

		// Awake and OnEnable for each component that has become active since the last call.
		public static void Wake() {
			foreach (Behaviour b in Live().OfType<Behaviour>().Where(b => !b.awake).ToList()) {
				b.awake = true;
				Call(b, "Awake", null);
				Call(b, "OnEnable", null);
			}
		}

		public static void Frame(float deltaTime) {
			Wake();
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (Behaviour b in Live().OfType<Behaviour>().Where(b => !b.started).ToList()) {
				b.started = true;
				Call(b, "Start", null);
			}
			foreach (Behaviour b in Live().OfType<Behaviour>().Where(b => b.started).ToList()) {
				Call(b, "Update", null);
			}
			foreach (Pending p in invokes.Where(p => p.due <= Time.time).ToList()) {
				invokes.Remove(p);
				if (p.target.gameObject.activeInHierarchy) {
					Call(p.target, p.method, null);
				}
			}
			foreach (Pending p in coroutines.ToList()) {
				if (p.target.destroyed || !Step(p)) {
					coroutines.Remove(p);
				}
			}
			foreach (Object o in destroyQueue.ToList()) {
				Remove(o);
			}
			destroyQueue.Clear();
			Input.keysDown.Clear();
		}

		public static void Pause(bool pause) {
			foreach (Behaviour b in Live().OfType<Behaviour>().ToList()) {
				Call(b, "OnApplicationPause", pause);
			}
		}

		internal static IEnumerable<Component> Live() {
			return objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList());
		}

		private static void Remove(Object o) {
			o.destroyed = true;
			GameObject go = o as GameObject;
			if (go is null) {
				((Component)o).gameObject.components.Remove((Component)o);
				return;
			}
			objects.Remove(go);
			go.transform.parent = null;
			foreach (Transform child in go.transform) {
				Remove(child.gameObject);
			}
		}

		// Runs the coroutine on to its next yield; false once it has ended.
		internal static bool Step(Pending p) {
			object wait = p.routine.Current;
			if ((wait is WaitForSeconds && Time.time < p.due) || (wait is WWW && !((WWW)wait).isDone)) {
				return true;
			}
			if (!p.routine.MoveNext()) {
				return false;
			}
			WaitForSeconds w = p.routine.Current as WaitForSeconds;
			if (w != null) {
				p.due = Time.time + w.seconds;
			}
			return true;
		}

		internal static void Call(Component c, string methodName, object value) {
			MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) {
				return;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			if (ps.Length == 1) {
				Type t = ps[0].ParameterType;
				if (value != null && !t.IsInstanceOfType(value)) {
					value = Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
				}
				args[0] = value ?? (t.IsValueType ? Activator.CreateInstance(t) : null);
			}
			try {
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}
	}
}
