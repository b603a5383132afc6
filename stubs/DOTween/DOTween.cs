// Stand-in for DOTween: DOLocalMoveX tweens with OnComplete, advanced each frame by a hidden driver object.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Transform target; internal float from, to, duration, elapsed; internal TweenCallback onComplete;
        internal void Advance(float dt)
        {
            if (target == null) { DOTweenComponent.tweens.Remove(this); return; }
            elapsed += dt;
            float k = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            k = 1f - (1f - k) * (1f - k);
            Vector3 p = target.localPosition; p.x = from + (to - from) * k; target.localPosition = p;
            if (k < 1f) return;
            DOTweenComponent.tweens.Remove(this);
            if (onComplete != null) onComplete();
        }
    }

    public class Tweener : Tween
    {
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        internal static DOTweenComponent driver;
        internal static readonly List<Tween> tweens = new List<Tween>();
        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }
        void Update()
        {
            foreach (Tween t in tweens.ToArray()) t.Advance(Time.deltaTime);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            Tweener t = new Tweener { target = target, from = target.localPosition.x, to = endValue, duration = duration };
            DOTweenComponent.Add(t);
            return t;
        }
    }
}
