// Replacement of DG.Tweening (own code, not the library's): the shortcuts and settings that the game calls.
// Each tween really moves its value over time, stepped every frame by a behaviour that this library makes
// itself; a tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum LoopType { Yoyo }
    public enum Ease { OutQuad, InOutSine }

    public class Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        /// <summary>Punches and shakes: the offset from the start value at a point of the tween.</summary>
        internal Func<float, Vector3> offset;
        Vector3 from, to;
        readonly float duration;
        float delay, elapsed;
        int loops = 1;
        Ease ease;
        bool started;

        internal Tween(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 to)
        {
            this.target = target;
            this.duration = duration;
            this.get = get;
            this.set = set;
            this.to = to;
            TweenRunner.Add(this);
        }

        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; return this; }
        public Tween SetEase(Ease ease) { this.ease = ease; return this; }

        /// <summary>Jumps to the given value now and moves from there to where the target was.</summary>
        public Tween From()
        {
            Begin();
            (from, to) = (to, from);
            set(from);
            return this;
        }

        void Begin()
        {
            if (!started) from = get();
            started = true;
        }

        /// <summary>Moves on by dt; false once the tween is done or its target is gone.</summary>
        internal bool Step(float dt)
        {
            if (!target) return false;
            if (delay > 0) { delay -= dt; return true; }
            Begin();
            elapsed += dt;
            float t = Math.Min(elapsed, duration * loops);
            int loop = Math.Min((int)(t / duration), loops - 1);
            float p = (t - loop * duration) / duration;
            if (loop % 2 == 1) p = 1 - p;
            set(offset != null ? from + offset(p) : from + (to - from) * Eased(p));
            return elapsed < duration * loops;
        }

        float Eased(float p) => ease == Ease.InOutSine ? (float)(1 - Math.Cos(Math.PI * p)) / 2 : 1 - (1 - p) * (1 - p);
    }

    public static class TweenShortcuts
    {
        public static Tween DOMove(this Transform t, Vector3 to, float duration) =>
            new Tween(t, duration, () => t.position, v => t.position = v, to);
        public static Tween DOMoveX(this Transform t, float to, float duration) =>
            new Tween(t, duration, () => t.position, v => t.position = new Vector3(v.x, t.position.y, t.position.z), new Vector3(to, 0, 0));
        public static Tween DOMoveY(this Transform t, float to, float duration) =>
            new Tween(t, duration, () => t.position, v => t.position = new Vector3(t.position.x, v.y, t.position.z), new Vector3(0, to, 0));
        public static Tween DOLocalMoveX(this Transform t, float to, float duration) =>
            new Tween(t, duration, () => t.localPosition, v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(to, 0, 0));
        public static Tween DOScale(this Transform t, float to, float duration) =>
            new Tween(t, duration, () => t.localScale, v => t.localScale = v, Vector3.one * to);

        /// <summary>Turns the short way round.</summary>
        public static Tween DORotate(this Transform t, Vector3 to, float duration) =>
            new Tween(t, duration, () => to + Near(t.eulerAngles - to), v => t.eulerAngles = v, to);
        static Vector3 Near(Vector3 d) => new Vector3(Near(d.x), Near(d.y), Near(d.z));
        static float Near(float a) => ((a % 360) + 540) % 360 - 180;

        /// <summary>Swings the scale by punch, vibrato times, dying out back to where it was.</summary>
        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity) =>
            new Tween(t, duration, () => t.localScale, v => t.localScale = v, Vector3.zero)
            { offset = p => punch * (float)(Math.Sin(Math.PI * vibrato * p) * (1 - p)) };

        /// <summary>Moves the camera to random points around where it was, strength away, fading out when asked, and back.</summary>
        public static Tween DOShakePosition(this Camera camera, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            var t = camera.transform;
            return new Tween(camera, duration, () => t.localPosition, v => t.localPosition = v, Vector3.zero)
            {
                offset = p => p >= 1 ? Vector3.zero : new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * (strength * (fadeOut ? 1 - p : 1))
            };
        }

        public static Tween DOFade(this Image image, float to, float duration) =>
            new Tween(image, duration, () => new Vector3(image.color.a, 0, 0), v => image.color = new Color(image.color.r, image.color.g, image.color.b, v.x), new Vector3(to, 0, 0));
    }

    class TweenRunner : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
            if (!runner) runner = new GameObject("[Tweens]").AddComponent<TweenRunner>();
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray())
                if (!tween.Step(Time.deltaTime)) tweens.Remove(tween);
        }
    }
}
