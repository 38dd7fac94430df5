// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenPosition, TweenRotation, TweenColor) and
// TypewriterEffect: they move their value from `from` to `to` over `duration` in Update (straight, or along the
// animationCurve the scripts set) and fire onFinished at the end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve;   // none: straight
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;   // how far along, 0 to 1

    void Update()
    {
        mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.unscaledDeltaTime / duration) : 1f;
        Sample(mFactor, mFactor == 1f);
        if (mFactor < 1f) return;
        enabled = false;
        // A delegate added more than once (same target and method) stays in the list once.
        var finished = onFinished;
        onFinished = new List<EventDelegate>();
        foreach (var ed in finished) if (!onFinished.Contains(ed)) onFinished.Add(ed);
        EventDelegate.Execute(finished);
    }

    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor, isFinished);
    }

    // Goes on from where it is (the scripts play tweens forward only).
    public void Play(bool forward = true) { enabled = true; }
    public void ResetToBeginning()
    {
        mFactor = 0f;
        Sample(0f, false);
    }
    protected abstract void OnUpdate(float factor, bool isFinished);

    // The object's tween of type T (added if it has none), started afresh: straight, from the beginning.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var own = go.GetComponents<T>();
        T comp = own.Length > 0 ? own[0] : go.AddComponent<T>();
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.animationCurve = null;
        comp.enabled = true;
        return comp;
    }

    // The object's own UIRect (widget or panel) if it has one, else the first in its children (NGUI's lookup).
    internal static UIRect FindRect(GameObject go)
    {
        var own = go.GetComponents<UIRect>();
        if (own.Length > 0) return own[0];
        var sub = go.GetComponentsInChildren<UIRect>(true);
        return sub.Length > 0 ? sub[0] : null;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    bool mCached; UIRect mRect; SpriteRenderer mSr; float mHeld = 1f;

    void Cache()
    {
        mCached = true;
        var own = GetComponents<UIRect>();
        mRect = own.Length > 0 ? own[0] : null;
        var srs = GetComponents<SpriteRenderer>();
        mSr = srs.Length > 0 ? srs[0] : null;
        if (mRect == null && mSr == null) mRect = FindRect(gameObject);
    }
    float value
    {
        get { if (!mCached) Cache(); return mRect != null ? mRect.alpha : mSr != null ? mSr.color.a : mHeld; }
        set
        {
            if (!mCached) Cache();
            if (mRect != null) mRect.alpha = value;
            else if (mSr != null) { var c = mSr.color; c.a = value; mSr.color = c; }
            else mHeld = value;
        }
    }
    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    Vector3 value { get => transform.localScale; set => transform.localScale = value; }
    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }
    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    Quaternion value { get => transform.localRotation; set => transform.localRotation = value; }
    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    bool mCached; UIWidget mWidget; SpriteRenderer mSr; Color mHeld = Color.white;

    void Cache()
    {
        mCached = true;
        var w = GetComponents<UIWidget>(); mWidget = w.Length > 0 ? w[0] : null;
        var s = GetComponents<SpriteRenderer>(); mSr = s.Length > 0 ? s[0] : null;
    }
    Color value
    {
        get { if (!mCached) Cache(); return mWidget != null ? mWidget.color : mSr != null ? mSr.color : mHeld; }
        set
        {
            if (!mCached) Cache();
            if (mWidget != null) mWidget.color = value; else if (mSr != null) mSr.color = value; else mHeld = value;
        }
    }
    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

// Shows the UILabel's text on the same object charsPerSecond characters a second, then runs onFinished.
public class TypewriterEffect : MonoBehaviour
{
    const int charsPerSecond = 20;   // NGUI's default
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UILabel mLabel;
    string mFullText;   // the label's text, read at the start
    float mTime;
    bool mActive;

    // Starts again on the label's text; one under way is finished first.
    public void ResetToBeginning()
    {
        Finish();
        mActive = true;
        mFullText = null;
        Update();
    }

    // Shows the whole text and runs onFinished.
    void Finish()
    {
        if (!mActive) return;
        mActive = false;
        if (mFullText != null) mLabel.text = mFullText;
        EventDelegate.Execute(onFinished);
    }

    void OnEnable() { mActive = true; mFullText = null; }

    void Update()
    {
        if (!mActive) return;
        if (mFullText == null)
        {
            mLabel = GetComponent<UILabel>();
            mFullText = mLabel.text;
            mTime = 0f;
        }
        else mTime += Time.unscaledDeltaTime;
        int shown = 1 + (int)(mTime * charsPerSecond);
        if (shown >= mFullText.Length) Finish();
        else mLabel.text = mFullText.Substring(0, shown);
    }
}
