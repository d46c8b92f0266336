// The engine stand-in's own host-facing side, not Unity's: it registers the scenes that a host builds,
// makes templates, sets the pointer and runs frames of 0.02 s, with a plain contact step for colliders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public static class Engine {
		public const float Step = 0.02f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static string pending;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<Routine> routines = new List<Routine>();
		static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();
		static int frame;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public int wake;
		}

		public static string Scene { get; private set; }
		public static IReadOnlyList<GameObject> Objects => objects;

		public static void Register (string name, Action build) { scenes[name] = build; }

		// A GameObject that is not in the scene, for Instantiate to copy.
		public static GameObject Template (string name) {
			GameObject template = new GameObject(name);
			objects.Remove(template);
			return template;
		}

		public static void Press (float x) {
			Input.held = true;
			Input.mousePosition = new Vector3(x, 0, 0);
		}

		public static void Release () { Input.held = false; }

		// Every object not kept by DontDestroyOnLoad goes, then the registered scene is built.
		public static void Load (string name) {
			pending = null;
			foreach (GameObject gameObject in objects.ToArray())
				if (!gameObject.kept)
					Object.Destroy(gameObject);
			touching.Clear();
			Scene = name;
			scenes[name]();
		}

		public static void Frame () {
			StartNew();
			Each(true, b => b.Call("FixedUpdate"));
			Contacts();
			Each(true, b => b.Call("Update"));
			foreach (Routine routine in routines.ToArray())
				if (routine.owner.gameObject.destroyed || routine.wake <= frame && !Advance(routine))
					routines.Remove(routine);
			frame++;
			// A loaded scene starts at once, as Unity starts it before the scene is first shown.
			if (pending != null) {
				Load(pending);
				StartNew();
			}
		}

		static void StartNew () {
			Each(false, b => { b.started = true; b.Call("Start"); });
		}

		static void Each (bool started, Action<MonoBehaviour> call) {
			foreach (GameObject gameObject in objects.ToArray())
				foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
					if (!gameObject.destroyed && gameObject.activeSelf && behaviour.enabled && behaviour.started == started)
						call(behaviour);
		}

		internal static void Run (MonoBehaviour owner, IEnumerator body) {
			Routine routine = new Routine { owner = owner, body = body };
			if (Advance(routine))
				routines.Add(routine);
		}

		static bool Advance (Routine routine) {
			if (!routine.body.MoveNext())
				return false;
			float seconds = (routine.body.Current as WaitForSeconds)?.seconds ?? 0;
			routine.wake = frame + Math.Max(1, (int)Math.Ceiling(seconds / Step - 0.001));
			return true;
		}

		// Boxes of enabled colliders (a circle as its square, rotation ignored) that begin to overlap,
		// where one of the two objects has a Rigidbody2D: one message to each object per pair until they part.
		static void Contacts () {
			GameObject[] bodies = objects.Where(o => o.activeSelf && Colliders(o).Any()).ToArray();
			for (int i = 0; i < bodies.Length; i++)
				for (int j = i + 1; j < bodies.Length; j++)
					Touch(bodies[i], bodies[j]);
		}

		static void Touch (GameObject a, GameObject b) {
			if (a.destroyed || b.destroyed || a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null)
				return;
			var hit = (from p in Colliders(a) from q in Colliders(b) where Overlap(p, q) select (p, q)).FirstOrDefault();
			if (hit.p == null)
				touching.Remove((a, b));
			else if (touching.Add((a, b))) {
				string message = hit.p.isTrigger || hit.q.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
				a.SendMessage(message, hit.q);
				b.SendMessage(message, hit.p);
			}
		}

		static IEnumerable<Collider2D> Colliders (GameObject gameObject) {
			return gameObject.components.OfType<Collider2D>().Where(c => c.enabled);
		}

		static bool Overlap (Collider2D p, Collider2D q) {
			Vector3 distance = p.transform.position + p.offset - (q.transform.position + q.offset);
			return Math.Abs(distance.x) < p.extents.x + q.extents.x && Math.Abs(distance.y) < p.extents.y + q.extents.y;
		}
	}
}
