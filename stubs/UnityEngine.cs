// Stand-in for the Unity engine, not Unity itself: only the members that src/, player/ and tests/ call.
// No rendering, no audio output and no physics engine; Engine.cs runs the frames.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Removal is immediate here. Unity destroys at the end of the current frame, so in Unity a
		/// destroyed object still exists for the rest of that frame.
		/// </summary>
		public static void Destroy (Object obj) {
			if (obj is Component component)
				component.gameObject.components.Remove(component);
			else if (obj is GameObject gameObject && !gameObject.destroyed) {
				gameObject.destroyed = true;
				Engine.objects.Remove(gameObject);
			}
		}

		public static void DontDestroyOnLoad (Object obj) {
			((obj as Component)?.gameObject ?? (GameObject)obj).kept = true;
		}

		public static Object Instantiate (Object original) {
			return ((GameObject)original).Clone();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }
		public GameObject gameObject => this;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive (bool value) { activeSelf = value; }

		public T GetComponent<T> () { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T> () where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		/// <summary>
		/// A method that no component has is skipped silently here. By default, Unity logs an error
		/// for a message with no receiver.
		/// </summary>
		public void SendMessage (string methodName, object value = null) {
			foreach (Component component in components.ToArray())
				component.Call(methodName, value);
		}

		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
		}

		internal GameObject Clone () {
			GameObject copy = new GameObject(name + "(Clone)");
			copy.components = components.Select(c => c.CopyTo(copy)).ToList();
			copy.transform = copy.GetComponent<Transform>();
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () { return gameObject.GetComponent<T>(); }

		internal Component CopyTo (GameObject owner) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}

		internal object Call (string methodName, object value = null) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine (string methodName) {
			Engine.Run(this, (System.Collections.IEnumerator)Call(methodName));
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		Vector3 angles;

		public Vector3 localEulerAngles {
			get { return angles; }
			set { angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		}

		static float Wrap (float degrees) { return (degrees % 360 + 360) % 360; }

		public void Rotate (Vector3 eulers) { localEulerAngles = angles + eulers; }

		// Only the drawing order would change, and nothing is drawn.
		public void SetAsLastSibling () { }
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color blue => new Color(0, 0, 1);
		public static Color yellow => new Color(1, 1, 0);
		public static Color cyan => new Color(0, 1, 1);
		public static Color magenta => new Color(1, 0, 1);
	}

	public static class Random {
		/// <summary>
		/// The fixed seed makes every run draw the same numbers. Unity seeds its generator
		/// differently on each launch.
		/// </summary>
		static System.Random generator = new System.Random(1);

		public static int Range (int min, int max) { return generator.Next(min, max); }
		/// <summary>
		/// The maximum is never returned here. Unity's float Range includes max.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	// Held in memory for the run; Save has nowhere to write.
	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt (string key, int defaultValue = 0) { return ints.TryGetValue(key, out int value) ? value : defaultValue; }
		public static void SetInt (string key, int value) { ints[key] = value; }
		public static void Save () { }
		public static void DeleteAll () { ints.Clear(); }
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		/// <summary>
		/// Every frame lasts exactly Engine.Step here. In Unity, deltaTime is the measured length
		/// of the last frame.
		/// </summary>
		public static float deltaTime => Engine.Step;
	}

	public static class Input {
		internal static bool held;
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButton (int button) { return button == 0 && held; }
	}

	public class Camera : Behaviour {
		/// <summary>
		/// This stub takes the first Camera in scene order. Unity returns the first enabled camera
		/// tagged MainCamera.
		/// </summary>
		public static Camera main => Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		// A screen of 640 x 960 pixels, 100 pixels to a unit, centred on the camera.
		public Vector3 ScreenToWorldPoint (Vector3 point) {
			return new Vector3(transform.position.x + (point.x - 320) / 100, transform.position.y + (point.y - 480) / 100, point.z);
		}
	}

	public class AudioClip : Object { }

	public class Sprite : Object { }

	public class AudioSource : Behaviour {
		public float pitch = 1;
		public bool isPlaying { get; private set; }
		// The stand-in's own: the last clip played as a one-shot, since nothing is heard.
		public AudioClip lastOneShot { get; private set; }

		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip, float volumeScale = 1) { lastOneShot = clip; }
	}

	public class Renderer : Component {
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1);
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool (string name, bool value) { bools[name] = value; }
		public bool GetBool (string name) { return bools.TryGetValue(name, out bool value) && value; }
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Vector2 extents => new Vector2();
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 extents => new Vector2(size.x / 2, size.y / 2);
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		internal override Vector2 extents => new Vector2(radius, radius);
	}

	public class Rigidbody2D : Component {
		public RigidbodyConstraints2D constraints;
	}

	public enum RigidbodyConstraints2D { None, FreezeAll }
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
		public Color color = new Color(0, 0, 0);
	}

	public class Image : Behaviour { }
}

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		public static void LoadScene (string sceneName) { Engine.pending = sceneName; }
	}
}
