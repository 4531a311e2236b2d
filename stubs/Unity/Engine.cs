// Stand-in for the Unity engine's player loop: the frame loop, coroutines, Invoke, Destroy, Instantiate and scene loading, driven by a host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's handle on the engine stand-in (not a Unity API): it steps frames of simulated time,
	/// builds scenes on LoadLevel and hands on keys and pause events.
	/// </summary>
	internal static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float at; public int frame; }

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		// Plug-in callbacks (the Facebook SDK's answers), run on the next frame.
		internal static readonly List<Action> callbacks = new List<Action>();
		internal static string pendingLevel;
		internal static bool inEndOfFrame;

		/// <summary>Builds the named scene's objects; set by the host.</summary>
		public static Action<string> SceneBuilder;
		public static bool QuitRequested { get; internal set; }
		public static IEnumerable<GameObject> Roots { get { return roots.ToList(); } }

		/// <summary>Destroys every object and forgets all state, for a new run in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToList()) DestroyNow(root);
			coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); callbacks.Clear();
			pendingLevel = null; QuitRequested = false; Input.escape = false;
			Time.time = 0; Time.frameCount = 0;
			PlayerPrefs.Load();
			Random.Seed();
		}

		/// <summary>Marks an object and its children as a prefab: outside the scene, never started or found.</summary>
		public static GameObject Prefab(GameObject go)
		{
			roots.Remove(go);
			go.isPrefab = true;
			return go;
		}

		public static void LoadLevel(string name)
		{
			foreach (GameObject root in roots.ToList()) if (!root.keepOnLoad) DestroyNow(root);
			SceneBuilder?.Invoke(name);
		}

		public static void PressEscape() { Input.escape = true; }

		public static void Broadcast(string message, object value = null)
		{
			foreach (GameObject root in roots.ToList()) foreach (GameObject go in Under(root).ToList()) if (go.activeInHierarchy) go.SendMessage(message, value);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.deltaTime);
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		/// <summary>One frame: fixed-update waits, Start, Update, coroutines, Invoke, end of frame, Destroy, LoadLevel.</summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.time = Time.frameCount * Time.deltaTime;
			Resume(c => c.wait is WaitForFixedUpdate && c.frame <= Time.frameCount);
			StartPending();
			foreach (Action callback in callbacks.ToList())
			{
				callbacks.Remove(callback);
				try { callback(); } catch (Exception e) { LogException(e); }
			}
			// Only Update is called in this frame loop, unlike Unity, which also calls FixedUpdate
			// and LateUpdate on enabled behaviours.
			foreach (MonoBehaviour mb in Behaviours().ToList())
			{
				if (!mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				MethodInfo update = FindMethod(mb.GetType(), "Update", 0);
				if (update != null) Call(mb, update, null);
			}
			Resume(c => !(c.wait is WaitForFixedUpdate) && !(c.wait is WaitForEndOfFrame) && c.frame <= Time.frameCount && Ready(c));
			foreach (Invocation inv in invokes.Where(i => i.frame <= Time.frameCount && i.at <= Time.time + 1e-4f).ToList())
			{
				invokes.Remove(inv);
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, 0);
				if (inv.owner && m != null) Call(inv.owner, m, null);
			}
			inEndOfFrame = true;
			Resume(c => c.wait is WaitForEndOfFrame && c.frame <= Time.frameCount);
			inEndOfFrame = false;
			foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
			pendingDestroy.Clear();
			Input.escape = false;
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; LoadLevel(level); }
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForSeconds) return Time.time + 1e-4f >= c.resumeAt;
			if (c.wait is WWW) return ((WWW)c.wait).isDone;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			return true;
		}

		static void Resume(Func<Coroutine, bool> due)
		{
			foreach (Coroutine c in coroutines.ToList()) if (!c.done && due(c)) Advance(c);
			coroutines.RemoveAll(c => c.done);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		/// <summary>Runs the coroutine up to its next yield and notes what it waits for.</summary>
		static void Advance(Coroutine c)
		{
			if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) { Finish(c); return; }
			object wait = c.routine.Current;
			c.wait = wait;
			c.frame = Time.frameCount + 1;
			if (wait is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)wait).seconds;
			if (wait is WaitForEndOfFrame && !inEndOfFrame) c.frame = Time.frameCount;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			// Whoever waits on this coroutine goes on at once.
			foreach (Coroutine w in coroutines.ToList()) if (!w.done && w.wait == c) Advance(w);
		}

		internal static void StopCoroutinesUnder(GameObject go)
		{
			foreach (GameObject g in Under(go)) foreach (Coroutine c in coroutines) if (c.owner.gameObject == g) c.done = true;
		}

		internal static IEnumerable<GameObject> Under(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList()) foreach (GameObject g in Under(child.gameObject)) yield return g;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject root in roots.ToList()) foreach (GameObject go in Under(root)) foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>()) yield return mb;
		}

		/// <summary>Awake for the active behaviours below that never woke.</summary>
		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (mb.awoken) continue;
				mb.awoken = true;
				// Only Awake is sent here, whereas Unity also calls OnEnable straight after Awake
				// on each enabled behaviour.
				MethodInfo awake = FindMethod(mb.GetType(), "Awake", 0);
				if (awake != null) Call(mb, awake, null);
			}
			foreach (Transform child in go.transform.children.ToList()) Awaken(child.gameObject);
		}

		static void StartPending()
		{
			List<MonoBehaviour> pending;
			while ((pending = Behaviours().Where(mb => !mb.started && mb.enabled && mb.gameObject.activeInHierarchy).ToList()).Count > 0)
			{
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.started || !mb.gameObject.activeInHierarchy) continue;
					if (!mb.awoken) Awaken(mb.gameObject);
					mb.started = true;
					MethodInfo start = FindMethod(mb.GetType(), "Start", 0);
					if (start == null) continue;
					if (typeof(IEnumerator).IsAssignableFrom(start.ReturnType))
					{
						IEnumerator routine = null;
						try { routine = (IEnumerator)start.Invoke(mb, null); } catch (Exception e) { LogException(e); }
						if (routine != null) StartCoroutine(mb, routine, "Start");
					}
					else Call(mb, start, null);
				}
			}
		}

		/// <summary>
		/// No OnDisable or OnDestroy message is sent to the destroyed behaviours here, unlike
		/// Unity, which calls OnDestroy on each of them that had woken.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			Component comp = o as Component;
			if (comp != null)
			{
				// Destroying a Transform is silently ignored here, while Unity refuses it and logs
				// an error.
				if (comp is Transform) return;
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				return;
			}
			GameObject go = o as GameObject;
			if (go == null) { o.destroyed = true; return; }
			StopCoroutinesUnder(go);
			foreach (GameObject g in Under(go).ToList())
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
			roots.Remove(go);
		}

		/// <summary>
		/// Deep-copies the object, its children and components: fields as Unity serialises them (public
		/// ones of plain, Unity-object and list types), references into the copied hierarchy pointing at
		/// the copies. The copy is named "Name(Clone)", put in the scene and woken.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position)
		{
			// An Object that is neither a GameObject nor a Component fails this cast, unlike
			// Unity's Instantiate, which also clones assets such as materials.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToList())
			{
				Component from = pair.Key as Component;
				if (from == null || from is Transform) continue;
				for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					// Only public fields are read, so a private [SerializeField] field keeps its
					// initial value in the copy and a public [NonSerialized] one is copied anyway,
					// the opposite of Unity in both cases.
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					{
						object value = CopyValue(f.GetValue(from), f.FieldType, map);
						if (value != Skip) f.SetValue(pair.Value, value);
					}
				}
				if (from is Behaviour) ((Behaviour)pair.Value).enabled = ((Behaviour)from).enabled;
			}
			if (position.HasValue) copy.transform.position = position.Value;
			Awaken(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static readonly object Skip = new object();

		static object CopyValue(object value, Type type, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (type.IsValueType || type == typeof(string)) return value;
			if (value is Object) return map.TryGetValue(value, out object mapped) ? mapped : value;
			if (value is IList && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type item = type.GetGenericArguments()[0];
				if (!(item.IsValueType || item == typeof(string) || typeof(Object).IsAssignableFrom(item))) return Skip;
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object v in (IList)value) list.Add(CopyValue(v, item, map));
				return list;
			}
			// Arrays and instances of plain classes end here as Skip, so those fields keep the
			// value the new instance was created with, whereas Unity copies arrays and
			// [Serializable] classes.
			return Skip;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			go.active = source.active;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			go.transform.localRotation = source.transform.localRotation;
			if (parent != null) { roots.Remove(go); go.transform.parentTransform = parent; parent.children.Add(go.transform); }
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		internal static Transform FindActive(Transform t, string name)
		{
			if (!t.gameObject.activeInHierarchy) return null;
			if (t.name == name) return t;
			foreach (Transform child in t.children)
			{
				Transform found = FindActive(child, name);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>An instance method by name and number of parameters, any visibility, in the class or its bases.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			Tuple<Type, string, int> key = Tuple.Create(type, name, parameters);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
			return methods[key] = found;
		}

		/// <summary>The method by name that takes the value, or else the one that takes nothing.</summary>
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			return FindMethod(type, name, value != null ? 1 : 0) ?? FindMethod(type, name, value != null ? 0 : 1);
		}

		internal static object[] Arguments(MethodInfo m, object value)
		{
			return m.GetParameters().Length == 1 ? new[] { value } : null;
		}

		static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

		internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(mb, args);
				// A message or Invoke aimed at a coroutine method runs it as one, as Unity does.
				if (result is IEnumerator && mb.gameObject.activeInHierarchy) StartCoroutine(mb, (IEnumerator)result, m.Name);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
		}

		static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}
}
