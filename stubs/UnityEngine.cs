// A plain stand-in for the Unity engine, not Unity: only the members that src/ calls, plus the few
// that example/ needs to do the engine's part (build objects, feed input, run frames with
// Engine.Frame, register scenes). No rendering and no audio. Start, Update and the trigger and
// collision messages are called by name through reflection, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 back => new Vector3(0, 0, -1);
		public float this[int i] {
			get => i == 0 ? x : i == 1 ? y : z;
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion {
		public static Quaternion identity => default;
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Bounds {
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min => center - size * 0.5f;
		public Vector3 max => center + size * 0.5f;
		public bool Intersects(Bounds o) {
			for (int i = 0; i < 3; i++) if (Math.Abs(center[i] - o.center[i]) > (size[i] + o.size[i]) / 2) return false;
			return true;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
	}

	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }
	public enum Space { World }

	public class Object {
		public string name;
		internal bool destroyed;
		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		internal virtual void Kill() => destroyed = true;

		// Clones the original's GameObject with its components, and points every field of the clones
		// that referred to an original component or object at its counterpart.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			var source = original as GameObject ?? (original as Component).gameObject;
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
			copy.SetActive(source.activeSelf);
			var map = new Dictionary<Object, Object> { [source] = copy };
			copy.components.Clear();
			foreach (var c in source.components) copy.components.Add((Component)(map[c] = c.Clone()));
			foreach (var c in copy.components)
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out var counterpart)) f.SetValue(c, counterpart);
			copy.transform = (Transform)map[source.transform];
			copy.transform.position = position;
			return (T)map[original];
		}

		public static void Destroy(Object obj) => Engine.doomed.Add(obj);
		/// <summary>
		/// A component fails this cast; Unity accepts one and keeps its GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
		public static T[] FindObjectsOfType<T>() where T : Object => GameObject.Live().SelectMany(g => g.components).OfType<T>().ToArray();
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
	}

	public class GameObject : Object {
		internal static List<GameObject> scene = new();
		internal List<Component> components = new();
		internal bool kept;
		/// <summary>
		/// Any string is accepted here; Unity throws when the tag is not defined.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform;

		// A prefab (an asset in Unity) is built the same way but stays out of the scene: it never
		// runs, collides or is found.
		public GameObject(string name = "GameObject", bool prefab = false) {
			this.name = name;
			transform = AddComponent<Transform>();
			if (!prefab) scene.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Live().Where(g => g.tag == tag).ToArray();
		/// <summary>
		/// Only each object's own flag counts; in Unity an inactive parent also hides its children.
		/// </summary>
		internal static List<GameObject> Live() => scene.Where(g => g.activeSelf).ToList();

		/// <summary>
		/// Objects parented under this one stay alive; Unity destroys the whole hierarchy.
		/// </summary>
		internal override void Kill() {
			base.Kill();
			components.ForEach(c => c.Kill());
			scene.Remove(this);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public bool CompareTag(string tag) => gameObject.tag == tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => GameObject.Live().Where(g => g.transform.IsUnder(transform)).SelectMany(g => g.components.OfType<T>()).ToArray();
		internal Component Clone() => (Component)MemberwiseClone();
	}

	public class Transform : Component {
		/// <summary>
		/// Euler angles are kept as set and never wrapped, so they can go negative or past 360;
		/// Unity reports them in 0 to 360.
		/// </summary>
		public Vector3 localPosition, eulerAngles, localScale = new Vector3(1, 1, 1);
		Transform parentTransform;
		public Transform parent {
			get => parentTransform;
			set { var p = position; parentTransform = value; position = p; }
		}
		/// <summary>
		/// Only the parent's position is added; Unity also applies the parent's rotation and scale.
		/// </summary>
		public Vector3 position {
			get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform is null ? value : value - parentTransform.position;
		}
		public void Rotate(Vector3 eulers, Space relativeTo) => eulerAngles += eulers;
		internal bool IsUnder(Transform root) {
			for (var t = this; t is not null; t = t.parentTransform) if (t == root) return true;
			return false;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });
	}

	public class WaitForSeconds {
		public readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class Camera : Component {
		public float orthographicSize = 5;
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		// Orthographic: the ray starts at the pixel's place on the camera's plane and points along +z.
		public Ray ScreenPointToRay(Vector3 pos) {
			float unit = 2 * orthographicSize / Screen.height;
			var offset = new Vector3((pos.x - Screen.width / 2f) * unit, (pos.y - Screen.height / 2f) * unit, 0);
			return new Ray(transform.position + offset, new Vector3(0, 0, 1));
		}
	}

	public abstract class Collider : Component {
		public bool enabled = true, isTrigger;
		public abstract Bounds bounds { get; }

		/// <summary>
		/// Tests the axis-aligned bounds, so a capsule counts as a box, and a ray starting inside
		/// hits at distance 0; Unity uses the real shape and does not detect a collider that
		/// contains the ray's origin.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default;
			float near = 0, far = maxDistance;
			Vector3 min = bounds.min, max = bounds.max;
			for (int i = 0; i < 3; i++) {
				float t1 = (min[i] - ray.origin[i]) / ray.direction[i], t2 = (max[i] - ray.origin[i]) / ray.direction[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far) return false;
			hitInfo.point = ray.origin + ray.direction * near;
			hitInfo.distance = near;
			return true;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = new Vector3(1, 1, 1);
		public override Bounds bounds => new Bounds(transform.position + center, size);
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float height = 2, radius = 0.5f;
		public override Bounds bounds => new Bounds(transform.position + center, new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius));
	}

	public class Collision {
		public Collider collider;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public void AddForce(Vector3 force) => velocity += force / mass * 0.02f;
	}

	public static class Physics {
		internal static HashSet<(Collider, Collider)> ignored = new();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = default;
			bool any = false;
			foreach (var c in Engine.Colliders())
				if ((layerMask & 1 << c.gameObject.layer) != 0 && c.Raycast(ray, out var hit, maxDistance) && (!any || hit.distance < hitInfo.distance)) {
					hitInfo = hit;
					any = true;
				}
			return any;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) {
			ignored.Add((collider1, collider2));
			ignored.Add((collider2, collider1));
		}
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer {
		public Color color = new Color(1, 1, 1);
		public Sprite sprite;
		public int sortingOrder;
		public Bounds bounds => new Bounds(transform.position, sprite.size);
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object {
		public readonly Dictionary<string, Texture> textures = new();
		public void SetTexture(string name, Texture value) => textures[name] = value;
	}

	public class Texture : Object { }
	public class AudioClip : Object { }
	public class Sprite : Object {
		public Vector2 size;
	}

	public class TextMesh : Component {
		public string text;
	}

	public class Animator : Component {
		public float speed = 1, time;
		public string state;
		public void Play(string stateName, int layer, float normalizedTime) {
			state = stateName;
			time = normalizedTime;
		}
	}

	public class AudioSource : Component {
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("[sound] " + clip.name);
	}

	// Set by the host; keys and mouse buttons count for the one frame they were pressed in.
	public static class Input {
		public static bool mousePresent;
		public static Vector3 mousePosition;
		public static readonly Dictionary<string, float> axes = new();
		public static readonly HashSet<KeyCode> keysDown = new();
		public static readonly HashSet<int> mouseButtonsDown = new();
		/// <summary>
		/// Returns the set value unsmoothed, and 0 for an unknown name; Unity smooths keyboard axes
		/// and throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetMouseButtonDown(int button) => mouseButtonsDown.Contains(button);
	}

	public static class Screen {
		public static int width = 800, height = 600;
	}

	public static class Time {
		public static float deltaTime, time;
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
		public static float Clamp01(float value) => Clamp(value, 0, 1);
		public static float Abs(float f) => Math.Abs(f);
	}

	public static class Debug {
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	// The host's side of the engine: one call runs one frame.
	public static class Engine {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public double resumeAt;
			public int frame;
		}

		internal static List<Object> doomed = new();
		static List<Routine> routines = new();
		static Dictionary<(Collider, Collider), string> contacts = new();
		static int frames;
		static double clock; // Time.time without a float's drift over many frames

		public static void Frame(float seconds) {
			Time.deltaTime = seconds;
			Time.time = (float)(clock += seconds);
			frames++;
			for (int i = 0; i < GameObject.scene.Count; i++)
				foreach (var b in Behaviours(GameObject.scene[i]).Where(b => !b.started)) {
					b.started = true;
					Send(b, "Start");
				}
			foreach (var b in GameObject.Live().SelectMany(Behaviours).Where(b => b.started).ToList()) Send(b, "Update");
			foreach (var r in routines.ToList())
				if (r.owner.destroyed || r.frame < frames && clock >= r.resumeAt) {
					routines.Remove(r);
					if (!r.owner.destroyed) Resume(r);
				}
			// No collider ever stops or pushes a body here, unlike Unity's physics.
			foreach (var body in GameObject.Live().Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null)) {
				body.velocity += Vector3.up * (-9.81f * seconds);
				body.transform.position += body.velocity * seconds;
			}
			Contacts();
			doomed.ForEach(o => o.Kill());
			doomed.Clear();
			if (SceneManager.pending is string next) {
				SceneManager.pending = null;
				GameObject.scene.Where(g => !g.kept).ToList().ForEach(g => g.Kill());
				SceneManager.activeScene = next;
				SceneManager.builders[next]();
			}
			Input.keysDown.Clear();
			Input.mouseButtonsDown.Clear();
		}

		// Runs a coroutine to its next yield; null waits a frame, WaitForSeconds its seconds.
		internal static void Resume(Routine r) {
			if (!r.body.MoveNext()) return;
			r.resumeAt = clock + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
			r.frame = frames;
			routines.Add(r);
		}

		internal static IEnumerable<Collider> Colliders() => GameObject.Live().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);

		static IEnumerable<MonoBehaviour> Behaviours(GameObject g) => g.activeSelf ? g.components.OfType<MonoBehaviour>().ToList() : Enumerable.Empty<MonoBehaviour>();

		// Overlapping bounds send trigger messages when either collider is a trigger, else collision
		// messages when either object has a Rigidbody and the pair is not ignored.
		static void Contacts() {
			var cols = Colliders().ToList();
			var now = new Dictionary<(Collider, Collider), string>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					Collider a = cols[i], b = cols[j];
					if (a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
					// Trigger messages need no Rigidbody here; Unity sends them only when at least
					// one of the two objects has one.
					if (a.isTrigger || b.isTrigger) now[(a, b)] = "OnTrigger";
					else if ((a.GetComponent<Rigidbody>() ?? b.GetComponent<Rigidbody>()) != null && !Physics.ignored.Contains((a, b))) now[(a, b)] = "OnCollision";
				}
			foreach (var p in now) Contact(p.Key, p.Value, contacts.ContainsKey(p.Key) ? "Stay" : "Enter");
			foreach (var p in contacts) if (!now.ContainsKey(p.Key)) Contact(p.Key, p.Value, "Exit");
			contacts = now;
		}

		static void Contact((Collider a, Collider b) pair, string kind, string phase) {
			bool trigger = kind == "OnTrigger";
			foreach (var b in Behaviours(pair.a.gameObject)) Send(b, kind + phase, trigger ? pair.b : new Collision { collider = pair.b });
			foreach (var b in Behaviours(pair.b.gameObject)) Send(b, kind + phase, trigger ? pair.a : new Collision { collider = pair.a });
		}

		static void Send(MonoBehaviour b, string message, object arg = null) {
			var m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// An exception from a message leaves Frame unwrapped and skips the rest of it; Unity
			// logs it and goes on.
			if (m != null && !b.destroyed && b.gameObject.activeSelf)
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
		}
	}
}

namespace UnityEngine.SceneManagement {
	// The host registers a builder for each scene; a load takes effect at the end of the frame.
	public static class SceneManager {
		public static readonly Dictionary<string, Action> builders = new();
		public static string activeScene;
		internal static string pending;
		public static void LoadScene(string sceneName) => pending = sceneName;
	}
}
