// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): a headless tree of GameObjects whose components run through Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }

		// Unity's "fake null": a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o == null); }
		public override bool Equals(object o) { return o is Object x ? this == x : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj) { Engine.DontDestroyOnLoad(obj); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Instantiate(original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T copy = (T)Engine.Instantiate(original, parent, false);
			Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, false); }

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		/// <summary>A blank stand-in for something a scene or prefab would hold: it adds a component
		/// the first time code asks it for one it lacks.</summary>
		internal bool placeholder;
		/// <summary>An asset (prefab) outside every scene: its components do not run.</summary>
		internal bool isAsset;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			// Every GameObject here gets a RectTransform, even one created from code. In Unity
			// only UI objects have a RectTransform, and a plain GameObject gets a Transform. So a
			// check such as `transform is RectTransform` holds in this stub where it would fail in
			// Unity.
			transform = new RectTransform();
			transform.Attach(this);
			components.Add(transform);
			if (!asset) Engine.AddRoot(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed || !activeSelfValue) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		public void SetActive(bool value) { Engine.SetActive(this, value); }
		public bool CompareTag(string t) { return tag == t; }
		public void SendMessage(string method, object value = null) { Engine.SendMessage(this, method, value); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			// A placeholder creates the missing component on first lookup and returns it. Unity's
			// GetComponent only returns null when no component matches.
			if (placeholder && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
				return AddComponent(type);
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		/// <summary>The object itself is searched even when inactive, its children only when active;
		/// a placeholder with none adds one.</summary>
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			// Components on the object itself are found even when it is inactive. Unity's
			// GetComponentInChildren returns only components on active GameObjects unless
			// includeInactive is set, so for an inactive object it gives null.
			T found = GetComponents<T>().Concat(GetComponentsInChildren<T>(includeInactive)).FirstOrDefault();
			return found != null || !placeholder ? found : GetComponent<T>();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> list, bool inactive)
		{
			if (!inactive && !g.activeInHierarchy && !g.isAsset) return;
			list.AddRange(g.components.Where(c => !c.destroyed).OfType<T>());
			foreach (Transform c in g.transform.children.ToArray()) Collect(c.gameObject, list, inactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				// Climbs the parents without checking whether each object is active. Unity's
				// GetComponentInParent skips inactive GameObjects, so this stub can return a
				// component that Unity would not.
				T c = t.gameObject.components.Where(x => !x.destroyed).OfType<T>().FirstOrDefault();
				if (c != null) return c;
			}
			return default(T);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject r in Engine.Roots())
					if (r.name == parts[0] && r.activeInHierarchy)
					{
						Transform t = r.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return Engine.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal void Attach(GameObject g) { go = g; }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public bool CompareTag(string t) { return go.CompareTag(t); }
		public void SendMessage(string method, object value = null) { Engine.SendMessage(go, method, value); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { Engine.SetEnabled(this, value); } }
		public bool isActiveAndEnabled { get { return enabledValue && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null));
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines) if (c.stack.Count > 0 && c.stack.ToArray().Last() == routine) c.done = true;
		}
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; }
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1f); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform parentValue;
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool wasActive = go.activeInHierarchy;
			if (parentValue != null) parentValue.children.Remove(this); else Engine.RemoveRoot(go);
			parentValue = p;
			if (p != null) p.children.Add(this); else if (!go.isAsset) Engine.AddRoot(go);
			if (p != null && p.go.isAsset != go.isAsset) Engine.SetAsset(go, p.go.isAsset);
			if (worldPositionStays) { position = pos; rotation = rot; localScale = Vector3.Scale(scale, Inverse(p == null ? Vector3.one : p.lossyScale)); }
			Engine.ActiveChanged(go, wasActive);
		}
		static Vector3 Inverse(Vector3 s) { return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z); }

		public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); } }
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return Vector3.Scale(Inverse(lossyScale), Quaternion.Inverse(rotation) * (p - position)); }
		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.children.FirstOrDefault(c => c.go.name == part && !c.go.destroyed);
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public void SetSiblingIndex(int i)
		{
			if (parentValue == null) return;
			parentValue.children.Remove(this);
			parentValue.children.Insert(Math.Max(0, Math.Min(i, parentValue.children.Count)), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// The size comes from sizeDelta alone, and the anchors are ignored. In Unity, anchors that
		/// are spread apart add the parent's size times (anchorMax − anchorMin) to the rect. So a
		/// stretched element reports a rect here that is smaller than Unity's.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}
}
