// Stand-in for Unity's audio (AudioSource, AudioClip); no sound is output, playback is timed in scaled time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// A writable field that starts at zero; in Unity it is read-only and comes from the clip's
        /// audio data.
        /// </summary>
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        float startedAt = -1, pausedAt = -1;
        void Awake() { if (playOnAwake) Play(); }
        public void Play() { if (pausedAt >= 0) UnPause(); else startedAt = Time.time; }
        public void Pause() { if (isPlaying) pausedAt = Time.time; }
        public void UnPause() { if (pausedAt >= 0) { startedAt += Time.time - pausedAt; pausedAt = -1; } }
        public void Stop() { startedAt = -1; pausedAt = -1; }
        public float time => startedAt < 0 ? 0 : (pausedAt >= 0 ? pausedAt : Time.time) - startedAt;
        public bool isPlaying => startedAt >= 0 && pausedAt < 0 && clip != null && (loop || Time.time - startedAt < clip.length);
    }
}
