// Stands in for Unity's player loop and Time; EngineHost is the host's part (not Unity API) that drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		/// <summary>
		/// A fixed 0.02 seconds per frame times timeScale; Unity reports the measured time of the
		/// last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f * timeScale; } }
	}

	public static class EngineHost
	{
		const double Eps = 1e-5;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		static readonly List<(Object obj, double due)> timedDestroys = new List<(Object, double)>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static double time;
		static int frame;
		static bool inFrame;

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Run(float seconds) { Step((int)Math.Ceiling(seconds / 0.02 - Eps)); }

		public static void RegisterResource(string path, Object obj) { Resources.entries[path] = obj; }

		public static void Reset()
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			timedDestroys.Clear();
			pendingDestroys.Clear();
			Resources.entries.Clear();
			time = 0;
			frame = 0;
			inFrame = false;
			Time.timeScale = 1;
		}

		static void Frame()
		{
			frame++;
			time += 0.02 * Time.timeScale;
			inFrame = true;
			List<MonoBehaviour> mbs = new List<MonoBehaviour>();
			foreach (GameObject go in objects) mbs.AddRange(go.components.OfType<MonoBehaviour>());
			foreach (MonoBehaviour mb in mbs) {
				if (Live(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
			}
			// FixedUpdate runs exactly once per frame and LateUpdate is never called; Unity runs
			// FixedUpdate on its own fixed timestep, zero or more times a frame, and calls
			// LateUpdate after Update.
			foreach (MonoBehaviour mb in mbs) if (Live(mb) && mb.started) Call(mb, "FixedUpdate");
			foreach (MonoBehaviour mb in mbs) if (Live(mb) && mb.started) Call(mb, "Update");
			RunCoroutines(false);
			RunCoroutines(true);
			foreach (var iv in invokes.ToArray()) {
				if (time + Eps < iv.due) continue;
				invokes.Remove(iv);
				if (iv.mb != null) Call(iv.mb, iv.method);
			}
			foreach (var td in timedDestroys.ToArray()) {
				if (time + Eps < td.due) continue;
				timedDestroys.Remove(td);
				pendingDestroys.Add(td.obj);
			}
			foreach (Object o in pendingDestroys.ToArray()) DestroyNow(o);
			pendingDestroys.Clear();
			inFrame = false;
		}

		static bool Live(MonoBehaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name, argc), out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return methods[(type, name, argc)] = m;
		}

		internal static void Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m != null) m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void Wake(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			}
			foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
		}

		internal static void Invoke(MonoBehaviour mb, string method, float delay) { invokes.Add((mb, method, time + delay)); }

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			// Outside a stepped frame the object is destroyed at once; Unity's Destroy always
			// waits until the end of the current frame.
			if (t > 0) timedDestroys.Add((obj, time + t));
			else if (inFrame) pendingDestroys.Add(obj);
			else DestroyNow(obj);
		}

		/// <summary>
		/// No OnDisable or OnDestroy is called here, unlike Unity.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				go.transform.SetParent(null);
				foreach (Component c in go.components) c.destroyed = true;
				objects.Remove(go);
			} else if (obj is Component c) {
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Console.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			Advance(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (c.endOfFrame == endOfFrame && c.frame <= frame && time + Eps >= c.until && (c.waitFor == null || c.waitFor.done)) Advance(c);
				if (c.done) coroutines.Remove(c);
			}
		}

		static void Advance(Coroutine c)
		{
			c.waitFor = null;
			c.until = 0;
			c.endOfFrame = false;
			while (true) {
				IEnumerator top = c.stack.Peek();
				if (!top.MoveNext()) {
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.frame = frame + 1;
				if (y is WaitForSeconds w) c.until = time + w.seconds;
				else if (y is WaitForEndOfFrame) { c.endOfFrame = true; if (inFrame) c.frame = frame; }
				else if (y is Coroutine co) c.waitFor = co;
				return;
			}
		}

		internal static GameObject Instantiate(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject root = Clone(original, null, map, sources);
			root.name = original.name + "(Clone)";
			foreach (Component src in sources) {
				// Only public fields are copied, arrays and List<T> into new ones with remapped
				// elements; Unity copies its serialized fields instead, including private ones
				// marked SerializeField, and skips public fields of types it cannot serialize.
				foreach (FieldInfo f in src.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					if (!f.IsInitOnly) f.SetValue(map[src], Remap(f.GetValue(src), map));
				}
			}
			Wake(root);
			return root;
		}

		static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name);
			go.activeSelf = src.activeSelf;
			go.transform.SetParent(parent);
			map[src] = go;
			foreach (Component c in src.components) {
				Component copy = go.transform;
				if (!(c is Transform)) {
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(copy);
				}
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in src.transform.children) Clone(child.gameObject, go.transform, map, sources);
			return go;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object copy;
			if (v is Object o) return map.TryGetValue(o, out copy) ? copy : o;
			if (v is Array a) {
				Array b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in (IList)v) n.Add(Remap(x, map));
				return n;
			}
			return v;
		}
	}
}
