// Stand-in for NGUI's tweens (UITweener, TweenPosition/Scale/Rotation/Alpha/Transform) and
// EventDelegate: a tween moves its value from 'from' to 'to' over 'duration' after 'delay', then
// runs onFinished once and disables itself.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback callback;
	public EventDelegate(Callback call) { callback = call; }
	public void Execute() { callback?.Invoke(); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		var d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}
	public static void Set(List<EventDelegate> list, Callback callback) { list.Clear(); Add(list, callback); }
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }
	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public AnimationCurve animationCurve = new AnimationCurve();
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float elapsed;
	float factor;

	protected virtual void Update()
	{
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed < delay) return;
		float t = duration > 0f ? (elapsed - delay) / duration : 1f;
		if (style == Style.Once)
		{
			Sample(Mathf.Clamp01(t), t >= 1f);
			if (t >= 1f)
			{
				enabled = false;
				EventDelegate.Execute(onFinished);
			}
		}
		else Sample(style == Style.Loop ? Mathf.Repeat(t, 1f) : Mathf.PingPong(t, 1f), false);
	}

	public void Sample(float f, bool isFinished)
	{
		factor = Mathf.Clamp01(f);
		float v = factor;
		if (method == Method.EaseIn) v = 1f - Mathf.Cos(v * Mathf.PI / 2f);
		else if (method == Method.EaseOut) v = Mathf.Sin(v * Mathf.PI / 2f);
		else if (method == Method.EaseInOut) v = (1f - Mathf.Cos(v * Mathf.PI)) / 2f;
		// The eased value goes to OnUpdate as it is: animationCurve is never evaluated in this
		// stub, whereas NGUI passes the value through that curve.
		OnUpdate(v, isFinished);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	/// <summary>
	/// Both are empty here and none of the tweens in this file override them, so calling them
	/// leaves from and to unchanged; in NGUI each tween sets its from (or to) to its current value.
	/// </summary>
	public virtual void SetStartToCurrentValue() { }
	public virtual void SetEndToCurrentValue() { }
	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.elapsed = 0f;
		comp.factor = 0f;
		comp.delay = 0f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
	/// <summary>The shared end of each Begin: a zero duration lands at once.</summary>
	protected static T Finish<T>(T comp, float duration) where T : UITweener
	{
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	public bool worldSpace;
	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}
	protected override void OnUpdate(float f, bool isFinished) { value = Vector3.LerpUnclamped(from, to, f); }
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = comp.value;
		comp.to = pos;
		return Finish(comp, duration);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float f, bool isFinished) { value = Vector3.LerpUnclamped(from, to, f); }
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		return Finish(comp, duration);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
	protected override void OnUpdate(float f, bool isFinished) { value = Quaternion.Euler(Vector3.LerpUnclamped(from, to, f)); }
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = comp.value.eulerAngles;
		comp.to = rot.eulerAngles;
		return Finish(comp, duration);
	}
}

/// <summary>Fades a CanvasGroup where the object has one, else its Graphic's colour.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	public float value
	{
		get
		{
			CanvasGroup g = GetComponent<CanvasGroup>();
			if (g != null) return g.alpha;
			Graphic gr = GetComponent<Graphic>();
			return gr != null ? gr.color.a : 1f;
		}
		set
		{
			CanvasGroup g = GetComponent<CanvasGroup>();
			if (g != null) { g.alpha = value; return; }
			Graphic gr = GetComponent<Graphic>();
			if (gr != null) gr.color = new Color(gr.color.r, gr.color.g, gr.color.b, value);
		}
	}
	protected override void OnUpdate(float f, bool isFinished) { value = Mathf.Lerp(from, to, f); }
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		return Finish(comp, duration);
	}
}

/// <summary>Moves, rotates and scales an object from one transform's place to another's.</summary>
public class TweenTransform : UITweener
{
	public Transform from, to;
	Vector3 startPos, startScale;
	Quaternion startRot;
	protected override void OnUpdate(float f, bool isFinished)
	{
		if (to == null) return;
		Vector3 p = from != null ? from.position : startPos;
		Vector3 s = from != null ? from.localScale : startScale;
		Quaternion r = from != null ? from.rotation : startRot;
		transform.position = Vector3.LerpUnclamped(p, to.position, f);
		transform.localScale = Vector3.LerpUnclamped(s, to.localScale, f);
		transform.rotation = Quaternion.Slerp(r, to.rotation, f);
	}
	public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
	{
		TweenTransform comp = Begin<TweenTransform>(go, duration);
		comp.startPos = go.transform.position;
		comp.startScale = go.transform.localScale;
		comp.startRot = go.transform.rotation;
		comp.from = from;
		comp.to = to;
		return Finish(comp, duration);
	}
}
