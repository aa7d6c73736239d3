// Stand-in for UnityEngine.UI, .EventSystems, .Events and .SceneManagement: headless widgets that
// keep their state (text, toggles, sliders) and fire their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase Clone(Func<object, object> remap);
		/// <summary>A copied listener calls the copy of its target, and of the objects it was given,
		/// as Unity's persistent listeners do.</summary>
		internal static List<T> Copy<T>(List<T> calls, Func<object, object> remap) where T : Delegate
		{
			return calls.Select(c =>
			{
				object target = Remap(c.Target, remap);
				return target == c.Target ? c : (T)Delegate.CreateDelegate(typeof(T), target, c.Method);
			}).ToList();
		}
		/// <summary>A lambda's captured variables, copied with the objects among them remapped.</summary>
		static object Remap(object target, Func<object, object> remap)
		{
			if (target == null || !Attribute.IsDefined(target.GetType(), typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute))) return remap(target);
			var own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
			object copy = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(target, null);
			foreach (System.Reflection.FieldInfo f in target.GetType().GetFields(own)) f.SetValue(copy, Remap(f.GetValue(target), remap));
			return copy;
		}
	}
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction c in calls.ToList()) c(); }
		internal override UnityEventBase Clone(Func<object, object> remap) { var e = (UnityEvent)MemberwiseClone(); e.calls = Copy(calls, remap); return e; }
	}
	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToList()) c(arg0); }
		internal override UnityEventBase Clone(Func<object, object> remap) { var e = (UnityEvent<T0>)MemberwiseClone(); e.calls = Copy(calls, remap); return e; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}
	public enum LoadSceneMode { Single, Additive }
	public static class SceneManager
	{
		/// <summary>Loads at the end of the frame: the old scene's objects are destroyed and the
		/// builder that the start program registered for the name makes the new one.</summary>
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName, null); }
		/// <summary>
		/// The mode is ignored, so an additive load replaces the scene as a single load does,
		/// unlike Unity.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			Engine.LoadScene(sceneName, op);
			return op;
		}
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 delta;
		public Camera pressEventCamera;
		public PointerEventData(EventSystem eventSystem) { }
	}
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

	/// <summary>Runs the callbacks registered for each pointer event it receives.</summary>
	public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers = new List<Entry>();
		void Execute(EventTriggerType id, BaseEventData data)
		{
			foreach (Entry e in triggers.ToList()) if (e.eventID == id) e.callback.Invoke(data);
		}
		public void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
		public void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		public void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
	}

	/// <summary>The selection that a click sets before its handlers run.</summary>
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current = new EventSystem();
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
		/// <summary>
		/// Always false here, where Unity reports whether the pointer is over an object that its
		/// raycasters hit.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }
	}
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	/// <summary>A mesh as a plain triangle list of UI vertices.</summary>
	public class Mesh : Object { public readonly List<UnityEngine.UI.UIVertex> vertices = new List<UnityEngine.UI.UIVertex>(); }
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}
	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string value = "";
		public virtual string text { get { return value; } set { this.value = value ?? ""; } }
		public int fontSize = 14;
		public Font font;
		public TextAnchor alignment;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize = 10;
		public int resizeTextMaxSize = 40;
		/// <summary>With best fit, the largest size from the range at which the text fits the width.</summary>
		public TextGenerator cachedTextGenerator
		{
			get
			{
				int size = fontSize;
				if (resizeTextForBestFit)
				{
					size = resizeTextMaxSize;
					while (size > resizeTextMinSize && value.Length * size * 0.5f > rectTransform.sizeDelta.x) size--;
				}
				return new TextGenerator { fontSizeUsedForBestFit = size };
			}
		}
		/// <summary>A plain measure: ten units a character at size 20.</summary>
		public float preferredWidth { get { return value.Length * fontSize * 0.5f; } }
		public float preferredHeight { get { return fontSize * 1.2f * (value.Count(c => c == '\n') + 1); } }
	}

	public class TextGenerator { public int fontSizeUsedForBestFit; }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
	}
	public class RawImage : MaskableGraphic { public Texture texture; }

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public virtual void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// Only the button's own interactable flag is checked; Unity also blocks the click when a
		/// CanvasGroup above it is not interactable.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { if (IsActive() && interactable) onClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		bool on = true;
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (on && group != null) group.NotifyToggleOn(this);
				onValueChanged.Invoke(on);
			}
		}
		/// <summary>
		/// A click turns an on toggle off even inside a group, where Unity keeps it on unless the
		/// group allows switching off.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { if (IsActive() && interactable) isOn = !isOn; }
	}
	public class ToggleGroup : UIBehaviour
	{
		internal void NotifyToggleOn(Toggle t)
		{
			foreach (Toggle other in FindObjectsOfType<Toggle>())
				if (other != t && other.group == this) other.isOn = false;
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f;
		public float maxValue = 1f;
		public bool wholeNumbers;
		float current;
		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				// Changing minValue or maxValue later does not clamp the stored value again, as
				// Unity's slider does.
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Scrollbar : Selectable { public float value; public float size; }

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		/// <summary>
		/// Nothing in this stub invokes onEndEdit, since no editing takes place, while Unity fires
		/// it when editing ends.
		/// </summary>
		public SubmitEvent onEndEdit = new SubmitEvent();
		public int characterLimit;
		public Graphic placeholder;
		string value = "";
		public string text
		{
			get { return value; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == this.value) return;
				this.value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public bool horizontal = true, vertical = true;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		/// <summary>
		/// A plain field here: setting it neither moves content nor fires onValueChanged, as
		/// Unity's ScrollRect does.
		/// </summary>
		public Vector2 normalizedPosition = Vector2.zero;
		public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition = new Vector2(normalizedPosition.x, value); } }
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
	}


	/// <summary>Builds a graphic's mesh as a triangle stream: every three vertices make one triangle.</summary>
	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> stream = new List<UIVertex>();
		public VertexHelper() { }
		public VertexHelper(Mesh mesh) { stream.AddRange(mesh.vertices); }
		public void GetUIVertexStream(List<UIVertex> output) { output.Clear(); output.AddRange(stream); }
		/// <summary>
		/// Replaces the whole stream, where Unity's VertexHelper appends to it. Because of this,
		/// Shadow.ModifyMesh here needs no Clear call before it.
		/// </summary>
		public void AddUIVertexTriangleStream(List<UIVertex> verts) { stream.Clear(); stream.AddRange(verts); }
		public void Clear() { stream.Clear(); }
		public void FillMesh(Mesh mesh) { mesh.vertices.Clear(); mesh.vertices.AddRange(stream); }
		public void Dispose() { }
	}

	/// <summary>An effect that changes the mesh of the graphic on its object.</summary>
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		public virtual void ModifyMesh(Mesh mesh)
		{
			using (var vh = new VertexHelper(mesh))
			{
				ModifyMesh(vh);
				vh.FillMesh(mesh);
			}
		}
		public abstract void ModifyMesh(VertexHelper vh);
	}
	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance = new Vector2(1f, -1f);
		public bool useGraphicAlpha = true;
		public override void ModifyMesh(VertexHelper vh)
		{
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			ApplyShadowZeroAlloc(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
			vh.AddUIVertexTriangleStream(verts);
		}
		/// <summary>Keeps a copy of each vertex of [start, end) at the end of the list, on top, and
		/// turns the vertex itself into its shadow: moved by (x, y) and in the shadow colour.</summary>
		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			for (int i = start; i < end; i++)
			{
				UIVertex v = verts[i];
				verts.Add(v);
				Color32 c = color;
				if (useGraphicAlpha) c.a = (byte)(c.a * v.color.a / 255);
				v.position += new Vector3(x, y, 0);
				v.color = c;
				verts[i] = v;
			}
		}
	}
	/// <summary>
	/// Adds nothing to Shadow, so it draws one offset copy, unlike Unity's Outline, which draws
	/// four.
	/// </summary>
	public class Outline : Shadow { }

	public class LayoutElement : UIBehaviour { public float preferredWidth = -1, preferredHeight = -1, minWidth = -1, minHeight = -1; }
}
