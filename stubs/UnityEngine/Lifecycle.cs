// Stand-in for Unity's player loop: Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy sent by name
// through reflection as Unity does, coroutines, Invoke, end-of-frame Destroy; EngineHost is the host's door.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal int readyFrame;
        internal double readyTime;
        internal Coroutine waitOn;
        internal Coroutine parentWaiting;
    }

    /// <summary>The host's side of the engine: run frames, tap objects, hold keys, reset between games.</summary>
    public static class EngineHost
    {
        static EngineHost() => Engine.RegisterEncodings();
        /// <summary>Clears every object and static state, sets the data folders, reloads PlayerPrefs.</summary>
        public static void Reset(string dataPath, string persistentDataPath) => Engine.Reset(dataPath, persistentDataPath);
        /// <summary>Runs one frame.</summary>
        public static void RunFrame() => Engine.RunFrame();
        /// <summary>Next frame: mouse button 0 down over go; the frame after, up.</summary>
        public static void PointerOver(GameObject go) { Input.pendingPointer = go; Input.pendingHold = false; }
        /// <summary>Next frame: mouse button 0 down over go, held until PointerUp.</summary>
        public static void PointerDown(GameObject go) { Input.pendingPointer = go; Input.pendingHold = true; }
        /// <summary>Next frame: the held mouse button 0 comes up.</summary>
        public static void PointerUp() => Input.pendingRelease = true;
        /// <summary>The scene holds no such component: a placeholder is not given one when it is asked for.</summary>
        public static void SceneLacks(Type type) => Engine.sceneLacks.Add(type);
        /// <summary>Next frame: the key (KeyCode name or Unity key name) is held down.</summary>
        public static void HoldKey(string name) => Input.pendingKeys.Add(Input.ParseKey(name));
        public static bool QuitRequested => Engine.quitRequested;
        public static IEnumerable<GameObject> RootObjects => Engine.roots.Where(r => r).ToList();
    }

    static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        internal static List<Action> messages = new List<Action>();   // sent from outside (the phone side), run at the next frame's start
        internal static HashSet<Type> sceneLacks = new HashSet<Type>();
        internal static double time, realTime;
        internal static int frame;
        internal static bool quitRequested;
        internal static string dataPath = ".", persistentDataPath = ".";

        internal class Pending { public MonoBehaviour mb; public string method; public double at; public float rate; }

        internal static void RegisterEncodings() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => RegisterEncodings();

        internal static void Reset(string data, string persistent)
        {
            PlayerPrefs.Flush();
            foreach (var g in roots.Where(r => r).SelectMany(r => r.Tree(true)).ToList()) { foreach (var c in g.comps) c.destroyed = true; g.destroyed = true; }
            foreach (var o in Resources.cache.Values) if (o != null) o.destroyed = true;
            roots = new List<GameObject>(); startQueue.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); messages.Clear(); sceneLacks.Clear();
            time = realTime = 0; frame = 0; Time.timeScale = 1f;
            quitRequested = false;
            dataPath = data ?? "."; persistentDataPath = persistent ?? ".";
            System.IO.Directory.CreateDirectory(persistentDataPath);
            Random.InitState(0);
            Input.Clear();
            Resources.cache.Clear();
            Camera.mainCam = null;
            GUI.skin = new GUISkin();
            PlayerPrefs.Load();
        }

        internal static IEnumerable<GameObject> LiveObjects() => roots.ToList().Where(r => r && r.IsLive).SelectMany(r => r.Tree(false));
        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            LiveObjects().ToList().SelectMany(g => g.comps.ToList()).OfType<MonoBehaviour>();

        // ---- messages by name ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Methods(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            var list = new List<MethodInfo>();
            for (var ty = t; ty != null && ty != typeof(object); ty = ty.BaseType)
                foreach (var mi in ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition
                        && !list.Any(x => x.GetBaseDefinition() == mi.GetBaseDefinition())) list.Add(mi);
            return methods[(t, name)] = list.ToArray();
        }
        // Calls the method of that name (0 or 1 argument); a returned IEnumerator from a message runs as a coroutine.
        internal static object Call(MonoBehaviour mb, string name, object arg, out bool found)
        {
            found = false;
            var ms = Methods(mb.GetType(), name);
            MethodInfo zero = null, one = null;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) zero = zero ?? m;
                else if (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)) one = one ?? m;
            }
            var pick = arg == null ? zero ?? one : one ?? zero;
            if (pick == null) return null;
            found = true;
            try
            {
                var ps = pick.GetParameters();
                object a = arg;
                if (ps.Length == 1 && a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
                return pick.Invoke(mb, ps.Length == 0 ? null : new[] { a });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        internal static void Message(MonoBehaviour mb, string name, object arg = null)
        {
            if (Methods(mb.GetType(), name).Length == 0) return;
            var r = Call(mb, name, arg, out _);
            if (r is IEnumerator e && mb && mb.go.IsLive) StartCoroutine(mb, e, null);
        }
        internal static bool Send(GameObject g, string name, object arg)
        {
            bool any = false;
            foreach (var mb in g.comps.OfType<MonoBehaviour>().ToList())
            {
                if (!mb || Methods(mb.GetType(), name).Length == 0) continue;
                any = true;
                Message(mb, name, arg);
            }
            return any;
        }

        // ---- lifecycle ----
        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            startQueue.Add(mb);
            if (c.go.IsLive) Refresh(mb);
        }
        // Brings one behaviour in line with its object's state: Awake on first life, OnEnable/OnDisable on changes.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (!mb) return;
            bool live = mb.go.IsLive;
            if (live && !mb.awoken) { mb.awoken = true; Message(mb, "Awake"); if (!mb) return; }
            bool on = live && mb.awoken && mb.en && mb.go.IsLive;
            if (on && !mb.isOn) { mb.isOn = true; Message(mb, "OnEnable"); }
            else if (!on && mb.isOn) { mb.isOn = false; Message(mb, "OnDisable"); }
            if (!mb.go.IsLive) StopCoroutines(mb, c => true);
        }
        internal static void RefreshTree(GameObject g)
        {
            if (g == null || g.destroyed) return;
            foreach (var c in g.comps.ToList()) if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var ch in g.transform.children.ToList()) if (ch) RefreshTree(ch.gameObject);
        }

        // Placeholders: a component landing on one gets its null public Component/GameObject fields filled
        // with blank placeholder children named after the field, as the scene would have wired it (fields hidden
        // from the inspector are the script's own to set, so they stay null).
        static readonly Assembly StubAsm = typeof(Object).Assembly;
        internal static bool CanFill(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface
            && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !t.ContainsGenericParameters && !sceneLacks.Contains(t);
        // Unity's serializer leaves no public array, list or curve of a script null: they start empty.
        internal static void EmptyCollections(Component c)
        {
            // Only public fields are visited. Unity's serializer also fills private fields marked
            // SerializeField, gives public strings an empty value and gives serializable class
            // fields a new instance, and all of these stay null here.
            for (var ty = c.GetType(); ty != null && ty.Assembly != StubAsm; ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(c) != null) continue;
                    if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft == typeof(AnimationCurve)) f.SetValue(c, new AnimationCurve());
                }
        }

        internal static void FillFields(Component c)
        {
            var g = c.go;
            if (g.fillDepth >= 3) return;
            for (var ty = c.GetType(); ty != null && ty.Assembly != StubAsm; ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(HideInInspector)) || !(ft == typeof(GameObject) || ft == typeof(Transform) || CanFill(ft))) continue;
                    if (f.GetValue(c) is Object o && o) continue;
                    // Unity never creates objects for unassigned references, which stay null. Here
                    // each such field gets a new child object, and placeholders nest at most three
                    // levels because fillDepth stops at 3.
                    var child = GameObject.Placeholder(f.Name, g.transform, false);
                    child.fillDepth = g.fillDepth + 1;
                    f.SetValue(c, ft == typeof(GameObject) ? child : (object)child.GetComponent(ft));
                }
        }

        static readonly Dictionary<string, Type> typeNames = new Dictionary<string, Type>();
        internal static Type TypeByName(string name)
        {
            if (typeNames.TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] ts; try { ts = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                t = ts.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsGenericType) ?? t;
                if (t != null && t.Namespace == null) break;
            }
            return typeNames[name] = t;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!mb.go.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, method = method };
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToList()) if (c.owner == (object)mb && !c.done && which(c)) { c.done = true; coroutines.Remove(c); }
        }
        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            c.waitOn = null; c.readyTime = 0; c.readyFrame = frame + 1;
            if (!more || c.done) { Finish(c); return; }
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.readyTime = time + w.seconds; break;
                case Coroutine inner: if (!inner.done) { c.waitOn = inner; inner.parentWaiting = c; } break;
                case IEnumerator e:
                    var sub = StartCoroutine(c.owner, e, null);
                    if (sub != null && !sub.done) { c.waitOn = sub; sub.parentWaiting = c; }
                    break;
            }
        }
        static void Finish(Coroutine c)
        {
            c.done = true; coroutines.Remove(c);
            var p = c.parentWaiting;
            if (p != null && !p.done && p.waitOn == c && p.owner) Step(p);
        }
        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.waitOn != null || frame < c.readyFrame || time < c.readyTime - 1e-6) continue;
                if (!c.owner || !c.owner.go.IsLive) { c.done = true; coroutines.Remove(c); continue; }
                Step(c);
            }
        }

        // ---- destroy ----
        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform matches none of the branches below and does nothing. Unity
            // refuses it too, but logs an error saying to destroy the GameObject instead.
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (var o in g.Tree(true).Reverse().ToList())
                    foreach (var mb in o.comps.OfType<MonoBehaviour>().ToList())
                    {
                        if (mb.isOn) { mb.isOn = false; Message(mb, "OnDisable"); }
                        if (mb.awoken) Message(mb, "OnDestroy");
                    }
                var t = g.transform;
                if (t.parentT != null) t.parentT.children.Remove(t); else roots.Remove(g);
                foreach (var o in g.Tree(true).ToList()) { foreach (var c in o.comps) Kill(c); o.destroyed = true; }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.isOn) { mb.isOn = false; Message(mb, "OnDisable"); }
                    if (mb.awoken) Message(mb, "OnDestroy");
                }
                c.go?.comps.Remove(c);
                Kill(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }
        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(p => p.mb == (object)mb);
                startQueue.Remove(mb);
            }
        }

        // ---- the frame ----
        internal static void RunFrame()
        {
            if (frame > 0) { time += Time.deltaTime; realTime += Time.fixedStep; }
            frame++;
            Input.BeginFrame();
            foreach (var m in messages.ToList()) { messages.Remove(m); m(); }
            // The frame never sends FixedUpdate or OnGUI, both of which Unity's player loop also
            // calls.
            for (int pass = 0; pass < 10; pass++)
            {
                var ready = startQueue.Where(mb => mb && mb.awoken && !mb.started && mb.en && mb.go.IsLive).ToList();
                if (ready.Count == 0) break;
                foreach (var mb in ready)
                    if (mb && !mb.started && mb.en && mb.go.IsLive) { mb.started = true; startQueue.Remove(mb); Message(mb, "Start"); }
            }
            startQueue.RemoveAll(mb => !mb || mb.started);
            Input.SendMouseMessages();
            foreach (var mb in LiveBehaviours().ToList()) if (mb && mb.started && mb.en && mb.go.IsLive) Message(mb, "Update");
            foreach (var p in invokes.Where(p => p.at <= time + 1e-6).ToList())
            {
                if (!invokes.Contains(p)) continue;
                if (p.rate > 0) p.at += p.rate; else invokes.Remove(p);
                if (p.mb) Call(p.mb, p.method, null, out _);
            }
            RunCoroutines();
            foreach (var mb in LiveBehaviours().ToList()) if (mb && mb.started && mb.en && mb.go.IsLive) Message(mb, "LateUpdate");
            foreach (var d in pendingDestroy.Where(d => d.at <= time + 1e-6).ToList()) { pendingDestroy.Remove(d); DestroyNow(d.obj); }
            PlayerPrefs.Flush();
        }
    }
}
