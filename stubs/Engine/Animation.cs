// Stand-in for Unity's legacy Animation: clips are timed in scaled Time, nothing moves; events are sent when their time passes.
using System.Collections.Generic;
namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
        internal List<AnimationEvent> eventList = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) => eventList.Add(e);
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public AnimationClip[] clips = new AnimationClip[0];
        public WrapMode wrapMode;
        AnimationClip playing;
        float startedAt, lastT;
        static readonly List<Animation> active = new List<Animation>();

        public AnimationClip GetClip(string name)
        {
            foreach (var c in clips) if (c != null && c.name == name) return c;
            return null;
        }
        public void AddClip(AnimationClip c, string newName)
        {
            if (c.name != newName) c = new AnimationClip { name = newName, length = c.length, wrapMode = c.wrapMode, eventList = new List<AnimationEvent>(c.eventList) };
            var l = new List<AnimationClip>(clips);
            l.RemoveAll(x => x != null && x.name == newName);
            l.Add(c); clips = l.ToArray();
        }
        public bool Play() => clip != null && Start(clip);
        public bool Play(string name)
        {
            var c = GetClip(name);
            if (c == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            return Start(c);
        }
        bool Start(AnimationClip c)
        {
            playing = c; startedAt = lastT = Time.time;
            if (!active.Contains(this)) active.Add(this);
            return true;
        }
        public void Stop() => playing = null;
        public void Stop(string name) { if (IsPlaying(name)) playing = null; }
        WrapMode Wrap => wrapMode != WrapMode.Default ? wrapMode : playing.wrapMode;
        public bool isPlaying => playing != null && enabled && (Wrap == WrapMode.Loop || Wrap == WrapMode.PingPong || Wrap == WrapMode.ClampForever || Time.time - startedAt < playing.length);
        public bool IsPlaying(string name) => isPlaying && playing.name == name;

        // Sends the events of playing clips whose time passed this frame (run at the end of every frame).
        internal static void Tick()
        {
            foreach (var a in active.ToArray())
            {
                if (a == null || !a.isPlaying) { active.Remove(a); continue; }
                if (!a.gameObject.activeInHierarchy) continue;
                float len = a.playing.length, from = a.lastT - a.startedAt, to = Time.time - a.startedAt;
                a.lastT = Time.time;
                foreach (var e in a.playing.eventList.ToArray())
                    for (float t = e.time; t <= to; t += len)
                    {
                        if (t > from || (from == 0 && t == 0)) a.gameObject.SendMessage(e.functionName);
                        if (len <= 0 || (a.Wrap != WrapMode.Loop && a.Wrap != WrapMode.PingPong)) break;
                    }
            }
        }
#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            Engine.EndOfFrame += Tick;
            Engine.ResetHooks += () => { active.Clear(); RenderTexture.active = null; GL.LastVertices = new Vector3[0]; Random.Reseed(); };
        }
    }
}
