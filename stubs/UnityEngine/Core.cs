// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, MonoBehaviour and the
// plain asset types). Written from what the scripts in src/ call; no renderer or audio: those keep their values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		string objName = "";
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object) a == null || a.destroyed, bNull = (object) b == null || b.destroyed;
			if(aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { if((object) obj != null) Engine.QueueDestroy(obj); }
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if(go != null) go.transform.Root().gameObject.keep = true;
		}
		public static Object[] FindSceneObjectsOfType(Type type) {
			return Engine.Scene().Where(g => g.active).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).Cast<Object>().ToArray();
		}
		public static Object Instantiate(Object original) {
			if(original is GameObject) return Engine.Clone((GameObject) original);
			if(original is Component) {
				Component c = (Component) original;
				GameObject copy = Engine.Clone(c.gameObject);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			// Any other object comes back itself, not copied, unlike Unity, which clones it (a
			// material, for instance).
			return original;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool isActive = true, keep, prefab;
		public string tag = "Untagged";
		public int layer;

		/// <summary>
		/// The default name is "GameObject", unlike Unity, which names an object made without a
		/// name "New Game Object".
		/// </summary>
		public GameObject() : this("GameObject") { }
		public GameObject(string name) {
			this.name = name;
			AddComponent(typeof(Transform));
			Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform) components[0]; } }
		/// <summary>
		/// A missing Renderer is added on first use, unlike Unity, where this property gives null
		/// when the object has none.
		/// </summary>
		public Renderer renderer { get { return GetComponent<Renderer>() ?? AddComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public bool active {
			get { return isActive; }
			set {
				if(isActive == value) return;
				isActive = value;
				foreach(Component c in components.ToArray()) {
					// A component woken here gets its OnEnable from Wake.
					bool awoken = c.awoken;
					if(value) Engine.Wake(c);
					else Engine.StopCoroutines(c);
					if(c is Behaviour && ((Behaviour) c).enabled && awoken) Engine.Call(c, value ? "OnEnable" : "OnDisable");
				}
			}
		}
		public void SetActiveRecursively(bool state) {
			active = state;
			foreach(Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			foreach(RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if(GetComponent(req.requiredType) == null) AddComponent(req.requiredType);
			Component c = (Component) Activator.CreateInstance(type);
			c.owner = this;
			components.Add(c);
			Engine.InitFields(c);
			if(Engine.inFrame) Engine.Wake(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() where T : class { return GetComponentsInChildren<T>().FirstOrDefault(); }
		/// <summary>
		/// Inactive children are searched too, unlike Unity, whose default leaves out inactive
		/// objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : class {
			List<T> found = new List<T>(components.OfType<T>());
			foreach(Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if(!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			for(Transform t = transform; t != null; t = t.parent) received |= Engine.Send(t.gameObject, methodName, value);
			if(!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) {
			// The name is matched whole, so "A/B" is not read as a path as Unity reads it.
			return Engine.Scene().FirstOrDefault(g => g.active && g.name == name);
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			return Engine.Scene().FirstOrDefault(g => g.active && g.tag == tag);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.Scene().Where(g => g.active && g.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		internal GameObject owner;
		internal bool awoken, started;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Renderer renderer { get { return owner.renderer; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return owner.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { owner.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { owner.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if(isEnabled == value) return;
				isEnabled = value;
				if(awoken && owner.active) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value);
			IEnumerator routine = (IEnumerator) m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 local, scale = new Vector3(1, 1, 1);
		internal System.Numerics.Quaternion rot = System.Numerics.Quaternion.Identity;

		internal Transform Root() { return parentTransform == null ? this : parentTransform.Root(); }

		public Transform parent {
			get { return parentTransform; }
			// Only the world position is kept on a change of parent; local rotation and scale
			// stay, so their world values change, unlike Unity, which keeps all three.
			set {
				Vector3 world = position;
				if(parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null) value.children.Add(this);
				position = world;
			}
		}

		Vector3 lossyScale { get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); } }

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Vector3 position {
			// The parents' rotations are left out, unlike Unity, where they also turn the local
			// offset.
			get { return parentTransform == null ? local : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, local); }
			set {
				if(parentTransform == null) { local = value; return; }
				Vector3 d = value - parentTransform.position, s = parentTransform.lossyScale;
				local = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}

		System.Numerics.Quaternion worldRot { get { return parentTransform == null ? rot : parentTransform.worldRot * rot; } }
		public Quaternion rotation { get { System.Numerics.Quaternion q = worldRot; return new Quaternion(q.X, q.Y, q.Z, q.W); } }
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set {
				System.Numerics.Quaternion q = Euler(value.x, value.y, value.z);
				rot = parentTransform == null ? q : System.Numerics.Quaternion.Inverse(parentTransform.worldRot) * q;
			}
		}
		Vector3 Apply(Vector3 v) {
			System.Numerics.Vector3 r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), worldRot);
			return new Vector3(r.X, r.Y, r.Z);
		}
		public Vector3 up { get { return Apply(new Vector3(0, 1, 0)); } }
		public Vector3 right { get { return Apply(new Vector3(1, 0, 0)); } }

		static System.Numerics.Quaternion AxisAngle(Vector3 axis, float angle) {
			return System.Numerics.Quaternion.CreateFromAxisAngle(System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(axis.x, axis.y, axis.z)), angle * (float) Math.PI / 180f);
		}
		// Rotated about z, then x, then y.
		static System.Numerics.Quaternion Euler(float x, float y, float z) {
			return AxisAngle(new Vector3(0, 1, 0), y) * AxisAngle(new Vector3(1, 0, 0), x) * AxisAngle(new Vector3(0, 0, 1), z);
		}
		public void Rotate(float x, float y, float z) { rot = rot * Euler(x, y, z); }
		public void Rotate(Vector3 axis, float angle) { rot = rot * AxisAngle(axis, angle); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			System.Numerics.Quaternion q = AxisAngle(axis, angle);
			Vector3 d = position - point;
			System.Numerics.Vector3 r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(d.x, d.y, d.z), q);
			position = point + new Vector3(r.X, r.Y, r.Z);
			rot = q * rot;
		}
		public void LookAt(Vector3 target, Vector3 worldUp) {
			Vector3 f = target - position;
			if(f.sqrMagnitude == 0) return;
			System.Numerics.Matrix4x4 m = System.Numerics.Matrix4x4.CreateWorld(System.Numerics.Vector3.Zero,
				-new System.Numerics.Vector3(f.x, f.y, f.z), new System.Numerics.Vector3(worldUp.x, worldUp.y, worldUp.z));
			rot = System.Numerics.Quaternion.CreateFromRotationMatrix(m);
		}

		public Transform FindChild(string name) {
			Transform t = this;
			foreach(string part in name.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if(t == null) return null;
			}
			return t;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type requiredType;
		public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Collider : Component { }

	public class BoxCollider : Collider {
		public Vector3 center = new Vector3(0, 0, 0), size = new Vector3(1, 1, 1);
	}

	public class Renderer : Component {
		Material mat;
		public bool enabled = true;
		public Material material { get { return mat ?? (mat = new Material((Shader) null)); } set { mat = value; } }
	}

	public class Shader : Object {
		/// <summary>
		/// Any name gives a new shader, unlike Unity, which gives null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		Dictionary<string, object> values = new Dictionary<string, object>();
		public Material(Shader shader) { }
		public Material(Material source) { values = new Dictionary<string, object>(source.values); }

		T Get<T>(string key) { object v; return values.TryGetValue(key, out v) ? (T) v : default(T); }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }
		public void SetTexture(string propertyName, Texture texture) { values[propertyName] = texture; }
		public Color GetColor(string propertyName) { return values.ContainsKey(propertyName) ? Get<Color>(propertyName) : Color.white; }
		public void SetColor(string propertyName, Color color) { values[propertyName] = color; }
		public Vector2 GetTextureOffset(string propertyName) { return Get<Vector2>(propertyName + "_offset"); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { values[propertyName + "_offset"] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { values[propertyName + "_scale"] = scale; }
	}

	public class Texture : Object {
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Nothing is decoded and the size stays the same; any non-empty data gives true, unlike
		/// Unity, which decodes PNG or JPG data, resizes the texture and returns false on bad data.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// No sound plays and isPlaying stays true until Stop, unlike Unity, where it turns false
		/// when a clip that does not loop ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class Camera : Behaviour {
		public float orthographicSize = 10f;

		public static Camera main { get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); } }
		public static Camera mainCamera { get { return main; } }

		// A plain orthographic mapping: the screen's height spans 2 * orthographicSize world units around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			// The camera's rotation and projection setting are ignored, unlike Unity, which uses
			// both.
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1)); }
	}

	public class Coroutine {
		internal bool done;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation { }
}
