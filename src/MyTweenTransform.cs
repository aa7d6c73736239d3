/*
 * Moves, scales and rotates this object's transform between two poses as the tween factor
 * advances. In one mode a pair of Transforms supplies both poses, read fresh on every update. In
 * the other, explicit target values are blended against the local pose the object had on its first
 * update. The Begin overloads choose the mode by setting or clearing from and to, and a zero or
 * negative duration applies the end pose at once.
 */
using UnityEngine;

public class MyTweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    public Vector3 localPos;
    public Vector3 localScale;
    public Quaternion localRot;
    public bool parentWhenFinished = false;

    Transform mTrans;

    Vector3 mPos;
    Quaternion mRot;
    Vector3 mScale;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // The start pose is captured only while mTrans is still null, so it is the pose at the
        // first update, and later Begin calls on the same component blend from that same start.
        if (mTrans == null)
        {
            mTrans = transform;
            mPos = mTrans.localPosition;
            mScale = mTrans.localScale;
            mRot = mTrans.localRotation;
        }

        if (from != null)
        {
            mTrans.localPosition = from.localPosition * (1f - factor) + to.localPosition * factor;
            mTrans.localScale = from.localScale * (1f - factor) + to.localScale * factor;
            mTrans.localRotation = Quaternion.Slerp(from.localRotation, to.localRotation, factor);
        }
        else
        {
            // With mPos (0,0,0), localPos (4,0,0) and factor 0.25, the position becomes (1,0,0).
            mTrans.localPosition = mPos * (1f - factor) + localPos * factor;
            mTrans.localScale = mScale * (1f - factor) + localScale * factor;
            mTrans.localRotation = Quaternion.Slerp(mRot, localRot, factor);
        }
    }

    static public MyTweenTransform Begin(GameObject go, float duration, Transform to)
    {
        // Copies to's values at call time, so later movement of to is not followed.
        return Begin(go, duration, to.localPosition, to.localScale, to.localRotation);
    }
    static public MyTweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
    {
        MyTweenTransform comp = UITweener.Begin<MyTweenTransform>(go, duration);
        comp.from = from;
        comp.to = to;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    static public MyTweenTransform Begin(GameObject go, float duration, Vector3 localPos, Vector3 localScale, Quaternion localRot)
    {
        MyTweenTransform comp = UITweener.Begin<MyTweenTransform>(go, duration);
        comp.from = null;
        comp.to = null;
        comp.localPos = localPos;
        comp.localScale = localScale;
        comp.localRot = localRot;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
