// Stand-in for the Unity engine (not Unity's code): the player loop the host drives (Engine.Tick), component
// messages, coroutines and their yield instructions, Invoke, Destroy at the end of the frame, Instantiate, Time,
// and blank placeholders for the prefabs and scene objects that are not there (MakePlaceholder, RegisterPrefab).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// The host's calls: run frames, register scene builders, set the resources folder.
	public static class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		internal static string s_PendingScene;

		// Folder that Resources.Load/LoadAll read.
		public static string ResourcesPath { get; set; } = "Resources";

		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		// --- placeholders ---
		static readonly Dictionary<string, Action<GameObject>> s_Prefabs = new Dictionary<string, Action<GameObject>>();
		const int MaxFillDepth = 3;
		static int s_FillDepth;

		// What the prefab at a Resources path holds: the builder runs on the placeholder Resources.Load makes,
		// and what it adds is a placeholder too.
		public static void RegisterPrefab(string path, Action<GameObject> build) { s_Prefabs[path] = build; }

		internal static GameObject PlaceholderPrefab(string path, string name)
		{
			GameObject go = new GameObject(name, true) { m_Placeholder = true };
			Action<GameObject> build;
			if (!s_Prefabs.TryGetValue(path, out build)) return go;
			build(go);
			foreach (GameObject o in Flatten(go)) MakePlaceholder(o);
			return go;
		}

		// Makes a scene object a blank placeholder: it and the children grown on it grow what is looked up,
		// and the components it has get their missing serialized references. (Components that the code adds
		// itself keep theirs null, as in the engine.)
		public static void MakePlaceholder(GameObject go)
		{
			go.m_Placeholder = true;
			foreach (Component c in go.m_Components.ToArray()) FillFields(c);
		}

		// No prefab carries a component of a nested class (the editor puts on one only a script file's own
		// class), so a placeholder grows none: the code adds its own, with its references null.
		internal static bool Growable(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && !type.IsNested;
		}

		internal static Transform GrowChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name, parent.m_GameObject.m_IsAsset) { m_Placeholder = true };
			go.transform.SetParent(parent, false);
			return go.transform;
		}

		// As a prefab's data would, gives a game component's null saved fields blank values: an engine object a
		// placeholder child named after the field (with the component the field asks for) or a blank asset, an
		// array or list an empty one, a string "". Components grown for fields fill theirs MaxFillDepth deep.
		internal static void FillFields(Component c)
		{
			if (s_FillDepth >= MaxFillDepth) return;
			s_FillDepth++;
			try
			{
				for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Saved(f) && f.GetValue(c) == null)
						{
							object v = Blank(c.transform, f.FieldType, f.Name);
							if (v != null) f.SetValue(c, v);
						}
			}
			finally { s_FillDepth--; }
		}

		static object Blank(Transform parent, Type type, string name)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType) return Activator.CreateInstance(type);
			if (type == typeof(GameObject)) return parent.Find(name).gameObject;
			if (type == typeof(Transform)) return parent.Find(name);
			if (typeof(Component).IsAssignableFrom(type)) return Growable(type) ? parent.Find(name).gameObject.GetComponent(type) : null;
			Object asset = typeof(Object).IsAssignableFrom(type) && type != typeof(Object) ? Resources.Blank(type, name) : null;
			if (asset != null) asset.name = name;
			return asset;
		}

		// Runs one frame of `seconds` (real time; scaled by Time.timeScale for Time.deltaTime/time).
		public static void Tick(float seconds)
		{
			if (s_PendingScene != null) LoadSceneNow();
			Time.frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.smoothDeltaTime = Time.deltaTime;
			Time.realtimeSinceStartup += seconds;
			Time.time += Time.deltaTime;
			Time.fixedTime = Time.time;
			Time.timeSinceLevelLoad += Time.deltaTime;

			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Started && mb.isActiveAndEnabled) DoStart(mb);
			Each("FixedUpdate");
			Each("Update");
			RunInvokes();
			RunCoroutines(false);
			Each("LateUpdate");
			RunCoroutines(true);
			RunDestroys();
		}

		// OnApplicationQuit on every behaviour (once); the host calls it when it stops, as does Application.Quit.
		public static void Quit()
		{
			if (Application.QuitRequested) return;
			Application.QuitRequested = true;
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (Object.Alive(mb)) Call(mb, "OnApplicationQuit");
		}

		static void DoStart(MonoBehaviour mb)
		{
			mb.m_Started = true;
			MethodInfo m = FindMethod(mb.GetType(), "Start");
			if (m == null) return;
			try
			{
				object r = m.Invoke(mb, null);
				if (r is IEnumerator e) StartCoroutine(mb, e, null);
			}
			catch (Exception ex) { Debug.LogException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex); }
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, message);
		}

		// --- messages ---
		internal static MethodInfo FindMethod(Type t, string name)
		{
			(Type, string) key = (t, name);
			MethodInfo m;
			if (s_Methods.TryGetValue(key, out m)) return m;
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
			{
				foreach (MethodInfo mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
				if (m != null) break;
			}
			s_Methods[key] = m;
			return m;
		}

		internal static bool Call(MonoBehaviour mb, string name) { return CallMessage(mb, name, null); }

		internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object r = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				if (r is IEnumerator e && name != "Start") StartCoroutine(mb, e, null);
			}
			catch (Exception ex) { Debug.LogException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex); }
			return true;
		}

		// --- activation ---
		internal static void Added(Component c)
		{
			// An asset's behaviours wake in its instantiated copies.
			if (!(c is MonoBehaviour mb) || mb.m_GameObject.m_IsAsset) return;
			s_Behaviours.Add(mb);
			if (mb.m_GameObject.activeInHierarchy) Awake(mb);
		}

		static void Awake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (Object.Alive(mb) && mb.isActiveAndEnabled) Call(mb, "OnEnable");
		}

		// Called after a GameObject's activeSelf or parent changed; `was` = activeInHierarchy before.
		internal static void ActivationChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now) return;
			if (now) Activate(go); else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			if (!go.m_ActiveSelf) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && Object.Alive(mb)) Awake(mb);
			foreach (Transform t in go.transform.m_Children.ToArray()) Activate(t.m_GameObject);
		}

		static void Deactivate(GameObject go)
		{
			if (!go.m_ActiveSelf) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && Object.Alive(mb))
				{
					foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
					if (mb.m_Enabled && mb.m_Awoken) Call(mb, "OnDisable");
				}
			foreach (Transform t in go.transform.m_Children.ToArray()) Deactivate(t.m_GameObject);
		}

		internal static void EnabledChanged(Behaviour b, bool was)
		{
			if (!(b is MonoBehaviour mb) || !b.m_GameObject.activeInHierarchy) return;
			if (b.m_Enabled) Awake(mb);
			else if (was && mb.m_Awoken) Call(mb, "OnDisable");
		}

		// --- destroy ---
		internal static void QueueDestroy(Object o, float t)
		{
			if (o.m_DestroyQueued && t <= 0) return;
			if (t <= 0) o.m_DestroyQueued = true;
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		static void RunDestroys()
		{
			for (int i = 0; i < s_DestroyQueue.Count; i++)
			{
				KeyValuePair<Object, float> e = s_DestroyQueue[i];
				if (e.Value > Time.time && Object.Alive(e.Key)) continue;
				s_DestroyQueue.RemoveAt(i--);
				if (Object.Alive(e.Key)) e.Key.DestroyNow();
			}
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed) return;
			bool active = go.activeInHierarchy;
			if (active) { Deactivate(go); go.m_ActiveSelf = false; }
			DestroyTree(go);
			Transform tr = go.transform;
			if (tr.m_Parent != null) tr.m_Parent.m_Children.Remove(tr);
			tr.m_Parent = null;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform t in go.transform.m_Children.ToArray()) DestroyTree(t.m_GameObject);
			foreach (Component c in go.m_Components.ToArray())
				if (!c.m_Destroyed) EndComponent(c);
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		static void EndComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
				mb.m_Invokes.Clear();
				s_Behaviours.Remove(mb);
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
			}
			c.m_Destroyed = true;
		}

		internal static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && mb.isActiveAndEnabled && mb.m_Awoken) Call(mb, "OnDisable");
			EndComponent(c);
			c.m_GameObject?.m_Components.Remove(c);
		}

		// --- find ---
		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!Object.Alive(go) || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_Components.ToArray())
					if (Object.Alive(c) && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static T[] Cast<T>(Component[] a)
		{
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
			return r;
		}

		// --- scenes ---
		internal static void LoadSceneNow()
		{
			string name = s_PendingScene;
			s_PendingScene = null;
			foreach (GameObject go in s_Objects.ToArray())
				if (Object.Alive(go) && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyGameObject(go);
			SceneManagement.SceneManager.s_Active = new SceneManagement.Scene(name);
			Time.timeSinceLevelLoad = 0;
			Action build;
			if (s_Scenes.TryGetValue(name, out build)) build();
			else Debug.LogError("Scene '" + name + "' couldn't be loaded: not registered with Engine.RegisterScene");
		}

		// --- instantiate ---
		internal static Object Clone(Object original, Tuple<Vector3, Quaternion> place)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
			if (srcGo == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component src && !(src is Transform)) CopyFields(src, (Component)kv.Value, map);
			if (place != null) { root.transform.position = place.Item1; root.transform.rotation = place.Item2; }
			foreach (GameObject go in Flatten(root)) { go.m_IsAsset = false; s_Objects.Add(go); }
			foreach (GameObject go in Flatten(root))
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour mb)
					{
						s_Behaviours.Add(mb);
						if (go.activeInHierarchy && Object.Alive(mb)) Awake(mb);
					}
			return map[original];
		}

		static List<GameObject> Flatten(GameObject go)
		{
			List<GameObject> l = new List<GameObject> { go };
			for (int i = 0; i < l.Count; i++) foreach (Transform t in l[i].transform.m_Children) l.Add(t.m_GameObject);
			return l;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name, true);
			dst.tag = src.tag; dst.layer = src.layer; dst.m_ActiveSelf = src.m_ActiveSelf; dst.m_Placeholder = src.m_Placeholder;
			map[src] = dst;
			dst.transform.CopyLocal(src.transform);
			map[src.transform] = dst.transform;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = dst;
				if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
				dst.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform t in src.transform.m_Children)
			{
				GameObject child = CopyTree(t.m_GameObject, map);
				child.transform.m_Parent = dst.transform;
				dst.transform.m_Children.Add(child.transform);
			}
			return dst;
		}

		// A game component gets its public and [SerializeField] fields, an engine component all its state.
		// Values are copied shallow; arrays and lists are new ones, and references into the copied tree
		// point to the copies.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || Saved(f)) f.SetValue(dst, Remap(f.GetValue(src), map));
			}
		}

		static bool Saved(FieldInfo f)
		{
			if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null || !Serialized(f.FieldType)) return false;
			return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
		}

		// The field types Unity saves with a component: values, strings, engine objects, [Serializable] types,
		// and arrays and lists of them (not delegates, dictionaries or other classes).
		static bool Serialized(Type t)
		{
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			return t.GetCustomAttribute<SerializableAttribute>(false) != null && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) { Object m; return o != null && map.TryGetValue(o, out m) ? m : v; }
			if (v is Array a && a.Rank == 1)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(e is Object ? Remap(e, map) : e is AnimationState st ? st.Copy() : e);
				return n;
			}
			return v;
		}

		// --- coroutines ---
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			owner.m_Coroutines.Add(c);
			s_Coroutines.Add(c);
			c.Step(false);
			return c;
		}

		internal static List<Coroutine> WaitingOn(Coroutine c) { return s_Coroutines.FindAll(w => w.m_Wait == c); }

		internal static void Unregister(Coroutine c)
		{
			s_Coroutines.Remove(c);
			c.m_Owner?.m_Coroutines.Remove(c);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (endOfFrame ? c.m_Wait is WaitForEndOfFrame : c.m_StartFrame != Time.frameCount) c.Step(endOfFrame);
		}

		// --- invoke ---
		internal sealed class InvokeEntry
		{
			public string Method;
			public float Time, Repeat;
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			mb.m_Invokes.Add(new InvokeEntry { Method = method, Time = UnityEngine.Time.time + time, Repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Invokes.Count == 0 || !Object.Alive(mb)) continue;
				foreach (InvokeEntry e in mb.m_Invokes.ToArray())
				{
					if (e.Time > Time.time || !mb.m_Invokes.Contains(e)) continue;
					if (e.Repeat > 0) e.Time += e.Repeat; else mb.m_Invokes.Remove(e);
					if (e.Repeat > 0 && !mb.isActiveAndEnabled) continue;
					if (!Call(mb, e.Method)) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + e.Method + " couldn't be called.");
				}
			}
		}
	}

	public class YieldInstruction { }

	// What a routine yields: null (or any other value) resumes it in the next frame after Update;
	// WaitForSeconds after that much scaled time; WaitForEndOfFrame after LateUpdate; a Coroutine when that
	// one ends; an IEnumerator (CustomYieldInstruction and WWW too) runs nested until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_StartFrame;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner; m_Root = routine; m_MethodName = methodName;
			m_Stack.Push(routine);
			m_StartFrame = Time.frameCount;
		}

		internal void Stop()
		{
			m_Done = true;
			Engine.Unregister(this);
		}

		bool Waiting(bool endOfFrame)
		{
			object w = m_Wait;
			if (w == null) return false;
			if (w is WaitForEndOfFrame) return !endOfFrame;
			if (w is Coroutine c) return !c.m_Done;
			if (endOfFrame) return true;
			if (w is WaitForSeconds) return Time.time < m_WaitUntil;
			if (w is AsyncOperation op) return !op.isDone;
			return false;
		}

		// Runs the routine until its next yield that must wait.
		internal void Step(bool endOfFrame)
		{
			if (m_Done || Waiting(endOfFrame)) return;
			m_Wait = null;
			while (!m_Done && m_Stack.Count > 0)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Stop();
					return;
				}
				if (m_Done) return;
				if (!more) { m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested && !(y is Coroutine)) { m_Stack.Push(nested); continue; }
				m_Wait = y;
				if (y is WaitForSeconds ws) m_WaitUntil = Time.time + ws.m_Seconds;
				if (y is Coroutine c && c.m_Done) continue;
				if (y is AsyncOperation op && op.isDone) { m_Wait = null; }
				m_StartFrame = Time.frameCount;
				return;
			}
			if (m_Done) return;
			Stop();
			// Whoever waits on this coroutine goes on in the same frame.
			foreach (Coroutine w in Engine.WaitingOn(this)) w.Step(endOfFrame);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// Runs as a nested routine: the coroutine goes on once keepWaiting is false.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Func<bool> m_IsDone = () => true;
		internal bool isDone { get { return m_IsDone(); } }
	}

	// Frame time. The host's Tick advances it; realtimeSinceStartup follows the host's (unscaled) seconds.
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}
}
