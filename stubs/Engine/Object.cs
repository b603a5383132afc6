// Stand-in for Unity's Object: fake null, deferred Destroy, Instantiate deep copy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int counter;
        internal readonly int seq = ++counter;
        internal bool destroyed;
        internal string m_name = "";

        public string name { get => this is Component c ? c.go.m_name : m_name; set { if (this is Component c) c.go.m_name = value; else m_name = value; } }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object o) { if (!Dead(o)) Engine.pendingDestroy.Add(o); }
        public static void DestroyImmediate(Object o) { if (!Dead(o)) Engine.DestroyNow(o); }
        public static void DontDestroyOnLoad(Object o) { var g = o as GameObject ?? (o as Component)?.go; if (g) g.keep = true; }

        public static T FindObjectOfType<T>() where T : Object { var a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var r = new List<T>();
            foreach (var c in Engine.all.ToArray())
                if (!c.destroyed && c.go.activeInHierarchy && c is T t) r.Add(t);
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
                foreach (var g in Engine.objects) if (!g.destroyed && g.activeInHierarchy && g is T t) r.Add(t);
            return r.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject g) return (T)(Object)Clone(g);
            if (original is Component c) { var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance); Clone(c.go, map); return (T)map[c]; }
            var o = (Object)original.MemberwiseClone(); o.m_name = original.m_name + "(Clone)"; return (T)o;
        }

        static GameObject Clone(GameObject g, Dictionary<object, object> map = null)
        {
            map ??= new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.BeginBatch();
            try
            {
                var root = Build(g, null, map);
                root.m_name = g.m_name + "(Clone)";
                foreach (var kv in map) if (kv.Key is Component src) CopyFields(src, kv.Value, src.GetType(), map);
                return root;
            }
            finally { Engine.EndBatch(); }
        }

        static GameObject Build(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            var n = new GameObject(g.m_name) { tag = g.tag, layer = g.layer };
            n.activeSelf_ = g.activeSelf_;
            map[g] = n;
            var st = g.transform;
            if (st is RectTransform) n.AddComponent(st.GetType());
            var t = n.transform;
            map[st] = t;
            if (parent != null) { t.parent_ = parent; parent.children.Add(t); }
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            foreach (var c in g.comps) if (!(c is Transform) && !c.destroyed) map[c] = n.AddComponent(c.GetType(), true);
            foreach (var ch in st.children.ToArray()) if (!ch.go.destroyed) Build(ch.go, t, map);
            return n;
        }

        const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth = 0)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(F))
                    if (Serialized(f) && Copyable(f.FieldType, out _)) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        static bool Copyable(Type t, out Type elem)
        {
            elem = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || elem != null || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Type t, Dictionary<object, object> map, int depth)
        {
            if (v == null || t.IsValueType || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Copyable(t, out var et);
            if (v is Array a)
            {
                var r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), et, map, depth), i);
                return r;
            }
            if (v is IList l)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in l) r.Add(CopyValue(e, et, map, depth));
                return r;
            }
            if (depth >= 10) return null;
            var n = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, n, v.GetType(), map, depth + 1);
            return n;
        }
    }
}
