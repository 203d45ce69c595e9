// Stand-in for the Unity engine's scene objects (Object, GameObject, Component, Transform,
// MonoBehaviour): only what the game scripts and the example host call. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// A missing or destroyed object is false.
		public static implicit operator bool(Object obj) {
			return obj != null && !obj.destroyed;
		}

		// Copies the original's whole GameObject and returns the copy's component of the original's type.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Component source = (Component)original;
			GameObject copy = new GameObject(source.gameObject.name + "(Clone)");
			copy.components = source.gameObject.components.Select(c => c.Copy(copy)).ToList();
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.position = position;
			Engine.AwakeNew();
			return copy.components[source.gameObject.components.IndexOf(source)];
		}

		public static void Destroy(Object obj) {
			obj.destroyed = true;
			GameObject go = obj as GameObject;
			if (go != null) {
				Engine.objects.Remove(go);
				go.components.ForEach(c => c.destroyed = true);
			} else {
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Engine.objects.ToList().SelectMany(o => o.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// The oldest live object of that name.
		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name);
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (!Engine.loading && component is MonoBehaviour) {
				Engine.AwakeNew();
			}
			return component;
		}

		// Calls the method of that name, private ones too, on each behaviour of the object.
		public void SendMessage(string methodName) {
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
				if (behaviour) {
					behaviour.Call(methodName);
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy(GameObject owner) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	// The host keeps parents unscaled and unturned, so the world position is the parent's plus the local one.
	public class Transform : Component {
		private Transform m_parent;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 eulerAngles;

		public Transform parent {
			get { return m_parent; }
			set { Vector3 world = position; m_parent = value; position = world; }
		}

		public Vector3 position {
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public void Rotate(float x, float y, float z) {
			eulerAngles.z = (eulerAngles.z + z) % 360f;
		}

		public void Translate(Vector3 translation) {
			localPosition = localPosition + translation;
		}
	}

	public class MonoBehaviour : Component {
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal bool awoken;
		internal bool started;
		internal List<Routine> routines = new List<Routine>();

		// Runs the routine to its first yield at once; the engine resumes it in later frames.
		public void StartCoroutine(IEnumerator routine) {
			Routine running = new Routine(routine);
			if (running.Step()) {
				routines.Add(running);
			}
		}

		internal bool Handles(string methodName) {
			string key = GetType().FullName + "." + methodName;
			if (!methods.ContainsKey(key)) {
				methods[key] = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			}
			return methods[key] != null;
		}

		internal void Call(string methodName) {
			if (Handles(methodName)) {
				methods[GetType().FullName + "." + methodName].Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		internal override Component Copy(GameObject owner) {
			MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
			copy.awoken = copy.started = false;
			copy.routines = new List<Routine>();
			return copy;
		}
	}

	internal class Routine {
		private IEnumerator m_routine;
		private float m_wait;
		private int m_frame;

		public Routine(IEnumerator routine) {
			m_routine = routine;
		}

		// False once the routine has ended.
		public bool Step() {
			if (!m_routine.MoveNext()) {
				return false;
			}
			WaitForSeconds wait = m_routine.Current as WaitForSeconds;
			m_wait = wait == null ? 0f : wait.seconds;
			m_frame = Engine.frame;
			return true;
		}

		// Resumes once the frames since the last yield have covered its wait.
		public bool Tick(float deltaTime) {
			if (m_frame == Engine.frame) {
				return true;
			}
			m_wait -= deltaTime;
			return m_wait > 0.0001f || Step();
		}
	}
}
