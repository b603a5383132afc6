// Stand-in for Unity's Transform and RectTransform (hierarchy and TRS math, no renderer).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position { get => parent_ == null ? lp : parent_.TransformPoint(lp); set => lp = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        public Quaternion rotation { get => parent_ == null ? lr : parent_.rotation * lr; set => lr = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parent_ == null ? ls : Vector3.Scale(parent_.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 p) { var q = lp + lr * Vector3.Scale(ls, p); return parent_ == null ? q : parent_.TransformPoint(q); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = Quaternion.Inverse(lr) * ((parent_ == null ? p : parent_.InverseTransformPoint(p)) - lp);
            return new Vector3(q.x / ls.x, q.y / ls.y, q.z / ls.z);
        }
        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Translate(Vector3 t) => position += rotation * t;

        public Transform parent { get => parent_; set => SetParent(value, true); }
        public Transform root => parent_ == null ? this : parent_.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parent_) return;
            Vector3 wp = position, s = lossyScale; Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            parent_?.children.Remove(this);
            parent_ = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
            if (!go.asset && was != go.activeInHierarchy) Engine.ActiveChanged(go, !was);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform f = null;
                foreach (var c in t.children) if (!c.go.destroyed && c.go.m_name == part) { f = c; break; }
                if (f == null) return null;
                t = f;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta;
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>
        /// Anchors and pivot are not modelled, so this is just localPosition's x and y; Unity
        /// measures anchoredPosition from the anchor reference point instead.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
    }
}
