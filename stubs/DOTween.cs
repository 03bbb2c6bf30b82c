// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced by EngineHost.frame in scaled or unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public enum LoopType { Restart, Yoyo }
    public enum Ease { Linear = 1, InOutSine = 4, OutQuad = 6, InBack = 26 } // numbered as DOTween numbers them

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static int lastFrame;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add(new TweenerCore<float>(getter, setter, endValue, duration, Mathf.LerpUnclamped));
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Add(new TweenerCore<Vector2>(getter, setter, endValue, duration, Vector2.LerpUnclamped));
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped));
        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            EngineHost.frame -= Update; // (re)subscribe once, lazily
            EngineHost.frame += Update;
            Forget();
            t.born = Time.frameCount;
            tweens.Add(t);
            return t;
        }

        // A tween starts on the frame after the one it was made in; tweens made or killed meanwhile are safe.
        static void Update()
        {
            Forget();
            foreach (var t in tweens.ToArray())
                if (t.active && !t.sequenced && t.born != Time.frameCount)
                    t.Update(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => !t.active || t.sequenced);
        }

        // EngineHost.Reset (frame count going back) destroyed every target: its tweens go with them.
        static void Forget()
        {
            if (Time.frameCount < lastFrame) tweens.Clear();
            lastFrame = Time.frameCount;
        }

        internal static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                default: return -t * (t - 2); // OutQuad, DOTween's default
            }
        }
    }

    public abstract class Tween
    {
        public TweenCallback onComplete, onUpdate, onPlay;
        internal float delay, duration, position, elapsedDelay, seqStart;
        internal int loops = 1, born;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, unscaled, sequenced, started, playedOnce, delayDone, completed;
        internal UnityEngine.Object target; // the shortcut's target; a destroyed target kills the tween

        internal void Update(float dt)
        {
            if (!playing) return;
            if (!delayDone)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                delayDone = true;
            }
            Goto(position + dt);
        }

        // Moves to a time on the tween's own timeline (loops included), raising its callbacks.
        internal void Goto(float pos)
        {
            if ((object)target != null && target == null) { active = false; return; }
            if (!started) { started = true; if (!Safe(Startup)) return; }
            if (!playedOnce) { playedOnce = true; onPlay?.Invoke(); if (!active) return; }
            float full = loops < 0 ? float.PositiveInfinity : duration * loops;
            bool end = pos >= full - 1e-5f;
            position = end ? full : pos;
            int loop = end ? Math.Max(loops, 1) - 1 : (int)(pos / duration);
            float lt = end ? duration : pos - loop * duration;
            if (!Safe(() => Render(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - lt : lt))) return;
            onUpdate?.Invoke();
            if (!end || !active) return;
            completed = true;
            if (!sequenced) active = false;
            onComplete?.Invoke();
        }

        // DOTween's safe mode: a getter or setter that fails kills the tween; one whose target is gone (destroyed with its
        // scene) dies without a word, as a shortcut's does.
        bool Safe(Action a)
        {
            try { a(); }
            catch (MissingReferenceException) { active = false; }
            catch (Exception e) { Debug.Log("DOTween: tween killed, " + e.Message); active = false; }
            return active;
        }

        internal virtual void Startup() { }
        internal abstract void Render(float loopTime);

        internal void DoKill(bool complete)
        {
            if (complete && active && loops >= 0 && !completed) Goto(duration * loops);
            active = false;
        }
        public bool IsPlaying() => active && playing;
    }

    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false);
    }

    sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        T from, to;

        internal TweenerCore(DOGetter<T> g, DOSetter<T> s, T end, float d, Func<T, T, float, T> l)
        { getter = g; setter = s; to = end; duration = d; lerp = l; }

        internal override void Startup() => from = getter();
        internal override void Render(float lt) => setter(lerp(from, to, duration > 0 ? DOTween.Evaluate(ease, lt / duration) : 1));

        // As DOTween: sets the new end (and duration) and rewinds to the start, which is re-read when snapStartValue.
        public override Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false)
        {
            to = (T)newEndValue;
            if (newDuration > 0) duration = newDuration;
            if (started && snapStartValue) from = getter();
            position = 0;
            if (started) setter(from);
            return this;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();

        public Sequence Append(Tween t) => Insert(duration, t);

        // A nested tween's delay becomes its offset in the sequence; the sequence drives it from then on.
        public Sequence Insert(float atPosition, Tween t)
        {
            t.sequenced = true;
            t.seqStart = atPosition + t.delay;
            t.delay = 0;
            t.delayDone = true;
            if (t.loops < 0) t.loops = 1;
            duration = Math.Max(duration, t.seqStart + t.duration * t.loops);
            items.Insert(items.FindLastIndex(x => x.seqStart <= t.seqStart) + 1, t);
            return this;
        }

        internal override void Render(float lt)
        {
            foreach (var t in items)
            {
                if (!active) return;
                if (t.active && !t.completed && lt >= t.seqStart) t.Goto(lt - t.seqStart);
            }
        }
    }

    // As DOTween's TweenExtensions: Kill on a null tween does nothing (DOTween only logs it).
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        { t.loops = loops; t.loopType = loopType; return t; }
        // true: the tween runs on unscaled time (it keeps going while timeScale is 0)
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.active || t.playing) return t;
            t.playing = true;
            if (t.playedOnce) t.onPlay?.Invoke();
            return t;
        }
    }
}
