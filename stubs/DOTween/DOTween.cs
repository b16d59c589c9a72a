// Stand-in for DOTween (DG.Tweening): tweens run for real, moved on each frame by a hidden [DOTween] component's
// Update, with DOTween's default OutQuad ease; only the members the package calls.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        public object target;
        internal bool active = true;
        internal abstract bool Advance(float deltaTime);
        internal abstract void Finish();
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Finish();
            active = false;
        }
        public void Complete() { if (active) { Finish(); active = false; } }
    }
    public abstract class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Add(new TweenerCore<Vector3, Vector3, VectorOptions>(Vector3.LerpUnclamped, getter, setter, endValue, duration));
        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct
            => Add(new TweenerCore<T1, T2, TPlugOptions>((a, b, t) => plugin.Evaluate(a, b, t), getter, setter, endValue, duration));

        static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            DOTweenComponent.Ensure();
            return tween;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            // Matches only a tween's target; DOTween also matches a tween's id, which this stub
            // cannot set.
            var hit = tweens.Where(t => t.active && Equals(t.target, targetOrId)).ToList();
            hit.ForEach(t => t.Kill(complete));
            tweens.RemoveAll(t => !t.active);
            return hit.Count;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var t in tweens.ToArray())
                if (t.active && t.Advance(deltaTime)) t.active = false;
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        /// <summary>
        /// Snapping is ignored here; DOTween rounds the tweened values to whole numbers when it is
        /// true.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target);
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly Func<T1, T2, float, T1> evaluate;
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        public T1 startValue;
        public T2 endValue;
        public float duration;
        float elapsed;
        bool started;

        internal TweenerCore(Func<T1, T2, float, T1> evaluate, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.evaluate = evaluate; this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration;
        }

        internal override bool Advance(float deltaTime)
        {
            if (!started) { startValue = getter(); started = true; }
            elapsed += deltaTime;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            setter(evaluate(startValue, endValue, t * (2 - t)));
            return t >= 1;
        }
        internal override void Finish()
        {
            if (!started) startValue = getter();
            setter(evaluate(startValue, endValue, 1));
        }
    }

    // The hidden object whose Update moves the tweens, as DOTween adds one to the scene.
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        internal static void Ensure()
        {
            if (instance) return;
            var go = new GameObject("[DOTween]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<DOTweenComponent>();
        }
        void Update() => DOTween.Update(Time.deltaTime * Time.timeScale);
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { public bool snapping; }
    public struct NoOptions { }
}

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        public abstract T1 Evaluate(T1 from, T2 to, float t);
    }
}

namespace DG.Tweening.CustomPlugins
{
    // Tweens the four components of a quaternion directly, without taking the shortest path.
    public class PureQuaternionPlugin : ABSTweenPlugin<Quaternion, Quaternion, NoOptions>
    {
        static PureQuaternionPlugin plugin;
        public static PureQuaternionPlugin Plug() => plugin ??= new PureQuaternionPlugin();
        public override Quaternion Evaluate(Quaternion a, Quaternion b, float t)
            => new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
    }
}
