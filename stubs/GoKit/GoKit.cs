// Stand-in of the GoKit tween library: tweens really move their values over their duration on the engine's
// frame loop, then run their completion handlers. All ease types interpolate linearly; the end value is exact.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Prime31
{
    public enum GoEaseType { Linear, ExpoIn, ExpoOut, BackIn, ElasticOut }
    public enum GoShakeType { Position }
    public enum GoUpdateType { Update, FixedUpdate }

    public class GoTweenConfig
    {
        internal readonly List<Func<object, Action<float>>> properties = new List<Func<object, Action<float>>>();
        internal Action<AbstractGoTween> completion;

        public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
        {
            properties.Add(target =>
            {
                Type t = target.GetType();
                PropertyInfo p = t.GetProperty(propertyName);
                FieldInfo f = p == null ? t.GetField(propertyName) : null;
                Func<float> get = p != null ? () => (float)p.GetValue(target) : (Func<float>)(() => (float)f.GetValue(target));
                Action<float> set = p != null ? v => p.SetValue(target, v) : (Action<float>)(v => f.SetValue(target, v));
                float start = get(), end = isRelative ? start + endValue : endValue;
                return k => set(start + (end - start) * k);
            });
            return this;
        }

        public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
        {
            return Vector(t => t.localPosition, (t, v) => t.localPosition = v, endValue, isRelative);
        }

        public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
        {
            return Vector(t => t.localScale, (t, v) => t.localScale = v, endValue, isRelative);
        }

        internal GoTweenConfig position(Vector3 endValue, bool isRelative = false)
        {
            return Vector(t => t.position, (t, v) => t.position = v, endValue, isRelative);
        }

        internal GoTweenConfig eulerAngles(Vector3 endValue, bool isRelative, bool local)
        {
            return Vector(t => local ? t.localEulerAngles : t.eulerAngles,
                (t, v) => { if (local) t.localEulerAngles = v; else t.eulerAngles = v; }, endValue, isRelative);
        }

        public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
        {
            properties.Add(target =>
            {
                Transform t = Go.TransformOf(target);
                Quaternion start = t.localRotation, end = isRelative ? start * endValue : endValue;
                return k => t.localRotation = k >= 1 ? end : Quaternion.Lerp(start, end, k);
            });
            return this;
        }

        /// <summary>Offsets the position by a random amount that dies away, and returns it to the start.</summary>
        public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
        {
            properties.Add(target =>
            {
                Transform t = Go.TransformOf(target);
                Vector3 start = useLocalProperties ? t.localPosition : t.position;
                int frame = 0;
                return k =>
                {
                    Vector3 v = start;
                    if (k < 1 && frame++ % Math.Max(1, frameMod) == 0)
                        v += new Vector3(UnityEngine.Random.Range(-1f, 1f) * shakeMagnitude.x,
                            UnityEngine.Random.Range(-1f, 1f) * shakeMagnitude.y,
                            UnityEngine.Random.Range(-1f, 1f) * shakeMagnitude.z) * (1 - k);
                    if (useLocalProperties) t.localPosition = v; else t.position = v;
                };
            });
            return this;
        }

        public GoTweenConfig setEaseType(GoEaseType easeType) { return this; }
        /// <summary>
        /// This stub drops the update type, so every tween advances on the engine's late frame; in
        /// GoKit the update type chooses which update loop drives the tween, FixedUpdate among
        /// them.
        /// </summary>
        public GoTweenConfig setUpdateType(GoUpdateType updateType) { return this; }

        public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
        {
            completion += onComplete;
            return this;
        }

        GoTweenConfig Vector(Func<Transform, Vector3> get, Action<Transform, Vector3> set, Vector3 endValue, bool isRelative)
        {
            properties.Add(target =>
            {
                Transform t = Go.TransformOf(target);
                Vector3 start = get(t), end = isRelative ? start + endValue : endValue;
                return k => set(t, k >= 1 ? end : start + (end - start) * k);
            });
            return this;
        }
    }

    public abstract class AbstractGoTween
    {
        internal Action<AbstractGoTween> completionHandlers;

        public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { completionHandlers += onComplete; }
    }

    public class GoTween : AbstractGoTween
    {
        internal object target;
        internal float duration, elapsed;
        internal List<Action<float>> setters = new List<Action<float>>();
    }

    public class Go
    {
        static readonly List<GoTween> tweens = new List<GoTween>();

        static Go() { Engine.LateFrame += Tick; }

        internal static Transform TransformOf(object target)
        {
            return target is Transform ? (Transform)target : ((Component)target).transform;
        }

        public static GoTween to(object target, float duration, GoTweenConfig config)
        {
            GoTween tween = new GoTween { target = target, duration = duration };
            foreach (var p in config.properties) tween.setters.Add(p(target));
            tween.completionHandlers = config.completion;
            tweens.Add(tween);
            return tween;
        }

        public static void killAllTweensWithTarget(object target)
        {
            tweens.RemoveAll(t => ReferenceEquals(t.target, target));
        }

        static void Tick()
        {
            foreach (GoTween t in tweens.ToArray())
            {
                if (!tweens.Contains(t)) continue;
                UnityEngine.Object o = t.target as UnityEngine.Object;
                if (o == null && t.target is UnityEngine.Object) { tweens.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                foreach (var s in t.setters) s(k);
                if (k < 1) continue;
                tweens.Remove(t);
                if (t.completionHandlers != null)
                {
                    try { t.completionHandlers(t); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}

namespace GoKit
{
    using Prime31;

    public static class GoKitTweenExtensions
    {
        public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
        {
            return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
        }

        public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
        {
            return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative));
        }

        public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
        {
            return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
        }

        public static GoTween eulerAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
        {
            return Go.to(self, duration, new GoTweenConfig().eulerAngles(endValue, isRelative, false));
        }

        public static GoTween localEulerAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
        {
            return Go.to(self, duration, new GoTweenConfig().eulerAngles(endValue, isRelative, true));
        }
    }
}
