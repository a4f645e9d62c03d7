// Stand-in for the Unity engine's player loop and its static services (Application, Time, Input, Screen, Physics,
// Resources, Debug, SystemInfo). Engine is the loop that the host calls: it builds no scene itself, the host or a
// test creates the objects of a scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		static List<GameObject> objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static List<Object> toDestroy = new List<Object>();
		internal static bool inFrame;

		/// <summary>A scene asked for during the last frame, not yet built by the host (null when none).</summary>
		public static string pendingScene;
		/// <summary>Exceptions thrown by the scripts' messages; the engine logs them and goes on.</summary>
		public static List<Exception> errors = new List<Exception>();
		/// <summary>Where Resources.Load reads its files.</summary>
		public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		class Routine {
			public MonoBehaviour owner;
			public string name;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public float until;
			public Coroutine handle = new Coroutine();
			public int frame;
		}
		static int frameCount;
		static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

		/// <summary>Forgets every object and all state: a fresh start for a test.</summary>
		public static void Reset() {
			foreach(GameObject go in objects.ToArray()) if(go.transform.parent == null) DestroyNow(go);
			objects.Clear(); routines.Clear(); toDestroy.Clear(); contacts.Clear(); errors.Clear();
			pendingScene = null; inFrame = false;
			Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
			Input.Reset(); Debug.logs.Clear(); Application.urlsOpened.Clear();
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> Scene() { return objects.Where(g => !g.destroyed && !g.prefab); }

		/// <summary>Takes an object and its children out of the scene, to be used as a prefab for Instantiate.</summary>
		public static GameObject AsPrefab(GameObject go) {
			go.prefab = true;
			foreach(Transform child in go.transform.children) AsPrefab(child.gameObject);
			return go;
		}

		/// <summary>Runs one frame: pending Awake and Start, FixedUpdate, Update, coroutines, OnGUI, then Destroy and LoadLevel.</summary>
		public static void Frame(float dt) {
			inFrame = true;
			frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach(Component c in Live()) Wake(c);
			foreach(Component c in Live()) {
				if(!c.started && Runs(c)) {
					c.started = true;
					object r = Call(c, "Start");
					if(r is IEnumerator) StartCoroutine((MonoBehaviour) c, (IEnumerator) r, null);
				}
			}
			foreach(Component c in Live()) if(c.started && Runs(c)) Call(c, "FixedUpdate");
			Contacts();
			foreach(Component c in Live()) if(c.started && Runs(c)) Call(c, "Update");
			// A routine stepped already in this frame (just started) goes on in the next one.
			foreach(Routine r in routines.ToArray()) if(routines.Contains(r) && Runs(r.owner) && r.frame != frameCount) Step(r);
			GUIInput.BeginPass();
			foreach(Component c in Live()) if(c.started && Runs(c)) Call(c, "OnGUI");
			Input.EndFrame();
			Object[] queued = toDestroy.ToArray();
			toDestroy.Clear();
			foreach(Object obj in queued) DestroyNow(obj);
			if(pendingScene != null) {
				foreach(GameObject go in objects.ToArray()) if(go.transform.parent == null && !go.keep && !go.prefab) DestroyNow(go);
			}
			inFrame = false;
		}

		// Trigger contacts between the box colliders of active objects (every layer meets every layer): OnTriggerEnter
		// on the first frame a pair overlaps, OnTriggerStay on the later ones, OnTriggerExit when it stops, sent to
		// both objects, each given the other's collider.
		static void Contacts() {
			var boxes = new List<(BoxCollider box, Vector3 c, Vector3 h)>();
			foreach(GameObject go in Scene()) {
				BoxCollider box = go.GetComponent<BoxCollider>();
				if(box == null || !Runs(box)) continue;
				Vector3 c, h;
				Physics.WorldBox(box, out c, out h);
				boxes.Add((box, c, h));
			}
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for(int i = 0; i < boxes.Count; i++) {
				for(int j = i + 1; j < boxes.Count; j++) {
					Vector3 d = boxes[i].c - boxes[j].c, h = boxes[i].h + boxes[j].h;
					if(Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z) now.Add((boxes[i].box, boxes[j].box));
				}
			}
			foreach(var pair in now) Touch(pair.Item1, pair.Item2, contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach(var pair in contacts) if(!now.Contains(pair)) Touch(pair.Item1, pair.Item2, "OnTriggerExit");
			contacts = now;
		}

		// A contact whose colliders are still in the scene reaches both, even when the first one's script takes one away.
		static void Touch(BoxCollider a, BoxCollider b, string message) {
			if(!Runs(a) || !Runs(b)) return;
			Send(a.gameObject, message, b);
			Send(b.gameObject, message, a);
		}

		/// <summary>Runs frames until the time has passed.</summary>
		public static void Run(float seconds, float dt = 1f / 30f) {
			for(float t = 0; t < seconds; t += dt) Frame(dt);
		}

		/// <summary>The scene that the scripts asked for, taken by the host that builds it (null when none).</summary>
		public static string TakeScene() { string s = pendingScene; pendingScene = null; return s; }

		static List<Component> Live() { return Scene().SelectMany(g => g.components).ToList(); }
		static bool Runs(Component c) {
			return !c.destroyed && !c.owner.destroyed && c.owner.active && (!(c is Behaviour) || ((Behaviour) c).enabled);
		}

		internal static void Wake(Component c) {
			if(c.awoken || !c.owner.active || c.owner.prefab) return;
			c.awoken = true;
			Call(c, "Awake");
			if(!(c is Behaviour) || ((Behaviour) c).enabled) Call(c, "OnEnable");
		}

		internal static void InitFields(Component c) {
			// The engine's serializer never leaves a public list, array or string null.
			foreach(FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if(f.GetValue(c) != null) continue;
				if(f.FieldType == typeof(string)) f.SetValue(c, "");
				else if(f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, object arg) {
			string key = type.FullName + "." + name + "." + (arg == null ? "" : arg.GetType().FullName);
			MethodInfo found;
			if(methods.TryGetValue(key, out found)) return found;
			for(Type t = type; t != null && found == null; t = t.BaseType) {
				foreach(MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					if(m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if(ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { found = m; break; }
					if(ps.Length == 0) found = m;
				}
			}
			return methods[key] = found;
		}

		internal static object Call(Component c, string name) {
			MethodInfo m = FindMethod(c.GetType(), name, null);
			return m == null || m.GetParameters().Length > 0 ? null : Invoke(c, m, null);
		}

		static object Invoke(Component c, MethodInfo m, object arg) {
			try {
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch(TargetInvocationException e) {
				errors.Add(e.InnerException);
				Debug.LogError(e.InnerException.ToString());
				return null;
			}
		}

		internal static bool Send(GameObject go, string name, object arg) {
			bool received = false;
			foreach(Component c in go.components.ToArray()) {
				if(!(c is MonoBehaviour)) continue;
				MethodInfo m = FindMethod(c.GetType(), name, arg);
				if(m == null) continue;
				received = true;
				object r = Invoke(c, m, arg);
				if(r is IEnumerator) StartCoroutine((MonoBehaviour) c, (IEnumerator) r, null);
			}
			return received;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name) {
			Routine r = new Routine { owner = owner, name = name, frame = frameCount };
			r.stack.Push(routine);
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		internal static void StopCoroutines(Component owner, string name = null) {
			foreach(Routine r in routines.ToArray()) {
				if(r.owner == owner && (name == null || r.name == name)) {
					routines.Remove(r);
					r.handle.done = true;
				}
			}
		}

		static void Step(Routine r) {
			if(r.wait is WaitForSeconds && Time.time < r.until) return;
			if(r.wait is Coroutine && !((Coroutine) r.wait).done) return;
			if(r.wait is WWW && !((WWW) r.wait).isDone) return;
			r.wait = null;
			while(r.stack.Count > 0) {
				IEnumerator top = r.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch(Exception e) {
					errors.Add(e);
					Debug.LogError(e.ToString());
					more = false;
					r.stack.Clear();
					break;
				}
				if(!more) { r.stack.Pop(); continue; }
				object y = top.Current;
				if(y is IEnumerator) { r.stack.Push((IEnumerator) y); continue; }
				r.wait = y;
				if(y is WaitForSeconds) r.until = Time.time + ((WaitForSeconds) y).seconds;
				if(y is Coroutine && ((Coroutine) y).done) continue;
				return;
			}
			routines.Remove(r);
			r.handle.done = true;
		}

		internal static void QueueDestroy(Object obj) { toDestroy.Add(obj); }

		static void DestroyNow(Object obj) {
			if(obj.destroyed) return;
			if(obj is Component) {
				Component c = (Component) obj;
				if(c is Transform) return;
				Retire(c);
				c.owner.components.Remove(c);
				return;
			}
			GameObject go = (GameObject) obj;
			foreach(Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach(Component c in go.components) Retire(c);
			if(go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Retire(Component c) {
			if(c.awoken && Runs(c)) Call(c, "OnDisable");
			StopCoroutines(c);
			c.destroyed = true;
		}

		/// <summary>Instantiate: copies an object with its children and components; references into the copied
		/// hierarchy point at the copies; Awake runs at once.</summary>
		internal static GameObject Clone(GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			foreach(var pair in map) {
				if(!(pair.Key is Component) || pair.Key is Transform) continue;
				foreach(FieldInfo f in Fields(pair.Key.GetType())) f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
				if(pair.Key is Renderer) ((Renderer) pair.Value).material = new Material(((Renderer) pair.Key).material);
			}
			copy.name = original.name + "(Clone)";
			bool was = inFrame;
			inFrame = true;
			foreach(var pair in map) if(pair.Value is Component) Wake((Component) pair.Value);
			inFrame = was;
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(original.name) { tag = original.tag, layer = original.layer, isActive = original.isActive };
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			go.transform.rot = original.transform.rot;
			foreach(Component c in original.components) {
				if(c is Transform) continue;
				Component n = (Component) Activator.CreateInstance(c.GetType());
				n.owner = go;
				go.components.Add(n);
				map[c] = n;
				if(c is Behaviour) ((Behaviour) n).enabled = ((Behaviour) c).enabled;
			}
			foreach(Transform child in original.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static IEnumerable<FieldInfo> Fields(Type type) {
			for(Type t = type; t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
				foreach(FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if(Serialized(f.FieldType)) yield return f;
		}

		// What the engine's serializer copies: plain values, strings, engine objects, one-dimensional arrays and lists
		// of those, and the game's own [Serializable] classes; other fields keep the copy's initial value.
		static bool Serialized(Type t) {
			if(t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if(t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map) {
			if(v is Object) { Object o; return map.TryGetValue((Object) v, out o) ? o : v; }
			if(v is Array) {
				Array a = (Array) ((Array) v).Clone();
				for(int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			if(v is IList && v.GetType().IsGenericType) {
				IList l = (IList) Activator.CreateInstance(v.GetType());
				foreach(object e in (IList) v) l.Add(CopyValue(e, map));
				return l;
			}
			if(v == null || v is string || v.GetType().IsValueType) return v;
			object c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(v, null);
			foreach(FieldInfo f in v.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) f.SetValue(c, CopyValue(f.GetValue(v), map));
			return c;
		}
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }
	public enum SystemLanguage { English }

	public static class Application {
		public static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>Addresses given to OpenURL, in order.</summary>
		public static List<string> urlsOpened = new List<string>();

		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
		public static void OpenURL(string url) { urlsOpened.Add(url); }
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return deltaTime; } }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Screen {
		public static int width = 720;
		public static int height = 1280;
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier = "stand-in-device";
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Moved }

	public struct Touch {
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>Input state that the host sets before a frame; the "down" states last one frame.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static List<Touch> touches = new List<Touch>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<string> buttonsHeld = new HashSet<string>();
		public static HashSet<string> buttonsDown = new HashSet<string>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool[] mouseDown = new bool[3];

		/// <summary>A left click at a screen point during the next frame; it raises "Fire1" as a touch does.</summary>
		public static void Click(float x, float y) { mousePosition = new Vector3(x, y, 0); mouseDown[0] = true; buttonsDown.Add("Fire1"); }

		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetButton(string buttonName) { return buttonsHeld.Contains(buttonName) || buttonsDown.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void EndFrame() { mouseDown = new bool[3]; buttonsDown.Clear(); keysDown.Clear(); GUIInput.click = null; GUIInput.typed = null; }
		internal static void Reset() {
			EndFrame(); mousePosition = acceleration = new Vector3(0, 0, 0); touches.Clear(); axes.Clear(); buttonsHeld.Clear();
		}
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, -1); }
		/// <summary>Tests the ray against the box colliders of active objects (rotation left aside); the nearest wins.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			float best = distance;
			bool hit = false;
			foreach(GameObject go in Engine.Scene()) {
				BoxCollider box = go.GetComponent<BoxCollider>();
				if(!go.active || box == null || (layerMask & (1 << go.layer)) == 0) continue;
				Vector3 c, h;
				WorldBox(box, out c, out h);
				float near = 0, far = best;
				if(!Slab(ray.origin.x, ray.direction.x, c.x, h.x, ref near, ref far)) continue;
				if(!Slab(ray.origin.y, ray.direction.y, c.y, h.y, ref near, ref far)) continue;
				if(!Slab(ray.origin.z, ray.direction.z, c.z, h.z, ref near, ref far)) continue;
				best = near;
				hit = true;
				hitInfo = new RaycastHit { collider = box };
			}
			return hit;
		}

		/// <summary>The center and half size (positive) of a box collider in the world: the scale of the object and its parents, its center and size.</summary>
		internal static void WorldBox(BoxCollider box, out Vector3 center, out Vector3 half) {
			Transform t = box.gameObject.transform;
			Vector3 s = t.localScale;
			for(Transform p = t.parent; p != null; p = p.parent) s = Vector3.Scale(p.localScale, s);
			center = t.position + Vector3.Scale(s, box.center);
			Vector3 size = Vector3.Scale(s, box.size) * 0.5f;
			half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z));
		}

		static bool Slab(float o, float d, float c, float h, ref float near, ref float far) {
			if(d == 0) return o >= c - h && o <= c + h;
			float t1 = (c - h - o) / d, t2 = (c + h - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}

	public static class Resources {
		/// <summary>A data file under Resources/ comes back as a TextAsset; missing art as a blank placeholder of its kind.</summary>
		public static Object Load(string path) {
			string dir = Path.GetDirectoryName(Path.Combine(Engine.resourcesPath, path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if(file != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			string name = Path.GetFileName(path);
			if(path.StartsWith("Audio/")) return new AudioClip { name = name };
			if(path.Contains("GUISkin") || path.StartsWith("GUI/")) return new GUISkin { name = name };
			if(path.StartsWith("Fonts/")) return new Material((Shader) null) { name = name };
			if(path.StartsWith("Textures/") || path.Contains("/Textures/") || path.StartsWith("PlatformResources/")) return new Texture2D(64, 64) { name = name };
			return null;
		}
		public static T[] LoadAll<T>(string path) where T : Object {
			string dir = Path.Combine(Engine.resourcesPath, path);
			return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(f => Load(path + "/" + Path.GetFileNameWithoutExtension(f))).OfType<T>().ToArray() : new T[0];
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Debug {
		/// <summary>What the scripts logged, in order.</summary>
		public static List<string> logs = new List<string>();
		public static void Log(object message) { logs.Add(message + ""); }
		public static void LogWarning(object message) { logs.Add("warning: " + message); }
		public static void LogError(object message) { logs.Add("error: " + message); }
	}
}
