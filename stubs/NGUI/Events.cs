// Stand-in for NGUI's events and helpers: EventDelegate (a method by name on a MonoBehaviour, found by reflection,
// or a callback), UIEventListener (OnClick/OnPress/... messages call its delegates), NGUITools, UIInput,
// UIProgressBar and UISlider.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class EventDelegate
{
    public delegate void Callback();

    public class Parameter
    {
        public Object obj;
        public string field;
        public Type expectedType = typeof(void);
        object mValue;
        bool cached;
        PropertyInfo propInfo;
        FieldInfo fieldInfo;

        public Parameter() { }
        public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object val) { mValue = val; }

        // The named field or property of obj, read each time (public members, as NGUI reads them).
        public object value
        {
            get
            {
                if (mValue != null) return mValue;
                if (!cached)
                {
                    cached = true;
                    if (obj != null && !string.IsNullOrEmpty(this.field))
                    {
                        propInfo = obj.GetType().GetProperty(this.field);
                        if (propInfo == null) fieldInfo = obj.GetType().GetField(this.field);
                    }
                }
                if (propInfo != null) return propInfo.GetValue(obj, null);
                if (fieldInfo != null) return fieldInfo.GetValue(obj);
                if (obj != null) return obj;
                return expectedType != null && expectedType.IsValueType ? Activator.CreateInstance(expectedType) : null;
            }
            set => mValue = value;
        }
    }

    MonoBehaviour mTarget;
    string mMethodName;
    Parameter[] mParameters;
    public bool oneShot = false;

    Callback mCachedCallback;
    bool mRawDelegate, mCached;
    MethodInfo mMethod;
    object[] mArgs;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get => mTarget; set { mTarget = value; Clear(false); } }
    public string methodName { get => mMethodName; set { mMethodName = value; Clear(false); } }
    public Parameter[] parameters { get { if (!mCached) Cache(); return mParameters; } }

    public bool isValid
    {
        get
        {
            if (!mCached) Cache();
            return (mRawDelegate && mCachedCallback != null) || (mTarget != null && !string.IsNullOrEmpty(mMethodName));
        }
    }
    public bool isEnabled
    {
        get
        {
            if (!mCached) Cache();
            if (mRawDelegate && mCachedCallback != null) return true;
            if (mTarget == null) return false;
            return mTarget.enabled;
        }
    }

    void Clear(bool all)
    {
        mCached = false; mMethod = null; mCachedCallback = null; mArgs = null; mParameters = null;
        if (all) { mRawDelegate = false; mTarget = null; mMethodName = null; }
    }

    void Set(Callback call)
    {
        Clear(true);
        if (call == null) return;
        mRawDelegate = true;
        mCachedCallback = call;
        mTarget = call.Target as MonoBehaviour;
        mMethodName = call.Method.Name;
        mCached = true;
    }
    public void Set(MonoBehaviour target, string methodName)
    {
        Clear(true);
        mTarget = target;
        mMethodName = methodName;
    }

    // Finds the named method on the target's class or its bases (public or not); a parameterless one
    // becomes a callback, one with parameters gets one Parameter slot per argument.
    void Cache()
    {
        mCached = true;
        if (mRawDelegate || mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
        for (var type = mTarget.GetType(); type != null && mMethod == null; type = type.BaseType)
            foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == mMethodName) { mMethod = m; break; }
        if (mMethod == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); return; }
        var info = mMethod.GetParameters();
        if (mMethod.ReturnType == typeof(void) && info.Length == 0)
        {
            mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mMethod);
            mParameters = new Parameter[0];
            return;
        }
        mParameters = new Parameter[info.Length];
        for (int i = 0; i < info.Length; i++) mParameters[i] = new Parameter { expectedType = info[i].ParameterType };
    }

    public bool Execute()
    {
        if (!mCached) Cache();
        if (mCachedCallback != null) { mCachedCallback(); return true; }
        if (mMethod == null) return false;
        if (mParameters == null || mParameters.Length == 0) { mMethod.Invoke(mTarget, null); return true; }
        if (mArgs == null || mArgs.Length != mParameters.Length) mArgs = new object[mParameters.Length];
        for (int i = 0; i < mParameters.Length; i++) mArgs[i] = mParameters[i].value;
        try { mMethod.Invoke(mTarget, mArgs); }
        finally { Array.Clear(mArgs, 0, mArgs.Length); }
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;
        if (obj is Callback cb)
        {
            if (cb.Equals(mCachedCallback)) return true;
            return mTarget == (cb.Target as MonoBehaviour) && string.Equals(mMethodName, cb.Method.Name);
        }
        if (obj is EventDelegate del) return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
        return false;
    }
    public override int GetHashCode() => 0;
    public override string ToString() => mTarget != null ? mTarget.GetType() + "/" + mMethodName : mRawDelegate ? "[delegate]" : null;

    // Runs every delegate in the list; one-shot ones are removed after running. Errors are logged, as NGUI does.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception ex) { Debug.LogException(ex.InnerException ?? ex); }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null) foreach (var del in list) if (del != null && del.isValid) return true;
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }
    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) => Add(list, callback, false);
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (var d in list) if (d != null && d.Equals(callback)) return d;
        var ed = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(ed);
        return ed;
    }
    public static void Add(List<EventDelegate> list, EventDelegate ev) => Add(list, ev, ev.oneShot);
    // Adds a copy (with its parameters) unless an equal delegate is already in the list.
    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (ev.mRawDelegate || ev.target == null || string.IsNullOrEmpty(ev.methodName)) { Add(list, ev.mCachedCallback, oneShot); return; }
        if (list == null) return;
        foreach (var d in list) if (d != null && d.Equals(ev)) return;
        var copy = new EventDelegate(ev.target, ev.methodName) { oneShot = oneShot };
        if (ev.mParameters != null && ev.mParameters.Length > 0)
        {
            copy.mCached = true;
            copy.mMethod = ev.mMethod;
            copy.mParameters = (Parameter[])ev.mParameters.Clone();
        }
        list.Add(copy);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list != null)
            for (int i = 0; i < list.Count; i++)
                if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
        return false;
    }
    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list != null)
            for (int i = 0; i < list.Count; i++)
                if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
        return false;
    }
}

// Receives NGUI's event messages (OnClick, OnPress, ...) on its object and calls the delegates set on it.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    public object parameter;
    public VoidDelegate onSubmit, onClick, onDoubleClick;
    public BoolDelegate onHover, onPress, onSelect;
    public FloatDelegate onScroll;
    public VoidDelegate onDragStart, onDragOver, onDragOut, onDragEnd;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;
    public KeyCodeDelegate onKey;

    // NGUI's events come from a raycast on the object's collider: a disabled collider takes no events. Objects
    // that the blank placeholders left without a collider take them (the prefab's collider is not here).
    bool isColliderEnabled
    {
        get
        {
            var cs = GetComponents<Collider>();
            if (cs.Length > 0) return cs[0].enabled;
            var c2 = GetComponents<Collider2D>();
            return c2.Length == 0 || c2[0].enabled;
        }
    }

    void OnSubmit() { if (isColliderEnabled && onSubmit != null) onSubmit(gameObject); }
    void OnClick() { if (isColliderEnabled && onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (isColliderEnabled && onDoubleClick != null) onDoubleClick(gameObject); }
    void OnHover(bool isOver) { if (isColliderEnabled && onHover != null) onHover(gameObject, isOver); }
    void OnPress(bool isPressed) { if (isColliderEnabled && onPress != null) onPress(gameObject, isPressed); }
    void OnSelect(bool selected) { if (isColliderEnabled && onSelect != null) onSelect(gameObject, selected); }
    void OnScroll(float delta) { if (isColliderEnabled && onScroll != null) onScroll(gameObject, delta); }
    void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDragOver() { if (isColliderEnabled && onDragOver != null) onDragOver(gameObject); }
    void OnDragOut() { if (isColliderEnabled && onDragOut != null) onDragOut(gameObject); }
    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
    void OnDrop(GameObject go) { if (isColliderEnabled && onDrop != null) onDrop(gameObject, go); }
    void OnKey(KeyCode key) { if (isColliderEnabled && onKey != null) onKey(gameObject, key); }

    public static UIEventListener Get(GameObject go)
    {
        var own = go.GetComponents<UIEventListener>();
        return own.Length > 0 ? own[0] : go.AddComponent<UIEventListener>();
    }
}

public static class NGUITools
{
    // A copy of the prefab under parent, at the parent's origin, unit scale, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // Takes the object out of its parent at once (so grids stop counting it) and destroys it.
    public static void Destroy(Object obj)
    {
        if (!obj) return;
        if (obj is Transform || obj is GameObject)
        {
            GameObject go = obj is Transform t ? t.gameObject : (GameObject)obj;
            go.transform.parent = null;
            Object.Destroy(go);
        }
        else Object.Destroy(obj);
    }

    public static void SetDirty(Object obj) { }   // editor only
}

// A text field: value is what was typed; its label shows the value, or defaultText while empty.
public class UIInput : MonoBehaviour
{
    public static UIInput current;
    UILabel mLabel;
    string mValue = "", mDefaultText = "";
    bool mDoInit = true;

    // NGUI's inspector field; when the scene's wiring is absent, the label on the same object.
    public UILabel label
    {
        get
        {
            if (mLabel == null) { var own = GetComponents<UILabel>(); if (own.Length > 0) mLabel = own[0]; }
            return mLabel;
        }
        set { mLabel = value; mDoInit = true; }
    }

    void Init()
    {
        if (mDoInit && label != null) { mDoInit = false; mDefaultText = label.text; }
    }

    public string value
    {
        get { if (mDoInit) Init(); return mValue; }
        set
        {
            if (mDoInit) Init();
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
        }
    }
    public string text { get => value; set => this.value = value; }

    public string defaultText
    {
        get { if (mDoInit) Init(); return mDefaultText; }
        set { if (mDoInit) Init(); mDefaultText = value; UpdateLabel(); }
    }

    public void UpdateLabel()
    {
        if (label == null) return;
        if (mDoInit) Init();
        label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }
}

// A bar with a value from 0 to 1; a change runs onChange with UIProgressBar.current set to the bar.
public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public int numberOfSteps = 0;
    float mValue = 1f, mAlpha = 1f;

    bool mStarted;

    protected virtual void Start()
    {
        mStarted = true;
        if (current == null && onChange != null) { current = this; EventDelegate.Execute(onChange); current = null; }
    }

    public float value
    {
        get => numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue;
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            float before = this.value;
            mValue = val;
            if (mStarted && before != this.value && isActiveAndEnabled && EventDelegate.IsValid(onChange))
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }
    public float alpha { get => mAlpha; set => mAlpha = value; }
}

public class UISlider : UIProgressBar { }
