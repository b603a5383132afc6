// Stand-in for Unity's player loop: frame order, messages, coroutines, yield types, virtual Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> all = new List<Component>();
        internal static readonly HashSet<Object> pendingDestroy = new HashSet<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>(), endOfFrame = new List<Coroutine>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal class Inv { public MonoBehaviour mb; public string name; public float at, rate; }
        static readonly List<Component> queue = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int batch;
        static bool inStep;
        internal static int assetDepth; // > 0: new GameObjects are assets (prefabs): outside the scene, no messages
        internal static void BeginAsset() => assetDepth++;
        internal static void EndAsset() => assetDepth--;

        public static event Action ResetHooks, EndOfFrame;
        public static bool QuitRequested { get; internal set; }

        public static void Reset()
        {
            foreach (var g in Roots()) DestroyNow(g);
            foreach (var g in objects) g.destroyed = true;
            objects.Clear(); all.Clear(); pendingDestroy.Clear(); routines.Clear(); endOfFrame.Clear(); invokes.Clear(); queue.Clear();
            batch = 0; assetDepth = 0; inStep = false; QuitRequested = false;
            Time.Reset(); Input.Reset(); Screen.width = 1080; Screen.height = 1920;
            ResetHooks?.Invoke();
        }

        public static List<GameObject> Roots() => objects.FindAll(g => !g.destroyed && g.transform.parent_ == null);

        public static void DestroySceneObjects() { foreach (var g in Roots()) if (!g.keep) DestroyNow(g); }

        public static void Quit() { foreach (var c in all.ToArray()) if (!c.destroyed && c.awoken) Send(c, "OnApplicationQuit"); }

        public static void BeginBatch() => batch++;
        public static void EndBatch()
        {
            if (--batch > 0) return;
            var q = queue.ToArray(); queue.Clear();
            Array.Sort(q, (a, b) => a.seq.CompareTo(b.seq));
            foreach (var c in q) if (!c.destroyed && c.go.activeInHierarchy) Activate(c);
        }

        static bool Live(Component c) => !c.destroyed && c.go.activeInHierarchy && c.awoken;
        static bool Enabled(Component c) => !(c is Behaviour b) || b.enabled;

        internal static void Activate(Component c)
        {
            if (batch > 0) { if (!queue.Contains(c)) queue.Add(c); return; }
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (!c.destroyed && c.go.activeInHierarchy && Enabled(c) && !c.enableSent) { c.enableSent = true; Send(c, "OnEnable"); }
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            var list = new List<Component>(g.comps);
            foreach (var ch in g.transform.children.ToArray()) Gather(ch.go, list);
            foreach (var c in list)
                if (nowActive) { if (c.go.activeInHierarchy) Activate(c); }
                else Deactivate(c);
        }

        static void Gather(GameObject g, List<Component> list)
        {
            if (!g.activeSelf_) return;
            list.AddRange(g.comps);
            foreach (var ch in g.transform.children.ToArray()) Gather(ch.go, list);
        }

        static void Deactivate(Component c)
        {
            if (c is MonoBehaviour mb) foreach (var r in mb.routines.ToArray()) StopRoutine(r);
            if (c.enableSent) { c.enableSent = false; Send(c, "OnDisable"); }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var list = new List<Component>();
                Hierarchy(g, list);
                foreach (var c in list) Deactivate(c);
                foreach (var c in list) if (c.awoken && !c.go.asset) Send(c, "OnDestroy");
                g.transform.parent_?.children.Remove(g.transform);
                g.transform.parent_ = null;
                foreach (var c in list) Gone(c);
            }
            else if (o is Component c && !(c is Transform))
            {
                Deactivate(c);
                if (c.awoken) Send(c, "OnDestroy");
                c.go.comps.Remove(c);
                Gone(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        static void Hierarchy(GameObject g, List<Component> list) { list.AddRange(g.comps); foreach (var ch in g.transform.children) Hierarchy(ch.go, list); }

        static void Gone(Component c)
        {
            c.destroyed = true;
            all.Remove(c);
            if (c is MonoBehaviour mb) { foreach (var r in mb.routines.ToArray()) StopRoutine(r); invokes.RemoveAll(i => i.mb == (object)mb); }
            if (c is Transform) { c.go.destroyed = true; objects.Remove(c.go); }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition) { m = x; break; }
            return methods[(type, name)] = m;
        }

        public static object Send(Component c, string method, object arg = null, bool hasArg = false)
        {
            var m = Method(c.GetType(), method);
            if (m == null) return null;
            var ps = m.GetParameters(); // a web page's string argument is converted to an int/bool/float parameter
            if (ps.Length == 1 && arg is string s && ps[0].ParameterType.IsPrimitive) arg = Convert.ChangeType(s, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
            var r = Call(c, m, ps.Length == 1 ? new[] { arg } : null);
            if (r is IEnumerator e && c is MonoBehaviour mb) StartRoutine(mb, e, null);
            return r;
        }

        internal static object Call(object target, MethodBase m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e, string name)
        {
            if (!mb.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); return null; }
            var co = new Coroutine { owner = mb, root = e, name = name };
            co.stack.Push(e);
            mb.routines.Add(co); routines.Add(co);
            Run(co);
            return co;
        }

        internal static void StopRoutine(Coroutine co)
        {
            co.done = true;
            co.owner.routines.Remove(co); routines.Remove(co); endOfFrame.Remove(co);
        }

        static void Run(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); StopRoutine(co); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); if (co.stack.Count == 0) { StopRoutine(co); foreach (var p in routines.ToArray()) if (p.wait == co && !p.done) Run(p); } continue; }
                var y = top.Current;
                if (y is IEnumerator n) { co.stack.Push(n); continue; }
                if (y is Coroutine sub && sub.done) continue;
                co.wait = y; co.frame = Time.frameCount - (inStep ? 0 : 1);
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                if (y is WaitForEndOfFrame) endOfFrame.Add(co);
                return;
            }
        }

        static bool Ready(Coroutine co) => co.wait switch
        {
            WaitForEndOfFrame _ => false,
            WaitForSeconds _ => Time.time >= co.until && Time.frameCount > co.frame,
            AsyncOperation a => a.isDone,
            Coroutine c => c.done,
            _ => Time.frameCount > co.frame
        };

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (var c in all.ToArray()) if (c is MonoBehaviour mb && Live(mb) && mb.enabled) yield return mb;
        }

        public static void Step()
        {
            Input.BeginFrame();
            inStep = true;
            foreach (var mb in Behaviours()) if (!mb.started) { mb.started = true; Send(mb, "Start"); }
            // FixedUpdate is sent exactly once per frame, while Unity runs it on a fixed timestep
            // zero or more times per frame.
            foreach (var mb in Behaviours()) if (mb.started) Send(mb, "FixedUpdate");
            foreach (var mb in Behaviours()) if (mb.started) Send(mb, "Update");
            foreach (var i in invokes.ToArray())
                if (Time.time >= i.at && invokes.Contains(i))
                {
                    if (i.rate < 0) invokes.Remove(i); else i.at += Math.Max(i.rate, 1e-5f);
                    // A method name that cannot be found is skipped silently, whereas Unity logs
                    // an error saying the method could not be called.
                    var m = Method(i.mb.GetType(), i.name);
                    if (m != null) Call(i.mb, m, null);
                }
            foreach (var co in routines.ToArray()) if (!co.done && Ready(co)) Run(co);
            foreach (var mb in Behaviours()) if (mb.started) Send(mb, "LateUpdate");
            Event.current = Input.GuiEvent();
            // OnGUI is sent once per frame with one event, while Unity calls it several times per
            // frame, for layout, repaint and each input event.
            foreach (var mb in Behaviours()) if (mb.started) Send(mb, "OnGUI");
            Event.current = null;
            foreach (var c in all.ToArray())
                if (c is Camera cam && Live(cam) && cam.enabled)
                    foreach (var x in cam.go.comps.ToArray())
                        if (x is MonoBehaviour mb && Live(mb) && mb.enabled)
                        {
                            Send(mb, "OnPostRender");
                            var rm = mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                            // OnRenderImage gets two new render textures each frame, not the
                            // camera's rendered image and its target as in Unity.
                            if (rm != null) Call(mb, rm, new object[] { new RenderTexture(Screen.width, Screen.height, 24), new RenderTexture(Screen.width, Screen.height, 24) });
                        }
            var eof = endOfFrame.ToArray(); endOfFrame.Clear();
            foreach (var co in eof) if (!co.done) Run(co);
            var d = new List<Object>(pendingDestroy); pendingDestroy.Clear();
            foreach (var o in d) DestroyNow(o);
            EndOfFrame?.Invoke();
            inStep = false;
            Input.EndFrame();
            Time.Advance();
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner; internal IEnumerator root; internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait; internal int frame; internal float until; internal bool done;
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    /// <summary>
    /// isDone and progress are plain writable fields here; in Unity they are read-only and the
    /// engine sets them.
    /// </summary>
    public class AsyncOperation : YieldInstruction { public bool isDone; public float progress; }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly one sixtieth of a second, scaled by timeScale, whereas Unity's
        /// deltaTime follows the real time that has passed.
        /// </summary>
        const float Frame = 1f / 60f;
        public static float timeScale = 1f;
        public static float deltaTime => Frame * timeScale;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance() { time += deltaTime; unscaledTime += Frame; frameCount++; }
        internal static void Reset() { time = unscaledTime = 0; frameCount = 0; timeScale = 1f; }
    }
}
