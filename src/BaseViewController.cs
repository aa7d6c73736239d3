/*
 * Gives screen elements a scale factor from the real screen size against a 1280x720 reference and
 * helpers that read and set their edges in screen units. Awake must run first: it stores the
 * screen size and derives Ratio from it, and every edge getter and setter and the NGUI tween
 * moveTo depend on Ratio. Motion runs two ways. NGUI tweeners take eased moves, scales and
 * rotations. The nested ValueAnimator runs coroutines that step a Vector3 at a fixed rate and push
 * each value into a setter. Each controller owns one animator for position and one for alpha, so a
 * new move cancels the old one but leaves a running fade alone.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class BaseViewController : MonoBehaviour
{
    /// <summary>
    /// Parameterless callback run by StartDelay once its wait ends.
    /// </summary>
    public delegate void Function();

    /// <summary>
    /// Reference resolution that getRatio compares the screen against. Match 0 scales by width
    /// only, 1 by height only, and values in between blend the two.
    /// </summary>
    protected int Resolution_X = 1280;
    protected int Resolution_Y = 720;
    protected float Match = 0f;

    /// <summary>
    /// Multiplier from canvas units to screen units, set once in Awake; changing the fields above
    /// later has no effect until getRatio is called again.
    /// </summary>
    protected float Ratio = 1f;

	/// <summary>
	/// Captured once in Awake and not refreshed when the window is resized.
	/// </summary>
	protected int ScreenWidth;
	protected int ScreenHeight;

    /// <summary>
    /// One animator per channel, so a second moveTo cuts short the first while a running alphaTo
    /// keeps going.
    /// </summary>
    private ValueAnimator positionAnmator;
    private ValueAnimator alphaAnimator;

	/// <summary>
	/// Screen size must be stored before getRatio runs, since getRatio reads it; subclasses
	/// overriding Awake need to call this base version.
	/// </summary>
	protected virtual void Awake()
	{
		ScreenWidth = Screen.width;
		ScreenHeight = Screen.height;
		Ratio = getRatio();
    }

    void Start()
    {

    }

    void Update()
    {
    }

	public int getScreenWidth()
	{
		return ScreenWidth;
	}

	public int getScreenHeight()
	{
		return ScreenHeight;
	}

	public float getRatio()
	{
		// Example: a 1920x1080 screen with Match 0 gives 1920/1280 = 1.5. A 1280x1024 screen with
		// Match 0.5 gives 1*0.5 + (1024/720)*0.5 ≈ 1.21.
		return (float)getScreenWidth() / Resolution_X * (1 - Match) + (float)getScreenHeight() / Resolution_Y * Match;
	}

    /// <summary>
    /// Scales only x and y by Ratio; z passes through unchanged.
    /// </summary>
    public Vector3 getRealPosition(Vector3 position) {
        position.x = position.x * Ratio;
        position.y = position.y * Ratio;
        return position;
    }

    public Vector3 getRealPosition(float x, float y, float z) {
        return getRealPosition(new Vector3(x, y, z));
    }

    public float getWidthRect()
    {
        // Rect sizes are in canvas units, so they are multiplied by Ratio to match the world
        // positions used by the edge helpers.
        return GetComponent<RectTransform>().rect.width * Ratio;
    }

    public float getHeightRect()
    {
        return GetComponent<RectTransform>().rect.height * Ratio;
    }

    public void setSizeRect(float width, float height) {
        GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    public float getLeftRect()
    {
        // rect.x is the left edge relative to the pivot. Example: width 200 with a centred pivot
        // gives rect.x = -100; at Ratio 1.5 and position x 960 the left edge is 960 - 150 = 810,
        // and getRightRect gives 810 + 300 = 1110.
        return getPosition().x + GetComponent<RectTransform>().rect.x * Ratio;
    }

    public float getBotRect() {
        return getPosition().y + GetComponent<RectTransform>().rect.y * Ratio;
    }

    public float getRightRect()
    {
        return getLeftRect() + getWidthRect();
    }

    public float getTopRect() {
        return getBotRect() + getHeightRect();
    }

    public float getCenterRect()
    {
        return getLeftRect() + getWidthRect() / 2;
    }

    public float getMidRect() {
        return getBotRect() + getHeightRect() / 2;
    }

    public void setLeftRect(float left)
    {
        Vector3 pos = getPosition();
        // Inverse of getLeftRect: moves the pivot so that the left edge lands on the given value,
        // whatever the pivot is.
        pos.x = left - GetComponent<RectTransform>().rect.x * Ratio;
        setPosition(pos);
    }

    public void setBotRect(float bot) {
        Vector3 pos = getPosition();
        pos.y = bot - GetComponent<RectTransform>().rect.y * Ratio;
        setPosition(pos);
    }

    public void setRightRect(float right)
    {
        // Right, top, centre and mid setters reduce to the left or bottom setter by subtracting
        // the scaled size or half of it.
        setLeftRect(right - getWidthRect());
    }

    public void setTopRect(float top) {
        setBotRect(top - getHeightRect());
    }

    public void setCenterRect(float center)
    {
        setLeftRect(center - getWidthRect() / 2);
    }

    public void setMidRect(float mid) {
        setBotRect(mid - getHeightRect() / 2);
    }

    /// <summary>
    /// World-space position, the same space the edge helpers and the ValueAnimator moves use.
    /// </summary>
    public Vector3 getPosition()
	{
		return transform.position;
	}

	public void setPosition(Vector3 position)
	{
		transform.position = position;
	}

	public void setPosition(float x, float y, float z)
	{
		setPosition(new Vector3(x, y, z));
	}

	public void setPositionX(float x)
	{
		Vector3 pos = getPosition();
		pos.x = x;
		setPosition(pos);
	}

	public void setPositionY(float y)
	{
		Vector3 pos = getPosition();
		pos.y = y;
		setPosition(pos);
	}

	public void setPositionZ(float z)
	{
		Vector3 pos = getPosition();
		pos.z = z;
		setPosition(pos);
	}

	public Vector3 getScale()
	{
		return transform.localScale;
	}

	public void setScale(Vector3 scale)
	{
		transform.localScale = scale;
	}

	public void setScale(float x, float y, float z)
	{
		setScale(new Vector3(x, y, z));
	}

	public void setScaleX(float x)
	{
		Vector3 sca = getScale();
		sca.x = x;
		setScale(sca);
	}

	public void setScaleY(float y)
	{
		Vector3 sca = getScale();
		sca.y = y;
		setScale(sca);
	}

	public void setScaleZ(float z)
	{
		Vector3 sca = getScale();
		sca.z = z;
		setScale(sca);
	}

	public Vector3 getRotation()
	{
		return transform.eulerAngles;
	}

	public void setRotation(Vector3 rotation)
	{
		transform.eulerAngles = rotation;
	}

	public void setRotation(float x, float y, float z)
	{
		setRotation(new Vector3(x, y, z));
	}

	public void setRotationX(float x)
	{
		Vector3 rot = getRotation();
		rot.x = x;
		setRotation(rot);
	}

	public void setRotationY(float y)
	{
		Vector3 rot = getRotation();
		rot.y = y;
		setRotation(rot);
	}

	public void setRotationZ(float z)
	{
		Vector3 rot = getRotation();
		rot.z = z;
		setRotation(rot);
	}

	public float getAlpha()
	{
		CanvasGroup cg = GetComponent<CanvasGroup>();
		if (cg != null)
		{
			return cg.alpha;
		}
		else {
			return 1;
		}
	}

	public void setAlpha(float alpha)
	{
		CanvasGroup cg = GetComponent<CanvasGroup>();
		if (cg != null)
		{
            cg.alpha = alpha;
		}
	}

    public float getImageColorAlpha() {
        Image image = GetComponent<Image>();
        if (image != null) {
            return image.color.a;
        }
        return 1;
    }

    public void setImageColorAlpha(float alpha) {
        Image image = GetComponent<Image>();
        if (image != null) {
            Color color = image.color;
            color.a = alpha;
            image.color = color;
        }
    }

	public void moveTo(float duration, Vector3 position, UITweener.Method ease)
	{
		// Turns the world target into an offset from the parent, then divides out Ratio, because
		// the tween is given a position relative to the parent. Example: target x 700, parent x
		// 640, Ratio 1.5 gives 40. The parent must carry a BaseViewController, or the GetComponent
		// result is null.
		position.x -= getParent().GetComponent<BaseViewController>().getPosition().x;
		position.y -= getParent().GetComponent<BaseViewController>().getPosition().y;
		position.x = position.x / Ratio;
		position.y = position.y / Ratio;

		TweenPosition tp = TweenPosition.Begin(gameObject, duration, position);
		tp.method = ease;
		// Drops finish callbacks still attached to the tweener, so none from an earlier tween
		// fires when this one ends.
		tp.onFinished.Clear();
	}

	public void moveBy(float duration, Vector3 deltaPosition, UITweener.Method ease)
	{
		Vector3 pos = getPosition();
		Vector3 po = new Vector3();
		po.x = pos.x + deltaPosition.x;
		po.y = pos.y + deltaPosition.y;
		po.z = pos.z + deltaPosition.z;
		moveTo(duration, po, ease);
	}

    public void moveCenterTo(float duration, Vector3 position, UITweener.Method ease) {
        // Finds the offset from the rect's current centre and middle to the target, then moves the
        // pivot by that same offset.
        Vector3 pos = getPosition();
        pos.x = getCenterRect();
        pos.y = getMidRect();

        Vector3 de = new Vector3();
        de.x = position.x - pos.x;
        de.y = position.y - pos.y;
        de.z = position.z - pos.z;

        moveBy(duration, de, ease);
    }

	public void moveToPivotParent(float duration, UITweener.Method ease)
	{
		// Local zero puts this element's pivot on its parent's pivot.
		TweenPosition tp = TweenPosition.Begin(gameObject, duration, new Vector3(0, 0, 0));
		tp.method = ease;
		tp.onFinished.Clear();
	}

	public void scaleTo(float duration, Vector3 scale, UITweener.Method ease)
	{
		TweenScale ts = TweenScale.Begin(gameObject, duration, scale);
		ts.method = ease;
		ts.onFinished.Clear();
	}

	public void scaleBy(float duration, Vector3 deltaScale, UITweener.Method ease)
	{
		Vector3 scale = getScale();
		Vector3 sca = new Vector3();
		// Multiplies each axis, so (2,2,1) doubles x and y and leaves z as it was.
		sca.x = scale.x * deltaScale.x;
		sca.y = scale.y * deltaScale.y;
		sca.z = scale.z * deltaScale.z;
		scaleTo(duration, sca, ease);
	}

	public void rotationTo(float duration, Vector3 rotation, UITweener.Method ease)
	{
		// Euler angles are turned into a quaternion because the rotation tween is given its target
		// that way.
		Quaternion quat = getQuaternion(rotation);
		TweenRotation tr = TweenRotation.Begin(gameObject, duration, quat);
		tr.method = ease;
		tr.onFinished.Clear();
	}

	public void rotationBy(float duration, Vector3 deltaRotation, UITweener.Method ease)
	{
		Vector3 rotation = getRotation();
		Vector3 rot = new Vector3();
		// Adds to eulerAngles as Unity reports them, which can differ in form from the angles that
		// were set (for example 0..360 rather than negative values).
		rot.x = rotation.x + deltaRotation.x;
		rot.y = rotation.y + deltaRotation.y;
		rot.z = rotation.z + deltaRotation.z;
		rotationTo(duration, rot, ease);
	}

	public void moveTo(float duration, ValueAnimator.Ease ease, Vector3 position)
	{
		// Created lazily and then reused, which lets a new move cancel one still running on this
		// controller.
		if(positionAnmator==null)positionAnmator = new ValueAnimator();
		// Starts from the current world position; the coroutine runs on this component, so it
		// stops if the object is disabled or destroyed.
		StartCoroutine(positionAnmator.getFloat(getPosition(), position, duration, ease, delegate(Vector3 value) {
			setPosition(value);
        }));
    }

	public void moveBy(float duration, ValueAnimator.Ease ease, Vector3 deltaPosition)
	{
		Vector3 pos = getPosition();
		Vector3 po = new Vector3();
		po.x = pos.x + deltaPosition.x;
		po.y = pos.y + deltaPosition.y;
		po.z = pos.z + deltaPosition.z;
		moveTo(duration, ease, po);
	}

	public void alphaTo(float duration, ValueAnimator.Ease ease, float alpha)
	{
		if (alphaAnimator == null) alphaAnimator = new ValueAnimator();
		// Alpha rides in the x component; y and z stay zero and are ignored by the setter.
		StartCoroutine(alphaAnimator.getFloat(new Vector3(getAlpha(), 0, 0), new Vector3(alpha, 0, 0), duration, ease, delegate(Vector3 value) {
			setAlpha(value.x);
        }));
    }

    public GameObject AddView(GameObject gameObject)
    {
        // Clones the given object without parenting it; callers attach the copy with AddChild or
        // SetParent.
        return Object.Instantiate(gameObject);
    }

    public void RemoveView(GameObject gameObject)
    {
        // Unity destroys the object at the end of the current frame, not immediately.
        Destroy(gameObject);
    }

    public void AddChild(GameObject child)
    {
        // Unity's default keeps the child's world position, so its local position changes to match
        // the new parent.
        child.transform.SetParent(this.transform);
    }

    public void RemoveChild(GameObject child)
    {
        child.transform.SetParent(null);
    }

    public void SetParent(GameObject parent)
    {
        transform.SetParent(parent.transform);
    }

    public void SetNullParent()
    {
        transform.SetParent(null);
    }

    public GameObject getParent()
    {
        // Requires a parent; a root object has a null transform.parent, and reading gameObject
        // from it throws.
        return transform.parent.gameObject;
    }

    public Quaternion getQuaternion(Vector3 rotation)
    {
        return Quaternion.Euler(rotation);
    }

    public float getRadian(float angle)
    {
        return angle * Mathf.PI / 180;
    }

    public float getAngle(float radian)
    {
        return radian * 180 / Mathf.PI;
    }

    /// <summary>
    /// Coroutine-driven tween that steps a Vector3 from start to end at a fixed frame rate and
    /// passes every intermediate value to a callback.
    /// </summary>
    public class ValueAnimator
    {
        /// <summary>
        /// Generation counter: each getFloat call bumps it, and a running coroutine whose captured
        /// value no longer matches knows it has been superseded.
        /// </summary>
        private long key;
        private int fps = 32;
        private float stick;

        public ValueAnimator()
        {
            init();
        }

        public ValueAnimator(int fps)
        {
            this.fps = fps;
            init();
        }

        /// <summary>
        /// Shared animator, separate from the per-controller ones, so calls through it cancel each
        /// other across all users.
        /// </summary>
        public static ValueAnimator instance = null;

        public static ValueAnimator getInstance()
        {
            if (instance == null)
            {
                instance = new ValueAnimator();
            }
            return instance;
        }

        private void init()
        {
            key = long.MinValue;
            // Seconds between steps; the default 32 fps gives 0.03125.
            stick = 1f / fps;
        }

        /// <summary>
        /// Receives the current frame, the start value, the total change and the frame count, and
        /// returns the value for that frame.
        /// </summary>
        public delegate float Ease(int frame, float begin, float move, int frames);

        public delegate void Update(Vector3 value);

        public IEnumerator getFloat(Vector3 start, Vector3 end, float duration, Ease ease, Update update)
        {
            key++;
            long _lock = key;
            // Example: 0.5 s at 32 fps gives 16 frames. The loop runs frames 0 through 16
            // inclusive, so 17 values are emitted and the last equals end.
            int frames = (int)(duration * fps), frame = 0;
            // A duration under one frame would give 0 frames, and the ease would then divide by
            // zero; forcing 1 makes the value jump to end.
            if (frames == 0) frames = 1;
            Vector3 value = new Vector3();
            while (frame <= frames)
            {
                // A newer call has started on this animator, so this run snaps to its own end
                // value and stops; the newer run then takes over on its next step.
                if (key != _lock)
                {
                    update(end);
                    break;
                }
                else {
                    value.x = ease(frame, start.x, end.x - start.x, frames);
                    value.y = ease(frame, start.y, end.y - start.y, frames);
                    value.z = ease(frame, start.z, end.z - start.z, frames);
                    update(value);
                }
                // Waits in game time, and each step can overshoot by up to one frame, so the total
                // usually runs a little longer than duration.
                yield return new WaitForSeconds(stick);
                frame++;
            }
        }

        public static float LINEAR(int frame, float begin, float move, int frames)
        {
            // Linear ease. Example: frame 8 of 16 with begin 0 and change 100 gives 100*8/16 + 0 =
            // 50.
            return move * frame / frames + begin;
        }
    }

    public void StartDelay(float duration, Function function)
    {
        // Runs on this component, so the callback is lost if the object is disabled or destroyed
        // before the wait ends.
        StartCoroutine(Delay(duration, function));
    }

    IEnumerator Delay(float duration, Function function)
    {
        yield return new WaitForSeconds(duration);
        function();
    }

    void Demo()
    {
        StartDelay(5, delegate () {
            Debug.Log("StartDelay");
        });
    }

    public GameObject getCurrentSelectedGameObject()
    {

        // Needs an EventSystem in the scene; EventSystem.current is null otherwise.
        return EventSystem.current.currentSelectedGameObject;
    }

    public void setSpriteFromUrl(Image image, string url)
    {
        StartCoroutine(DownloadImage(image, url));
    }

    IEnumerator DownloadImage(Image image, string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null) yield break;
        Texture2D texture = www.texture;
        www.Dispose();
        // Takes a square of side min(width, height) from the texture's bottom-left corner. An
        // 800x600 image gives its left 600x600 region.
        int size = texture.width < texture.height ? texture.width : texture.height;
        image.sprite = Sprite.Create(texture, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
    }

}
