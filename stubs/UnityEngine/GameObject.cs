// Stand-in for UnityEngine.GameObject, Component, Behaviour, MonoBehaviour: a real object hierarchy with
// components, activation, messages sent by reflection, coroutines and Invoke (run by Engine, Lifecycle.cs),
// and the scene's blank placeholders (DESIGN.md: GameObject.Find / Transform.Find / GetComponent on them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, inScene, placeholder;
        internal int fillDepth;
        readonly Transform tr;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool scene)
        {
            base.name = name;
            tr = new Transform { go = this };
            comps.Add(tr);
            if (scene) { inScene = true; Engine.roots.Add(this); }
        }
        internal static GameObject Placeholder(string name, Transform parent, bool scene)
        {
            var g = new GameObject(name, scene && parent == null) { placeholder = true };
            if (parent != null) { g.fillDepth = parent.gameObject.fillDepth; g.layer = parent.gameObject.layer; g.tr.SetParentRaw(parent); }
            return g;
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy);
        internal bool IsLive => !destroyed && selfActive && (tr.parentT == null ? inScene : tr.parentT.gameObject.IsLive);
        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Engine.RefreshTree(this);
        }

        // ---- components ----
        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            { Debug.LogError("AddComponent: cannot add " + type); return null; }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.EmptyCollections(c);
            if (placeholder) Engine.FillFields(c);
            Engine.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component FindComp(Type t)
        {
            foreach (var c in comps) if (c && t.IsInstanceOfType(c)) return c;
            return null;
        }
        // On a scene placeholder a missing concrete component is added, as the scene would have held it.
        internal Component GetOrFill(Type t)
        {
            var c = FindComp(t);
            if (c == null && placeholder && Engine.CanFill(t)) c = AddComponent(t);
            return c;
        }
        /// <summary>
        /// Unity's GetComponent returns null when the object lacks the type; here GetOrFill can add
        /// one to a placeholder instead.
        /// </summary>
        public Component GetComponent(Type type) => GetOrFill(type);
        public T GetComponent<T>() => (T)(object)GetOrFill(typeof(T));
        public Component GetComponent(string type) { var t = Engine.TypeByName(type); return t == null ? null : GetOrFill(t); }
        public T[] GetComponents<T>() => comps.Where(c => c && c is T).Cast<T>().ToArray();

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in tr.children.ToList())
                if (ch) foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
        }
        Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var g in Tree(includeInactive)) { var c = g.FindComp(type); if (c != null) return c; }
            // When nothing in the tree matches, a placeholder gets the component added to itself,
            // where Unity's GetComponentInChildren returns null.
            return placeholder && Engine.CanFill(type) ? GetOrFill(type) : null;
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        Component GetComponentInParent(Type type)
        {
            for (var t = tr; t != null; t = t.parentT) { var c = t.gameObject.FindComp(type); if (c != null) return c; }
            return null;
        }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in Tree(false).ToList()) any |= Engine.Send(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- find ----
        // The active object of that name (or path "a/b"), else a blank placeholder standing in for the scene's.
        public static GameObject Find(string name)
        {
            var path = name.TrimStart('/');
            var parts = path.Split('/');
            foreach (var g in Engine.LiveObjects())
            {
                if (g.name != parts[parts.Length - 1]) continue;
                var t = g.tr; bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parentT; ok = t != null && t.name == parts[i]; }
                if (ok && (!name.StartsWith("/") || t.parentT == null)) return g;
            }
            // Where Unity's Find returns null when no active object matches, this reuses a live
            // root named by the first path part, or makes a placeholder for it, and looks the rest
            // of the path up under it.
            var root = Engine.roots.FirstOrDefault(r => r && r.IsLive && r.name == parts[0]) ?? Placeholder(parts[0], null, true);
            return parts.Length == 1 ? root : root.tr.Find(string.Join("/", parts.Skip(1))).gameObject;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        internal bool en = true;
        public bool enabled
        {
            get => en;
            set { if (en == value) return; en = value; if (this is MonoBehaviour mb) Engine.Refresh(mb); }
        }
        public bool isActiveAndEnabled => en && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, isOn;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var r = Engine.Call(this, methodName, value, out bool found) as IEnumerator;
            if (!found || r == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.method == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending { mb = this, method = methodName, at = Engine.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Pending { mb = this, method = methodName, at = Engine.time + time, rate = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(p => p.mb == (object)this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(p => p.mb == (object)this && p.method == methodName);
        public bool IsInvoking() => Engine.invokes.Any(p => p.mb == (object)this);
        public bool IsInvoking(string methodName) => Engine.invokes.Any(p => p.mb == (object)this && p.method == methodName);
    }
}
