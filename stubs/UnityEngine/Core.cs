// A plain stand-in for the Unity engine, written from what the game's scripts call (it is not Unity):
// objects, hierarchy, the MonoBehaviour life cycle and coroutines on a simulated clock that the host steps.
// Nothing is drawn. The host (example/) builds each scene in code and calls Engine.Step to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastID;
		readonly int instanceID = ++lastID;
		internal bool destroyed;
		public virtual string name { get; set; }

		public int GetInstanceID() { return instanceID; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && !this; }
		public override int GetHashCode() { return instanceID; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			go.transform.root.gameObject.scene = SceneManagement.SceneManager.DontDestroyOnLoadScene;
		}

		/// <summary>
		/// Each overload casts its argument to GameObject, so cloning a component throws
		/// InvalidCastException in this stub, unlike Unity, which copies the component's GameObject
		/// and returns the copy's matching component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)(Object)Engine.Clone((GameObject)(Object)original, null, false, default, default); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)(Object)Engine.Clone((GameObject)(Object)original, parent, false, default, default); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)(Object)Engine.Clone((GameObject)(Object)original, null, true, position, rotation); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToList();
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal string scene;
		bool active = true;
		public Transform transform { get; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject(string name)
		{
			this.name = name;
			scene = SceneManagement.SceneManager.SceneForNewObjects;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		internal void SetActiveSilently(bool value) { active = value; }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => (c as Object)); }
		public T GetComponentInChildren<T>()
		{
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform.children)
			{
				if (!child.gameObject.activeInHierarchy) continue;
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (components.All(x => !required.type.IsInstanceOfType(x))) AddComponent(required.type);
			Engine.Refresh(this);
			return c;
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && (g.name == name || g.transform.Path() == name.TrimStart('/')));
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken, started, live;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; Engine.Refresh(gameObject, false); }
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Repeat { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Here the object is only constructed and gets no Awake or OnEnable, unlike Unity, which
		/// calls both on a newly created ScriptableObject.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal float resumeAt;
		internal int yieldFrame;
		internal bool done;
		internal void Stop() { done = true; }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	/// <summary>
	/// This attribute takes only one type, unlike Unity's RequireComponent, which also has
	/// constructors for two or three types.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>The host's side of the stand-in: it steps frames and holds the paths the host sets.</summary>
	public static class Engine
	{
		internal class Repeat { public MonoBehaviour owner; public string method; public float next, rate; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Repeat> invokes = new List<Repeat>();
		static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		public static int frameCount { get; private set; }

		/// <summary>Every live GameObject, in creation order (read by the host).</summary>
		public static IReadOnlyList<GameObject> allObjects { get { return objects; } }

		/// <summary>Folder that Resources.Load reads (Unity's Assets/Resources).</summary>
		public static string resourcesPath = "Assets/Resources";

		/// <summary>Runs one frame of dt unscaled seconds: physics, Start, Update, coroutines, invokes, destroys, scene loads.</summary>
		public static void Step(float dt = 1f / 60f)
		{
			frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;

			// Physics.Simulate runs exactly once per Step whatever dt is, unlike Unity, which
			// steps physics at a fixed time interval, zero or more times per frame.
			Physics.Simulate();
			foreach (var b in Behaviours().Where(b => b.live && !b.started).ToList())
			{
				if (!b.live || b.started) continue;
				b.started = true;
				if (Send(b, "Start") is IEnumerator routine) ((MonoBehaviour)b).StartCoroutine(routine);
			}
			// Update is the only message this pass sends, and Step sends no LateUpdate after it,
			// unlike Unity, which calls LateUpdate on every enabled behaviour once all Updates
			// have run.
			foreach (var b in Behaviours().Where(b => b.started).ToList())
				if (b.live && !b.destroyed) Send(b, "Update");

			// A coroutine that waited on a nested one goes on in the frame the nested one ends.
			for (bool progressed = true; progressed;)
			{
				progressed = false;
				foreach (var c in coroutines.ToList())
					if (!c.done && Ready(c)) { Advance(c); progressed = true; }
			}
			coroutines.RemoveAll(c => c.done);

			foreach (var r in invokes.ToList())
			{
				if (r.owner.destroyed) { invokes.Remove(r); continue; }
				while (Time.time >= r.next && !r.owner.destroyed) { r.next += r.rate; Send(r.owner, r.method); }
			}

			foreach (var d in toDestroy.Where(d => d.at <= Time.time).ToList())
			{
				toDestroy.Remove(d);
				DestroyNow(d.obj);
			}
			SceneManagement.SceneManager.FinishLoads();
		}

		/// <summary>Steps frames of dt until the given simulated (unscaled) seconds have passed.</summary>
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
		}

		/// <summary>Destroys every object and forgets the clock: a fresh engine for the next run.</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToList()) DestroyNow(go);
			coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
			Time.time = Time.timeSinceLevelLoad = 0; Time.timeScale = 1f;
			SceneManagement.SceneManager.Reset();
		}

		static IEnumerable<Behaviour> Behaviours() { return objects.SelectMany(g => g.components).OfType<MonoBehaviour>(); }

		internal static object Send(Component target, string message, params object[] args)
		{
			var key = (target.GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = target.GetType(); method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
				messages[key] = method;
			}
			try { return method?.Invoke(target, args); }
			catch (TargetInvocationException e) { Console.WriteLine("Exception in " + target.GetType().Name + "." + message + ": " + e.InnerException); return null; }
		}

		/// <summary>Brings the life cycle of go's behaviours (and, when deep, its children's) in line with their active state.</summary>
		internal static void Refresh(GameObject go, bool deep = true)
		{
			foreach (var b in go.components.OfType<Behaviour>().ToList())
			{
				if (b.destroyed) continue;
				bool active = go.activeInHierarchy;
				if (active && !b.awoken && b is MonoBehaviour)
				{
					b.awoken = true;
					Send(b, "Awake");
				}
				bool live = b.isActiveAndEnabled && (b.awoken || !(b is MonoBehaviour));
				if (live == b.live) continue;
				b.live = live;
				if (b is MonoBehaviour) Send(b, live ? "OnEnable" : "OnDisable");
				if (!go.activeInHierarchy) coroutines.Where(c => c.owner == b).ToList().ForEach(c => c.Stop());
			}
			if (deep) foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			if (!owner.gameObject.activeInHierarchy)
			{
				Console.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); return false; }
			switch (c.waitFor)
			{
				case WaitForSeconds _: return Time.time >= c.resumeAt && c.yieldFrame < frameCount;
				case Coroutine inner: return inner.done;
				case AsyncOperation op: return op.isDone && c.yieldFrame < frameCount;
				default: return c.yieldFrame < frameCount;
			}
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Console.WriteLine("Exception in coroutine of " + c.owner.GetType().Name + ": " + e); more = false; }
			if (!more || c.done) { c.done = true; return; }
			object y = c.routine.Current;
			if (y is IEnumerator nested) y = c.owner.StartCoroutine(nested);
			c.waitFor = y;
			c.yieldFrame = frameCount;
			if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj) toDestroy.Add((obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToList()) DestroyNow(c);
				go.transform.SetParent(null, false);
				objects.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b && b.live) { b.live = false; if (b is MonoBehaviour) Send(b, "OnDisable"); }
				if (c is MonoBehaviour) Send(c, "OnDestroy");
				coroutines.Where(x => x.owner == c).ToList().ForEach(x => x.Stop());
				if (!(c is Transform)) c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		/// <summary>Instantiate: a fresh copy of the object tree, its serialized fields copied and references inside the tree remapped.</summary>
		internal static GameObject Clone(GameObject original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>();
			GameObject root = CloneTree(original, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			if (parent != null) root.transform.SetParent(parent, false);
			if (placed) { root.transform.position = position; root.transform.rotation = rotation; }
			root.SetActiveSilently(original.activeSelf);
			Refresh(root);
			return root;
		}

		static GameObject CloneTree(GameObject from, Dictionary<object, object> map)
		{
			var go = new GameObject(from.name) { tag = from.tag, layer = from.layer };
			go.SetActiveSilently(false);
			map[from] = go;
			map[from.transform] = go.transform;
			go.transform.localPosition = from.transform.localPosition;
			go.transform.localRotation = from.transform.localRotation;
			go.transform.localScale = from.transform.localScale;
			foreach (var c in from.components.Where(c => !(c is Transform)))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in from.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(go.transform, false);
				childCopy.SetActiveSilently(child.gameObject.activeSelf);
			}
			return go;
		}

		static readonly object Skip = new object();

		static IEnumerable<FieldInfo> SerializedFields(Type type, bool engineType)
		{
			// A public readonly field counts as serialized here and is copied into the clone,
			// unlike Unity, which never serializes readonly fields, so its clones keep the value
			// the constructor gave.
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engineType || (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true))
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			foreach (var f in SerializedFields(from.GetType(), engineType))
			{
				object value = CopyValue(f.GetValue(from), map);
				if (value != Skip) f.SetValue(to, value);
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object obj: return map.TryGetValue(obj, out object mapped) ? mapped : obj;
				case string _: return value;
				// A UnityEvent field gets a new, empty event in the clone, unlike Unity, whose
				// Instantiate carries the original's persistent (serialized) listeners over to the
				// copy.
				case Events.UnityEventBase _: return Activator.CreateInstance(value.GetType());
				case Delegate _: return Skip;
				case IDictionary _: return Skip;
				case Array array:
					var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
					return copy;
				case IList list:
					var newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) newList.Add(CopyValue(item, map));
					return newList;
			}
			Type type = value.GetType();
			// Any struct is copied whole, private fields included, even without [Serializable],
			// unlike Unity, which copies only serializable struct types and their serialized
			// fields and leaves other struct fields at their defaults.
			if (type.IsValueType) return value;
			if (!type.IsSerializable) return Skip;
			object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, instance, map);
			return instance;
		}
	}
}
