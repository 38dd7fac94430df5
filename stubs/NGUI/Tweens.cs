// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenPosition, TweenRotation, TweenColor) and
// TypewriterEffect: they move their value over `duration` in Update and fire onFinished at the end, as NGUI does.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public static UITweener current;
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve = DefaultCurve();
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    public bool steeperCurves = false;
    public int tweenGroup = 0;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime, mDuration, mAmountPerDelta = 1000f, mFactor;

    static AnimationCurve DefaultCurve() => new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }
    public float tweenFactor { get => mFactor; set => mFactor = Mathf.Clamp01(value); }

    protected virtual void Start() { Update(); }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted) { delta = 0; mStarted = true; mStartTime = time + delay; }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * delta;
        if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor); }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current == null)
            {
                UITweener before = current;
                current = this;
                // As NGUI: run the list, then keep the delegates that are not one-shot (duplicates merge).
                var temp = onFinished;
                onFinished = new List<EventDelegate>();
                EventDelegate.Execute(temp);
                foreach (var ed in temp) if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed, ed.oneShot);
                current = before;
            }
        }
        else Sample(mFactor, false);
    }

    void OnDisable() { mStarted = false; }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn:
                val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
                if (steeperCurves) val *= val;
                break;
            case Method.EaseOut:
                val = Mathf.Sin(0.5f * Mathf.PI * val);
                if (steeperCurves) { val = 1f - val; val = 1f - val * val; }
                break;
            case Method.EaseInOut:
                const float pi2 = Mathf.PI * 2f;
                val = val - Mathf.Sin(val * pi2) / pi2;
                if (steeperCurves) { val = val * 2f - 1f; float sign = Mathf.Sign(val); val = 1f - Mathf.Abs(val); val = 1f - val * val; val = sign * val * 0.5f + 0.5f; }
                break;
            case Method.BounceIn: val = BounceLogic(val); break;
            case Method.BounceOut: val = 1f - BounceLogic(1f - val); break;
        }
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
    }

    static float BounceLogic(float val)
    {
        if (val < 0.363636f) return 7.5685f * val * val;
        if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
        if (val < 0.90909f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
        val -= 0.9545454f; return 7.5625f * val * val + 0.984375f;
    }

    [System.Obsolete("Use PlayForward() instead")] public void Play() { Play(true); }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    public virtual void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        if (!enabled) { enabled = true; mStarted = false; }
        Update();
    }
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }
    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = null;
        foreach (var c in go.GetComponents<T>()) if (c.tweenGroup == 0) { comp = c; break; }
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        comp.animationCurve = DefaultCurve();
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
    public float value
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
    public Vector3 value { get => transform.localScale; set => transform.localScale = value; }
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
    public bool worldSpace = false;
    public Vector3 value
    {
        get => worldSpace ? transform.position : transform.localPosition;
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }
    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public bool quaternionLerp = false;
    public Quaternion value { get => transform.localRotation; set => transform.localRotation = value; }
    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = quaternionLerp ? Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor)
            : Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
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
    public Color value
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

// Reveals the UILabel's text on the same object a few characters per second, then runs onFinished.
public class TypewriterEffect : MonoBehaviour
{
    public static TypewriterEffect current;
    public int charsPerSecond = 20;
    public float delayOnPeriod = 0f, delayOnNewLine = 0f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UILabel mLabel;
    string mFullText = "";
    int mCurrentOffset;
    float mNextChar;
    bool mReset = true, mActive;

    public bool isActive => mActive;

    public void ResetToBeginning()
    {
        Finish();
        mReset = true;
        mActive = true;
        mNextChar = 0f;
        mCurrentOffset = 0;
        Update();
    }

    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        if (!mReset)
        {
            mCurrentOffset = mFullText.Length;
            mLabel.text = mFullText;
        }
        current = this;
        EventDelegate.Execute(onFinished);
        current = null;
    }

    void OnEnable() { mReset = true; mActive = true; }

    void Update()
    {
        if (!mActive) return;
        if (mReset)
        {
            mCurrentOffset = 0;
            mReset = false;
            if (mLabel == null) mLabel = GetComponent<UILabel>();
            if (mLabel == null) { mActive = false; return; }
            mFullText = mLabel.text;
        }
        float now = Time.unscaledTime;
        while (mCurrentOffset < mFullText.Length && mNextChar <= now)
        {
            int lastOffset = mCurrentOffset;
            charsPerSecond = Mathf.Max(1, charsPerSecond);
            while (SkipSymbol(mFullText, ref mCurrentOffset)) { }
            ++mCurrentOffset;
            if (mCurrentOffset > mFullText.Length) break;
            float delay = 1f / charsPerSecond;
            char c = lastOffset < mFullText.Length ? mFullText[lastOffset] : '\n';
            if (c == '\n') delay += delayOnNewLine;
            else if ((lastOffset + 1 == mFullText.Length || mFullText[lastOffset + 1] <= ' ') && (c == '.' || c == '!' || c == '?')) delay += delayOnPeriod;
            mNextChar = mNextChar == 0f ? now + delay : mNextChar + delay;
            mLabel.text = mFullText.Substring(0, Mathf.Min(mCurrentOffset, mFullText.Length));
        }
        if (mCurrentOffset >= mFullText.Length)
        {
            mLabel.text = mFullText;
            current = this;
            EventDelegate.Execute(onFinished);
            current = null;
            mActive = false;
        }
    }

    // NGUI's label markup ([ff0000], [-], [b] ...) is shown whole, not letter by letter.
    static bool SkipSymbol(string text, ref int index)
    {
        if (index >= text.Length || text[index] != '[') return false;
        int close = text.IndexOf(']', index);
        if (close < 0 || close - index > 9) return false;
        index = close + 1;
        return true;
    }
}
