// Stand-in for UnityEngine.Object: names, Unity's "destroyed equals null", Instantiate (copies the object tree
// with its components, remapping references into the copy), Destroy (at the end of the frame), FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;

        static bool Same(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an && bn) return true;
            if (bn) return a.destroyed;
            if (an) return b.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object a, Object b) => Same(a, b);
        public static bool operator !=(Object a, Object b) => !Same(a, b);
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) Engine.pendingDestroy.Add((obj, Engine.time + Math.Max(0, t))); }
        /// <summary>
        /// This stub does nothing here, unlike Unity, which marks the object and its hierarchy to
        /// survive the next scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.LiveObjects())
            {
                if (type.IsInstanceOfType(go)) return go;
                foreach (var c in go.comps) if (c && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
    }

    // Copies objects as Unity's Instantiate does: the object tree, each component with its serialized state,
    // references into the copied tree pointing at the copies.
    static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An object outside any GameObject is copied shallowly in this stub: its reference
                // fields still point at the original's objects. Unity instead copies its
                // serialized fields through its serializer.
                var copy = (Object)Memberwise.Invoke(original, null);
                copy.id = ++Object.nextId; copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            root.inScene = true; Engine.roots.Add(root);
            Engine.RefreshTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static readonly MethodInfo Memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, false) { selfActive = src.selfActive, layer = src.layer, tag = src.tag, placeholder = src.placeholder, fillDepth = src.fillDepth };
            map[src] = dst;
            var st = src.transform; var dt = dst.transform;
            dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
            map[st] = dt;
            foreach (var c in src.comps)
            {
                if (c is Transform || !c) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = dst; dst.comps.Add(nc);
                map[c] = nc;
                if (nc is MonoBehaviour mb) Engine.startQueue.Add(mb);
            }
            foreach (var child in st.children.ToList())
            {
                if (!child) continue;
                var cc = CopyTree(child.gameObject, map);
                cc.transform.parentT = dt; dt.children.Add(cc.transform);
            }
            return dst;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly StubAsm = typeof(Object).Assembly;

        // Fields Unity would carry over: for the stand-ins' own components every field (their state lives in
        // private fields), for the game's scripts the serialized ones (public or [SerializeField], not readonly).
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var ty = t; ty != null && ty != typeof(MonoBehaviour) && ty != typeof(Behaviour) && ty != typeof(Component) && ty != typeof(Object); ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (ty.Assembly != StubAsm && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))) continue;
                    list.Add(f);
                }
            return fieldCache[t] = list.ToArray();
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).en = sb.en;
            foreach (var f in Fields(src.GetType()))
            {
                var v = f.GetValue(src);
                if (f.DeclaringType.Assembly != StubAsm && v != null && !GameSerializable(v.GetType())) continue;
                f.SetValue(dst, CopyValue(v, map, 0));
            }
        }

        static bool GameSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return GameSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return GameSerializable(t.GetGenericArguments()[0]);
            return (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == StubAsm) && !typeof(IDictionary).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var done)) return done;
            if (depth > 8) return v;
            if (v is Delegate d)
            {
                if (d.Target != null && map.TryGetValue(d.Target, out var nt) && d.GetInvocationList().Length == 1)
                    return Delegate.CreateDelegate(d.GetType(), nt, d.Method);
                return d;
            }
            var t = v.GetType();
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            if (v is IList list && t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            // [Serializable] classes, and the stand-ins' own (their Unity/NGUI originals serialize), are copied.
            if ((t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == StubAsm) && t.Assembly != typeof(object).Assembly)
            {
                var copy = Memberwise.Invoke(v, null);
                map[v] = copy;
                for (var ty = t; ty != null && ty != typeof(object); ty = ty.BaseType)
                    foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsPrimitive) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public override string ToString() => content;
    }

    // Inspector attributes: HideInInspector keeps a field out of the scene's wiring, SerializeField makes a
    // private field copied by Instantiate.
    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }
}
