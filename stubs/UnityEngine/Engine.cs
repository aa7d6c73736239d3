// Stand-in for the Unity player loop (headless): runs MonoBehaviour messages, coroutines, Invoke,
// end-of-frame Destroy and scene loads; wires serialized references to scene objects or to blank
// placeholders. Engine is not a Unity API: the start program and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> sceneRoots = new List<GameObject>();
		static readonly List<GameObject> keptRoots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly HashSet<Type> wiring = new HashSet<Type>();
		static string pendingScene;
		static AsyncOperation pendingOp;
		static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
		static readonly Dictionary<string, string[]> sheets = new Dictionary<string, string[]>();
		static System.Threading.Thread mainThread = System.Threading.Thread.CurrentThread;

		/// <summary>Seconds of game time that one frame adds.</summary>
		public static float FrameStep = 1f / 30f;
		public static string ActiveScene { get; private set; } = "";
		public static bool QuitRequested { get; internal set; }
		/// <summary>Exceptions that scripts threw and the loop logged, as Unity's console would.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		class Invocation { public MonoBehaviour owner; public string name; public float time; public float repeat; }

		public static void RegisterScene(string name, Action build) { builders[name] = build; }
		/// <summary>A prefab that Resources.Load builds instead of a blank placeholder: the builder
		/// fills the prefab's root (parent children first, then add their components).</summary>
		public static void RegisterPrefab(string path, Action<GameObject> build) { prefabs[path] = build; }
		/// <summary>A sheet of blank assets that Resources.LoadAll answers at the path, named so.</summary>
		public static void RegisterSheet(string path, params string[] names) { sheets[path] = names; }
		internal static string[] Sheet(string path) { return sheets.TryGetValue(path, out string[] names) ? names : new string[0]; }
		internal static bool TryBuildPrefab(string path, out GameObject prefab)
		{
			prefab = null;
			if (!prefabs.TryGetValue(path, out Action<GameObject> build)) return false;
			prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
			build(prefab);
			return true;
		}
		internal static void CheckMainThread(string api)
		{
			if (System.Threading.Thread.CurrentThread != mainThread)
				throw new UnityException(api + " can only be called from the main thread.");
		}
		public static IEnumerable<GameObject> Roots() { return sceneRoots.Concat(keptRoots).Where(g => !g.destroyed).ToList(); }
		public static IEnumerable<GameObject> AllObjects() { return Roots().SelectMany(Subtree).ToList(); }
		static IEnumerable<GameObject> Subtree(GameObject g)
		{
			yield return g;
			foreach (Transform c in g.transform.children.ToList())
				foreach (GameObject d in Subtree(c.gameObject)) yield return d;
		}

		/// <summary>Destroys every object and forgets all scheduled work: a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject g in Roots()) DestroyNow(g);
			sceneRoots.Clear(); keptRoots.Clear(); behaviours.Clear(); running.Clear(); invokes.Clear();
			toDestroy.Clear(); pendingScene = null; pendingOp = null; ActiveScene = "";
			mainThread = System.Threading.Thread.CurrentThread;
			Exceptions.Clear(); QuitRequested = false;
			Time.Reset();
			Input.keysDown.Clear();
			UnityEngine.EventSystems.EventSystem.current = new UnityEngine.EventSystems.EventSystem();
			Resources.cache.Clear();
			MasterServer.Reset();
			Network.Disconnect();
		}

		/// <summary>Runs one frame: Start, Update, coroutines, Invoke, LateUpdate, OnGUI, Destroy,
		/// scene load.</summary>
		public static void Step()
		{
			Time.Advance(FrameStep);
			foreach (MonoBehaviour m in behaviours.ToList())
				if (!m.destroyed && m.enabledCalled && !m.started)
				{
					m.started = true;
					object r = Call(m, "Start");
					if (r is IEnumerator e) StartCoroutine(m, e);
				}
			foreach (MonoBehaviour m in behaviours.ToList())
				if (!m.destroyed && m.enabledCalled && m.started) Call(m, "Update");
			foreach (Coroutine c in running.ToList())
			{
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c)) Advance(c);
			}
			running.RemoveAll(c => c.done);
			foreach (Invocation i in invokes.ToList())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.time) continue;
				if (i.repeat >= 0) i.time += Math.Max(i.repeat, FrameStep); else invokes.Remove(i);
				Call(i.owner, i.name);
			}
			foreach (MonoBehaviour m in behaviours.ToList())
				if (!m.destroyed && m.enabledCalled && m.started) Call(m, "LateUpdate");
			GUI.BeginFrame();
			foreach (MonoBehaviour m in behaviours.ToList())
				if (!m.destroyed && m.enabledCalled && m.started) Call(m, "OnGUI");
			GUI.EndFrame();
			foreach (var d in toDestroy.ToList())
				if (Time.time >= d.Value) { toDestroy.Remove(d); DestroyNow(d.Key); }
			if (pendingScene != null && (pendingOp == null || pendingOp.allowSceneActivation)) LoadNow();
			Input.keysDown.Clear();
		}

		internal static void LoadScene(string name, AsyncOperation op)
		{
			CheckMainThread(op == null ? "LoadScene" : "LoadSceneAsync");
			pendingScene = name;
			pendingOp = op;
		}
		static void LoadNow()
		{
			string name = pendingScene;
			AsyncOperation op = pendingOp;
			pendingScene = null;
			pendingOp = null;
			if (!builders.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject g in sceneRoots.ToList()) DestroyNow(g);
			sceneRoots.Clear();
			ActiveScene = name;
			try { build(); } catch (Exception e) { Debug.LogException(e); }
			if (op != null) op.done = true;
		}

		// ---- objects ----
		internal static void AddRoot(GameObject g) { if (!sceneRoots.Contains(g) && !keptRoots.Contains(g)) sceneRoots.Add(g); }
		internal static void RemoveRoot(GameObject g) { sceneRoots.Remove(g); keptRoots.Remove(g); }
		internal static void SetAsset(GameObject g, bool asset)
		{
			foreach (GameObject d in Subtree(g)) d.isAsset = asset;
		}

		internal static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
			if (g == null) return;
			if (g.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			if (sceneRoots.Remove(g) && !keptRoots.Contains(g)) keptRoots.Add(g);
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return g.transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(g);
			g.components.Add(c);
			Wire(c);
			if (c is MonoBehaviour m) { behaviours.Add(m); Refresh(m); }
			return c;
		}

		internal static void SetActive(GameObject g, bool value)
		{
			bool was = g.activeInHierarchy;
			g.activeSelfValue = value;
			ActiveChanged(g, was);
		}
		internal static void ActiveChanged(GameObject g, bool wasActive)
		{
			if (wasActive == g.activeInHierarchy) return;
			foreach (GameObject d in Subtree(g).ToList())
				foreach (MonoBehaviour m in d.components.OfType<MonoBehaviour>().ToList()) Refresh(m);
		}
		internal static void SetEnabled(Behaviour b, bool value)
		{
			b.enabledValue = value;
			if (b is MonoBehaviour m) Refresh(m);
		}
		/// <summary>Brings Awake/OnEnable/OnDisable up to date with the object's state.</summary>
		static void Refresh(MonoBehaviour m)
		{
			if (m.destroyed || m.gameObject == null) return;
			bool active = m.gameObject.activeInHierarchy;
			if (active && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
			bool on = !m.destroyed && m.gameObject.activeInHierarchy && m.enabledValue;
			if (on && !m.enabledCalled) { m.enabledCalled = true; Call(m, "OnEnable"); }
			else if (!on && m.enabledCalled)
			{
				m.enabledCalled = false;
				Call(m, "OnDisable");
				if (!m.gameObject.activeInHierarchy) foreach (Coroutine c in m.coroutines) c.done = true;
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject g)
			{
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				RemoveRoot(g);
				foreach (GameObject d in Subtree(g).ToList())
					foreach (Component c in d.components.ToList()) DestroyComponent(c);
				foreach (GameObject d in Subtree(g).ToList()) d.destroyed = true;
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject?.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour m)
			{
				if (m.enabledCalled) { m.enabledCalled = false; Call(m, "OnDisable"); }
				if (m.awoken) Call(m, "OnDestroy");
				foreach (Coroutine co in m.coroutines) co.done = true;
				behaviours.Remove(m);
				invokes.RemoveAll(i => i.owner == m);
			}
			c.destroyed = true;
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			lock (methods)
			{
				if (methods.TryGetValue(key, out MethodInfo found)) return found;
				MethodInfo mi = null;
				for (Type t = type; t != null && mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
					mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
				methods[key] = mi;
				return mi;
			}
		}
		internal static object Call(MonoBehaviour m, string name)
		{
			MethodInfo mi = FindMethod(m.GetType(), name);
			if (mi == null) return null;
			try { return mi.Invoke(m, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}
		internal static void SendMessage(GameObject g, string name, object value)
		{
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo mi = m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (mi == null) continue;
				try { mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { value }); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}
		internal static void Invoke(MonoBehaviour m, string name, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = m, name = name, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour m, string name) { invokes.RemoveAll(i => i.owner == m && (name == null || i.name == name)); }
		internal static bool IsInvoking(MonoBehaviour m, string name) { return invokes.Any(i => i.owner == m && i.name == name); }

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!m.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = m };
			c.stack.Push(routine);
			m.coroutines.RemoveAll(x => x.done);
			m.coroutines.Add(c);
			running.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds w) c.resume = Time.time + w.seconds;
				if (y is WaitForSecondsRealtime r) c.resume = Time.unscaledTime + r.seconds;
				return;
			}
		}
		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.time >= c.resume - 1e-4f;
				case WaitForSecondsRealtime _: return Time.unscaledTime >= c.resume - 1e-4f;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				default: return Time.frameCount > c.frame;
			}
		}

		// ---- serialized references ----
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}
		static IEnumerable<FieldInfo> OwnFields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}
		/// <summary>Points each null serialized Unity-object field at the scene object of its name (in
		/// a prefab, a placeholder prefab's copy or a placeholder, its own object), or at a blank
		/// placeholder named after it.</summary>
		internal static void Wire(Component c)
		{
			Type type = c.GetType();
			if (type.Assembly == typeof(Object).Assembly || wiring.Count > 6 || !wiring.Add(type)) return;
			try
			{
				foreach (FieldInfo f in OwnFields(type))
				{
					// Unity hands a serialized array or list that the scene leaves out over empty.
					bool list = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
					if (IsSerialized(f) && (f.FieldType.IsArray || list) && f.GetValue(c) == null)
						f.SetValue(c, list ? Activator.CreateInstance(f.FieldType) : Array.CreateInstance(f.FieldType.GetElementType(), 0));
					if (!IsSerialized(f) || !typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					if ((f.GetValue(c) as Object) != null) continue;
					// Unity leaves an unassigned serialized reference null; here it gets a scene
					// object of that name, a new placeholder child of the owner, or a blank asset.
					Object value = Resolve(c, f.Name, f.FieldType);
					if (value != null) f.SetValue(c, value);
				}
			}
			finally { wiring.Remove(type); }
		}
		static Object Resolve(Component owner, string name, Type type)
		{
			bool isGo = type == typeof(GameObject);
			if (isGo || typeof(Component).IsAssignableFrom(type))
			{
				GameObject root = owner.gameObject.placeholder ? owner.gameObject : owner.transform.root.gameObject;
				IEnumerable<GameObject> candidates = owner.gameObject.isAsset || root.placeholder ? Subtree(root) : AllObjects();
				GameObject found = candidates.FirstOrDefault(g => g.name == name && !g.placeholder && g != owner.gameObject);
				if (found != null)
				{
					if (isGo) return found;
					Component existing = found.GetComponent(type);
					if (existing != null || type.IsAbstract) return existing;
					return found.AddComponent(type);
				}
				if (!isGo && (type.IsAbstract || wiring.Contains(type))) return null;
				var child = new GameObject(name, owner.gameObject.isAsset) { placeholder = true };
				child.transform.SetParent(owner.transform, false);
				if (isGo) return child;
				return child.AddComponent(type);
			}
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			var asset = (Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component oc)
			{
				var map0 = new Dictionary<Object, Object>();
				Instantiate(oc.gameObject, parent, worldPositionStays, map0);
				return map0[oc];
			}
			if (original is GameObject og) return Instantiate(og, parent, worldPositionStays, new Dictionary<Object, Object>());
			// A non-GameObject asset comes back as a new blank instance of its type, and none of
			// its fields are copied; Unity's Instantiate copies the asset's serialized data.
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			copy.name = original.name + "(Clone)";
			return copy;
		}
		static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays, Dictionary<Object, Object> map)
		{
			GameObject copy = CloneTree(original, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			SetAsset(copy, false);
			if (parent != null) copy.transform.SetParent(parent, worldPositionStays); else AddRoot(copy);
			foreach (GameObject d in Subtree(copy).ToList())
				foreach (Component c in d.components.ToList()) Wire(c);
			foreach (GameObject d in Subtree(copy).ToList())
				foreach (MonoBehaviour m in d.components.OfType<MonoBehaviour>().ToList())
				{
					behaviours.Add(m);
					Refresh(m);
				}
			return copy;
		}
		static GameObject CloneTree(GameObject g, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(g.name, true) { placeholder = g.placeholder, tag = g.tag, layer = g.layer, activeSelfValue = g.activeSelfValue };
			map[g] = copy;
			map[g.transform] = copy.transform;
			var from = (RectTransform)g.transform; var to = (RectTransform)copy.transform;
			to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
			to.sizeDelta = from.sizeDelta; to.pivot = from.pivot; to.anchorMin = from.anchorMin; to.anchorMax = from.anchorMax;
			foreach (Component c in g.components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.Attach(copy);
				if (c is Behaviour b) ((Behaviour)cc).enabledValue = b.enabledValue;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in g.transform.children)
			{
				if (child.gameObject.destroyed) continue;
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.parentValue = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					if (t.Assembly != typeof(Object).Assembly && !IsSerialized(f)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case Events.UnityEventBase e: return e.Clone(x => x is Object o2 && map.TryGetValue(o2, out Object m2) ? m2 : x);
				case Array a:
					var arr = (Array)a.Clone();
					for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
					return arr;
				case IList l when value.GetType().IsGenericType:
					var list = (IList)Activator.CreateInstance(value.GetType());
					foreach (object x in l) list.Add(Remap(x, map));
					return list;
				default: return value;
			}
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float resume;
		internal bool done;
	}
}
