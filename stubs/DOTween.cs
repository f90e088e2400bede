// Stand-in for the DOTween tweening library (DG.Tweening), with its DOTweenAnimation and
// DOTweenPath components. Not the real library: the shortcuts the game calls, advancing with the
// engine's frames to their end value, then OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens are kept in one static list. Each one reads its start values only when it is first
    /// stepped or completed, then eases from 0 to 1 over its duration and applies that to its
    /// target. When it reaches the end, it applies 1, leaves the list and runs OnComplete. A tween
    /// whose target has been destroyed is dropped on the next step. This stub has only two eases,
    /// where DOTween offers many.
    /// </summary>
    public delegate void TweenCallback();

    public enum Ease { OutQuad, OutBounce }
    public enum AxisConstraint { None }
    public enum PathType { Linear }
    public enum PathMode { Full3D }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased, started, killed;
        internal TweenCallback onComplete;
        internal Func<float> setup;
        internal Action<float> apply;

        public void Kill(bool complete = false)
        {
            if (complete) { Complete(); return; }
            killed = true;
            DOTween.tweens.Remove(this);
        }

        /// <summary>Sends the tween to its end value and runs its OnComplete.</summary>
        public void Complete()
        {
            if (killed) return;
            Start();
            apply(1);
            Kill();
            onComplete?.Invoke();
        }

        internal void Start()
        {
            if (started) return;
            started = true;
            float distance = setup();
            if (speedBased) duration = duration > 0 ? distance / duration : 0;
        }

        internal void Step(float dt)
        {
            Start();
            elapsed += dt;
            if (duration <= 0 || elapsed >= duration) { Complete(); return; }
            apply(Eval(elapsed / duration));
        }

        float Eval(float t)
        {
            switch (ease)
            {
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t * (2 - t);
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (t.killed) continue;
                if (!t.target) { t.Kill(); continue; }
                t.Step(dt);
            }
        }

        internal static void KillTarget(UnityEngine.Object target) { tweens.RemoveAll(t => ReferenceEquals(t.target, target)); }

        internal static Tweener To(UnityEngine.Object target, float duration, Func<float> setup, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, setup = setup, apply = apply };
            tweens.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// This stub ignores the argument, so every tween leaves the list once it completes; in
        /// DOTween, SetAutoKill(false) keeps a finished tween alive so it can be replayed.
        /// </summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { return t; }
        /// <summary>The duration becomes a speed: units (or degrees) per second.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return DOTween.To(t, duration, () => { from = get(); to = end(from); return Vector3.Distance(from, to); },
                k => set(from + (to - from) * k));
        }

        static Tweener Turn(Transform t, float duration, Func<Quaternion> get, Action<Quaternion> set, Func<Quaternion> end)
        {
            Quaternion from = Quaternion.identity, to = Quaternion.identity;
            return DOTween.To(t, duration, () => { from = get(); to = end(); return Quaternion.Angle(from, to); },
                k => set(Quaternion.Slerp(from, to, k)));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, duration, () => t.position, v => t.position = v, v => endValue);
        }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return Move(t, duration, () => t.position, v => t.position = v, v => new Vector3(v.x, endValue, v.z));
        }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, v => new Vector3(endValue, v.y, v.z));
        }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, v => new Vector3(v.x, endValue, v.z));
        }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, duration, () => t.localScale, v => t.localScale = v, v => endValue);
        }
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return Turn(t, duration, () => t.rotation, q => t.rotation = q, () => Quaternion.Euler(endValue));
        }
        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return Turn(t, duration, () => t.localRotation, q => t.localRotation = q, () => endValue);
        }
        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
        {
            return Turn(t, duration, () => t.rotation, q => t.rotation = q,
                () => (towards - t.position).sqrMagnitude > 1e-10f ? Quaternion.LookRotation(towards - t.position) : t.rotation);
        }

        /// <summary>From the current position through each waypoint at an even speed.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            var points = new List<Vector3>();
            float length = 0;
            return DOTween.To(t, duration, () =>
            {
                points.Add(t.position);
                points.AddRange(path);
                for (int i = 1; i < points.Count; i++) length += Vector3.Distance(points[i - 1], points[i]);
                return length;
            }, k => t.position = PathPoint(points, length, k));
        }

        internal static Vector3 PathPoint(List<Vector3> points, float length, float k)
        {
            float along = length * k;
            for (int i = 1; i < points.Count; i++)
            {
                float seg = Vector3.Distance(points[i - 1], points[i]);
                if (along <= seg && seg > 0) return Vector3.Lerp(points[i - 1], points[i], along / seg);
                along -= seg;
            }
            return points[points.Count - 1];
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            var own = DOTween.tweens.Where(t => ReferenceEquals(t.target, target)).ToList();
            foreach (var t in own) t.Kill(complete);
            return own.Count;
        }

        /// <summary>Sends every tween on the target to its end.</summary>
        public static int DOComplete(this Component target)
        {
            var own = DOTween.tweens.Where(t => ReferenceEquals(t.target, target)).ToList();
            foreach (var t in own) t.Complete();
            return own.Count;
        }
    }

    /// <summary>An inspector-set tween: turns its transform by endValue degrees every duration, looping while playing.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValue = new Vector3(0, 360, 0);
        public float duration = 1;
        public bool isPlaying = true;
        public void DOPlay() { isPlaying = true; }
        public void DOPause() { isPlaying = false; }
        void Update() { if (isPlaying) transform.Rotate(endValue * (Time.deltaTime / duration)); }
    }

    /// <summary>Moves its transform along local waypoints in a loop, one lap every duration, while playing.</summary>
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wayPoints = new List<Vector3>();
        public float duration = 1;
        public bool isPlaying = true;
        float elapsed;
        public void DOPlay() { isPlaying = true; }
        public void DOPause() { isPlaying = false; }
        void Update()
        {
            if (!isPlaying || wayPoints.Count < 2) return;
            elapsed = (elapsed + Time.deltaTime) % duration;
            float length = 0;
            for (int i = 1; i < wayPoints.Count; i++) length += Vector3.Distance(wayPoints[i - 1], wayPoints[i]);
            transform.localPosition = ShortcutExtensions.PathPoint(wayPoints, length, elapsed / duration);
        }
    }
}
