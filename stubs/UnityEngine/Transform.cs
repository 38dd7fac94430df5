// Stand-in for UnityEngine.Transform: parent and children, Find by path (blank placeholder children stand in
// for the scene's missing ones), local and world position / rotation / scale with real maths.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp = Vector3.zero, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform() { }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays) { position = wp; rotation = wr; var ps = p == null ? Vector3.one : p.lossyScale; ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z)); }
            Engine.RefreshTree(go);
        }
        // Moves in the hierarchy without keeping world values or running activation (callers do that).
        internal void SetParentRaw(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(go);
            parentT = p;
            if (p != null) { p.children.Add(this); }
            else { if (!go.inScene) go.inScene = true; Engine.roots.Add(go); }
            if (p != null && p.go.inScene) go.inScene = false;
        }

        // Child by path "a/b/c"; a missing one is a blank placeholder child, as the scene would have held it.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c && c.name == part) { next = c; break; }
                // Where Unity's Find returns null for a missing child, this stub never does: it
                // creates the placeholder under the transform reached so far and goes on down the
                // path from it.
                t = next ?? GameObject.Placeholder(part, t, false).transform;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);

        // ---- position, rotation, scale ----
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position); var s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.Self ? TransformDirection(t) : t;
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
        }
    }

}
