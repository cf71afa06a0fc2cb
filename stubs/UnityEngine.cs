// A plain stand-in of the Unity engine, not Unity itself: the objects, components and frame loop
// that the scripts of src/ call, with the behaviour they rely on. host/ drives it through SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {}

	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";
		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool isNull(Object o) { return o is null || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !isNull(o); }
		public static bool operator ==(Object a, Object b) { return isNull(a) || isNull(b) ? isNull(a) && isNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Only a GameObject can be cloned here and the rotation is ignored; Unity also clones from
		/// a component, returning the clone's matching component.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.instantiate((GameObject)original, position); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static void Destroy(Object obj) { Engine.s_toDestroy.Add(obj); }

		public static Object FindObjectOfType(Type type)
		{
			return Engine.s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject() : this("New Game Object") {}
		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here; in Unity a plain new GameObject gets a
			// Transform.
			transform = new RectTransform();
			attach(transform);
			Engine.s_objects.Add(this);
		}

		internal void attach(Component c) { c.gameObject = this; m_components.Add(c); }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			m_active = value;
			Engine.changed(this, was);
		}

		public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			attach(c);
			Engine.added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>
		/// A method no behaviour has is ignored here; Unity by default logs an error when no
		/// receiver is found.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var b in m_components.OfType<MonoBehaviour>().ToArray())
			{
				Engine.call(b, methodName, value == null ? new object[0] : new[] { value });
			}
		}

		/// <summary>
		/// A name with slashes is matched whole here; Unity treats it as a path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return Engine.s_objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
		/// <summary>
		/// An undefined tag gives an empty array here, unlike Unity, which throws; setting such a
		/// tag is not checked either, where Unity also throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.s_objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Engine.walk(gameObject, includeInactive, g => found.AddRange(g.m_components.OfType<T>()));
			return found.ToArray();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled here runs no OnEnable or OnDisable, unlike Unity, which runs them on
		/// each change.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awake, m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Engine.call(this, methodName, new object[0])); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public int childCount { get { return m_children.Count; } }
		public Vector3 position
		{
			// Parent scale and rotation are ignored here; Unity's world position applies them.
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		/// <summary>
		/// The local position is kept, so the world position moves with the new parent; Unity's
		/// SetParent(parent) keeps the world position instead.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			bool was = gameObject.activeInHierarchy;
			attachTo(newParent);
			Engine.changed(gameObject, was);
		}
		internal void attachTo(Transform newParent)
		{
			m_parent?.m_children.Remove(this);
			m_parent = newParent;
			newParent?.m_children.Add(this);
		}

		public Transform GetChild(int index) { return m_children[index]; }
		public Transform FindChild(string name) { return m_children.FirstOrDefault(c => c.name == name); }
		public void SetAsFirstSibling() { m_parent.m_children.Remove(this); m_parent.m_children.Insert(0, this); }
		public void SetAsLastSibling() { m_parent.m_children.Remove(this); m_parent.m_children.Add(this); }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class YieldInstruction {}
	public sealed class Coroutine : YieldInstruction {}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
	}

	// The engine's own state and loop: creation order, Awake before Start, deferred Destroy, coroutines.
	static class Engine
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Object> s_toDestroy = new List<Object>();
		static readonly List<MonoBehaviour> s_toStart = new List<MonoBehaviour>();
		static readonly List<routine> s_routines = new List<routine>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static bool s_loaded;
		internal static float s_time;

		sealed class routine { public MonoBehaviour owner; public IEnumerator steps; public float due; }

		internal static void walk(GameObject g, bool includeInactive, Action<GameObject> visit)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			visit(g);
			foreach (var c in g.transform.m_children.ToArray()) walk(c.gameObject, includeInactive, visit);
		}

		// Calls a method by name, private ones too, as SendMessage does; an exception is logged and the loop goes on.
		internal static object call(object target, string name, object[] args)
		{
			var type = target.GetType();
			if (!s_methods.TryGetValue((type, name), out var found))
			{
				var all = new List<MethodInfo>();
				for (var t = type; t != null; t = t.BaseType)
				{
					all.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				}
				s_methods[(type, name)] = found = all.ToArray();
			}
			var method = found.Where(m => m.GetParameters().Length <= args.Length).OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
			if (method == null) return null;
			try
			{
				return method.Invoke(target, args.Take(method.GetParameters().Length).ToArray());
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static void enable(MonoBehaviour b)
		{
			// A disabled behaviour gets no Awake here; Unity calls Awake on an active object's
			// scripts even when they are disabled.
			if (!b.enabled || b.m_destroyed) return;
			if (!b.m_awake)
			{
				b.m_awake = true;
				call(b, "Awake", new object[0]);
			}
			call(b, "OnEnable", new object[0]);
			if (!b.m_started && !s_toStart.Contains(b)) s_toStart.Add(b);
		}

		static void wake(GameObject g)
		{
			foreach (var b in g.m_components.OfType<MonoBehaviour>().ToArray()) enable(b);
			foreach (var c in g.transform.m_children.ToArray()) if (c.gameObject.m_active) wake(c.gameObject);
		}

		static void sleep(GameObject g)
		{
			foreach (var b in g.m_components.OfType<MonoBehaviour>().ToArray()) if (b.enabled) call(b, "OnDisable", new object[0]);
			foreach (var c in g.transform.m_children.ToArray()) if (c.gameObject.m_active) sleep(c.gameObject);
		}

		internal static void changed(GameObject g, bool was)
		{
			if (!s_loaded || was == g.activeInHierarchy) return;
			if (was) sleep(g);
			else wake(g);
		}

		internal static void added(Component c)
		{
			if (s_loaded && c is MonoBehaviour b && c.gameObject.activeInHierarchy) enable(b);
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			var r = new routine { owner = owner, steps = steps };
			if (advance(r)) s_routines.Add(r);
			return new Coroutine();
		}

		static bool advance(routine r)
		{
			try
			{
				if (!r.steps.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
			// Anything but WaitForSeconds resumes at the next step, a yielded Coroutine included,
			// which Unity would wait on until it finished.
			r.due = s_time + (r.steps.Current is WaitForSeconds w ? w.m_seconds : 1e-6f);
			return true;
		}

		// Instantiate as Unity does it: the whole hierarchy with its components, field values copied,
		// references into the cloned hierarchy pointed at the clones, [Serializable] classes copied by value.
		internal static GameObject instantiate(GameObject original, Vector3 position)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = cloneTree(original, null, map);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = position;
			foreach (var pair in map.ToArray())
			{
				if (pair.Key is Component c && !(c is Transform)) copyFields(c, pair.Value, map);
			}
			if (s_loaded && root.activeInHierarchy) wake(root);
			return root;
		}

		static GameObject cloneTree(GameObject g, Transform parent, Dictionary<object, object> map)
		{
			var n = new GameObject(g.name) { tag = g.tag, m_active = g.m_active };
			map[g] = n;
			map[g.transform] = n.transform;
			n.transform.attachTo(parent);
			n.transform.localPosition = g.transform.localPosition;
			n.transform.localScale = g.transform.localScale;
			((RectTransform)n.transform).sizeDelta = ((RectTransform)g.transform).sizeDelta;
			foreach (var c in g.m_components.Where(c => !(c is Transform)))
			{
				var k = (Component)Activator.CreateInstance(c.GetType(), true);
				n.attach(k);
				map[c] = k;
			}
			foreach (var c in g.transform.m_children) cloneTree(c.gameObject, n.transform, map);
			return n;
		}

		static void copyFields(object from, object to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != typeof(Object) && t != null; t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour) || t == typeof(Component)) continue;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every field is copied, private ones without [SerializeField] included;
					// Unity's Instantiate copies only serialized fields and leaves the rest as the
					// constructor set them.
					f.SetValue(to, copy(f.GetValue(from), map));
				}
			}
		}

		static object copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Object) return v;
			if (v is Array a)
			{
				var n = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) n.SetValue(copy(a.GetValue(i), map), i);
				return n;
			}
			if ((v.GetType().Attributes & TypeAttributes.Serializable) == 0) return v;
			var o = RuntimeHelpers.GetUninitializedObject(v.GetType());
			map[v] = o;
			copyFields(v, o, map);
			return o;
		}

		/// <summary>
		/// No OnDestroy is called here, and a destroyed component gets no OnDisable either; Unity
		/// calls both.
		/// </summary>
		static void destroy(Object o)
		{
			if (o.m_destroyed) return;
			if (o is GameObject g)
			{
				if (s_loaded && g.activeInHierarchy) sleep(g);
				g.transform.attachTo(null);
				walk(g, true, x =>
				{
					x.m_destroyed = true;
					x.m_components.ForEach(c => c.m_destroyed = true);
					s_objects.Remove(x);
				});
			}
			else if (o is Component c)
			{
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
			}
		}

		internal static void load()
		{
			s_loaded = true;
			foreach (var g in s_objects.ToArray()) if (g.transform.parent == null && g.m_active) wake(g);
		}

		internal static void step(float seconds)
		{
			s_time += seconds;
			for (int i = 0; i < s_toStart.Count; i++)
			{
				var b = s_toStart[i];
				if (b.m_destroyed || (b.enabled && b.gameObject.activeInHierarchy))
				{
					s_toStart.RemoveAt(i--);
					if (b.m_destroyed) continue;
					b.m_started = true;
					call(b, "Start", new object[0]);
				}
			}
			foreach (var b in s_objects.ToArray().SelectMany(g => g.m_components.OfType<MonoBehaviour>().ToArray()))
			{
				if (b.m_started && b.enabled && b.gameObject.activeInHierarchy) call(b, "Update", new object[0]);
			}
			foreach (var r in s_routines.ToArray())
			{
				// A destroyed behaviour on a still active object keeps its coroutines running
				// here; Unity stops them when the behaviour is destroyed.
				if (!r.owner.gameObject.activeInHierarchy) s_routines.Remove(r);
				else if (s_time >= r.due && !advance(r)) s_routines.Remove(r);
			}
			foreach (var o in s_toDestroy.ToArray()) destroy(o);
			s_toDestroy.Clear();
			Input.touches = new Touch[0];
			Input.s_keyDown = KeyCode.None;
		}

		internal static void clear()
		{
			s_loaded = false;
			foreach (var g in s_objects.ToArray()) destroy(g);
			s_toStart.Clear();
			s_routines.Clear();
			s_toDestroy.Clear();
			s_time = 0f;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// The frame loop for host/: load the built scene, step one frame, clear it all away.
	public static class SceneManager
	{
		public static void Load() { Engine.load(); }
		public static void Step(float seconds) { Engine.step(seconds); }
		public static void Clear() { Engine.clear(); }
	}
}
