// Stand-in for the rest of the Unity engine API that the game scripts call: values, renderers,
// particles, sound, time, random numbers, input and scene loading. Not Unity itself.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0f) {
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	public struct Quaternion {
		public static Quaternion identity = new Quaternion();
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Material {
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Sprite : Object {
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();

		// Each copy gets a material of its own.
		internal override Component Copy(GameObject owner) {
			Renderer copy = (Renderer)base.Copy(owner);
			copy.material = new Material { color = material.color };
			return copy;
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	// Its renderer is the Renderer on its object.
	public class ParticleSystem : Component {
		public float startSize;
		public float startSpeed;
	}

	// Writes what would be heard.
	public class AudioSource : Component {
		public void Play() {
			Console.WriteLine("sound: " + gameObject.name);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Random {
		private static System.Random s_random = new System.Random();

		// max is exclusive.
		public static int Range(int min, int max) {
			return s_random.Next(min, max);
		}
	}

	public enum KeyCode {
		Escape = 27
	}

	public static class Input {
		public static bool GetKey(KeyCode key) {
			return Engine.key == key;
		}
	}

	public static class Application {
		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) {
			Engine.pending = name;
		}

		public static void Quit() {
			Engine.quit = true;
		}
	}
}
