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

    // An argument: the named public field or property of obj, read each time the delegate runs.
    public class Parameter
    {
        readonly Object mObj;
        readonly string mField;

        public Parameter(Object obj, string field) { mObj = obj; mField = field; }

        public object value
        {
            get
            {
                FieldInfo f = mObj.GetType().GetField(mField);
                return f != null ? f.GetValue(mObj) : mObj.GetType().GetProperty(mField).GetValue(mObj);
            }
        }
    }

    readonly Callback mCallback;
    readonly MonoBehaviour mTarget;
    readonly string mMethodName;
    MethodInfo mMethod;
    Parameter[] mParameters;

    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    // The named method on the target's class or its bases (public or not), found once.
    MethodInfo method
    {
        get
        {
            for (var type = mTarget.GetType(); type != null && mMethod == null; type = type.BaseType)
                mMethod = Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == mMethodName);
            return mMethod;
        }
    }

    // One slot for each of the method's arguments.
    public Parameter[] parameters => mParameters ??= new Parameter[method.GetParameters().Length];

    public void Execute()
    {
        if (mCallback != null) { mCallback(); return; }
        if (method == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); return; }
        object[] args = null;
        if (mParameters != null && mParameters.Length > 0)
        {
            args = new object[mParameters.Length];
            for (int i = 0; i < args.Length; i++) args[i] = mParameters[i].value;
        }
        method.Invoke(mTarget, args);
    }

    // The same callback, or the same method of the same target.
    public override bool Equals(object obj) => obj is EventDelegate del
        && (mCallback != null ? mCallback.Equals(del.mCallback) : mTarget == del.mTarget && mMethodName == del.mMethodName);
    public override int GetHashCode() => 0;

    // Runs every delegate in the list. Errors are logged, as NGUI does.
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            try { del.Execute(); }
            catch (Exception ex) { Debug.LogException(ex.InnerException ?? ex); }
        }
    }

    public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }
}

// Receives NGUI's event messages (OnClick, OnPress, ...) on its object and calls the delegates set on it.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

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

    void OnClick() { if (isColliderEnabled && onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (isColliderEnabled && onPress != null) onPress(gameObject, isPressed); }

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

// A text field: value is what was typed; the label on its object shows the value, or defaultText while empty.
public class UIInput : MonoBehaviour
{
    string mValue = "", mDefaultText = "";

    public string value { get => mValue; set { mValue = value ?? ""; UpdateLabel(); } }
    public string defaultText { get => mDefaultText; set { mDefaultText = value; UpdateLabel(); } }

    void UpdateLabel()
    {
        var own = GetComponents<UILabel>();
        if (own.Length > 0) own[0].text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }
}

// A bar with a value from 0 to 1; a change runs onChange with UIProgressBar.current set to the bar, and so does
// the start.
public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public float alpha = 1f;
    float mValue = 1f;
    bool mStarted;

    void Start()
    {
        mStarted = true;
        Changed();
    }

    public float value
    {
        get => mValue;
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            mValue = val;
            if (mStarted) Changed();
        }
    }

    void Changed()
    {
        current = this;
        EventDelegate.Execute(onChange);
        current = null;
    }
}

public class UISlider : UIProgressBar { }
