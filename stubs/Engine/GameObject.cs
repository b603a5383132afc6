// Stand-in for Unity's GameObject (components, activation, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelf_ = true, keep, asset;
        Transform t;
        /// <summary>
        /// A plain field that takes any string, whereas Unity throws when the assigned tag is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// No range check here; Unity accepts only layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            asset = Engine.assetDepth > 0;
            t = new Transform();
            Attach(t);
            if (!asset) Engine.objects.Add(this);
            foreach (var c in components) AddComponent(c);
        }

        void Attach(Component c) { c.go = this; comps.Add(c); if (!asset) Engine.all.Add(c); }

        public Transform transform => t;
        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => activeSelf_ && !destroyed && (t.parent_ == null || t.parent_.go.activeInHierarchy);

        public void SetActive(bool v)
        {
            if (activeSelf_ == v) return;
            bool was = activeInHierarchy;
            activeSelf_ = v;
            if (!asset && was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => AddComponent(type, false);
        internal Component AddComponent(Type type, bool noRequire)
        {
            if (!noRequire)
                foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var rt in new[] { r.m_Type0, r.m_Type1 }) if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform nt)
            {
                nt.go = this; nt.lp = t.lp; nt.lr = t.lr; nt.ls = t.ls; nt.parent_ = t.parent_; nt.children.AddRange(t.children);
                foreach (var ch in nt.children) ch.parent_ = nt;
                if (t.parent_ != null) t.parent_.children[t.parent_.children.IndexOf(t)] = nt;
                comps[0] = nt; if (!asset) Engine.all[Engine.all.IndexOf(t)] = nt;
                t.destroyed = true; t = nt;
                return nt;
            }
            Attach(c);
            if (!asset && activeInHierarchy) Engine.Activate(c);
            return c;
        }

        public Component GetComponent(Type type) { foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() { foreach (var c in comps) if (!c.destroyed && c is T x) return x; return default; }
        public T[] GetComponents<T>() { var r = new List<T>(); foreach (var c in comps) if (!c.destroyed && c is T x) r.Add(x); return r.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var r = new List<T>(); Collect(this, r, includeInactive); return r.ToArray(); }
        static void Collect<T>(GameObject g, List<T> r, bool inactive)
        {
            if (g.destroyed || !inactive && !g.activeInHierarchy) return;
            foreach (var c in g.comps) if (!c.destroyed && c is T x) r.Add(x);
            foreach (var ch in g.t.children) Collect(ch.go, r, inactive);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, false);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, true);
        void SendMessage(string m, object arg, bool hasArg)
        {
            bool any = false;
            foreach (var c in comps.ToArray())
                if (!c.destroyed && Engine.Method(c.GetType(), m) != null) { any = true; Engine.Send(c, m, arg, hasArg); }
            if (!any) Debug.LogError("SendMessage " + m + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/', 2);
            foreach (var g in Engine.objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy || g.m_name != parts[0] || name.StartsWith("/") && g.t.parent_ != null) continue;
                if (parts.Length == 1) return g;
                var f = g.t.Find(parts[1]);
                if (f != null && f.go.activeInHierarchy) return f.go;
            }
            return null;
        }
    }
}
