// Stands in for Unity's scene objects: Object, GameObject, Component, Transform, MonoBehaviour, Resources, assets.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { EngineHost.Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { EngineHost.Destroy(obj, t); }
		public static GameObject Instantiate(GameObject original) { return EngineHost.Instantiate(original); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; private set; }
		public bool activeSelf { get; internal set; }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			Attach(transform);
			EngineHost.objects.Add(this);
		}

		internal void Attach(Component c) { c.go = this; components.Add(c); }

		public void SetActive(bool value)
		{
			activeSelf = value;
			// Activation only runs Awake for behaviours not yet awoken; Unity also calls OnEnable
			// on each activation and OnDisable on deactivation.
			if (value) EngineHost.Wake(this);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)System.Activator.CreateInstance(typeof(T), true);
			Attach(c);
			if (activeInHierarchy) EngineHost.Wake(this);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T t) list.Add(t);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, list, includeInactive);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Transform : Component
	{
		public Vector3 localPosition, localEulerAngles;
		public Vector3 localScale = Vector3.one;
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		/// <summary>
		/// Local position, scale and angles stay as they are; Unity's SetParent(parent) keeps the
		/// world position instead and changes the local values.
		/// </summary>
		public void SetParent(Transform p)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 position {
			// Rotation is ignored; Unity's position also applies the parents' rotation.
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(localPosition, _parent.lossyScale); }
			set {
				if (_parent == null) { localPosition = value; return; }
				Vector3 d = value - _parent.position, s = _parent.lossyScale;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { EngineHost.Invoke(this, methodName, time); }
		public static void print(object message) { System.Console.WriteLine(message); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal int frame;
		internal double until;
		internal Coroutine waitFor;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class AddComponentMenu : System.Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> entries = new Dictionary<string, Object>();
		public static Object Load(string path)
		{
			Object o;
			return entries.TryGetValue(path, out o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object
		{
			Object o;
			if (entries.TryGetValue(path, out o)) return o as T;
			// A path with nothing registered gets a new empty AudioClip or Texture2D, stored under
			// that path; Unity's Resources.Load returns null when no asset is there.
			if (typeof(T) == typeof(AudioClip)) o = new AudioClip();
			else if (typeof(Texture).IsAssignableFrom(typeof(T))) o = new Texture2D();
			else return null;
			o.name = path;
			entries[path] = o;
			return (T)o;
		}
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// Nothing is played here, unlike Unity.
		/// </summary>
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}
}
