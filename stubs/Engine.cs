// Stand-in for the Unity engine's player loop: the side that a host drives. It runs one frame at a
// time when asked, loads the scene that Application.LoadLevel names through the host's builder, and
// keeps the key held down and the quit flag. Not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool loading;
		internal static string pending;
		internal static int frame;

		// Builds the named scene, as the engine would load its scene file.
		public static Action<string> build;
		// The key held down in this frame, for Input.GetKey.
		public static KeyCode? key;
		// Set by Application.Quit.
		public static bool quit;

		// Keeps a prefab out of the scene: it is never found, updated, hit or drawn.
		public static void Prefab(GameObject prefab) {
			objects.Remove(prefab);
		}

		// Clears every object, kept ones too, as a fresh start of the engine would.
		public static void Reset() {
			objects.ToList().ForEach(Object.Destroy);
			pending = null;
			key = null;
			quit = false;
		}

		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (behaviour) {
					Begin(behaviour);
					behaviour.Call("Update");
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours()) {
				foreach (Routine routine in behaviour.routines.ToList()) {
					if (behaviour && !routine.Tick(deltaTime)) {
						behaviour.routines.Remove(routine);
					}
				}
			}
			if (pending != null) {
				objects.Where(o => !o.kept).ToList().ForEach(Object.Destroy);
				loading = true;
				build(pending);
				loading = false;
				pending = null;
				AwakeNew();
			}
			List<MonoBehaviour> waiting;
			while ((waiting = Behaviours().Where(b => !b.started).ToList()).Count > 0) {
				waiting.ForEach(Begin);
			}
			frame++;
		}

		internal static void AwakeNew() {
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awoken)) {
				behaviour.awoken = true;
				behaviour.Call("Awake");
			}
		}

		private static List<MonoBehaviour> Behaviours() {
			return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).ToList();
		}

		private static void Begin(MonoBehaviour behaviour) {
			if (behaviour && !behaviour.started) {
				behaviour.started = true;
				behaviour.Call("Start");
			}
		}
	}
}
