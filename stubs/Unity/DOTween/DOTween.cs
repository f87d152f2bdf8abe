// Stand-in for DOTween (DG.Tweening): tweens advance with the frame time and honour delay, loops
// (-1 forever, Yoyo/Restart), From, ids, Kill/DOKill, OnStart/OnComplete; eases are
// linear. Also DOTween Pro's DOTweenAnimation.DORestartById.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutBack, InBack, InOutBack }

    /// <summary>
    /// LoopType.Incremental is accepted but runs like Restart in this stub, because Advance never
    /// offsets the values from one loop to the next. In DOTween, each Incremental loop continues
    /// from where the previous one ended.
    /// </summary>
    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public delegate void TweenCallback();

    public static class DOTween
    {
        internal static readonly List<Tween> s_Active = new List<Tween>();

        public static void Init() { }

        /// <summary>Kills every tween with this id (or target); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_Active.ToList())
            {
                if (Equals(t.m_Id, targetOrId) || ReferenceEquals(t.m_Target, targetOrId))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in s_Active.ToList())
            {
                if (!t.m_Active) continue;
                if (t.m_Target is UnityEngine.Object o && o == null) { t.Kill(); continue; }
                t.Advance(dt);
            }
        }

        internal static void ResetAll() { s_Active.Clear(); }
    }

    public abstract class Tween
    {
        internal object m_Id;
        internal object m_Target;
        internal float m_Delay;
        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal float m_Elapsed;
        internal bool m_Started;
        internal bool m_Active = true;
        internal TweenCallback m_OnStart, m_OnComplete;

        internal abstract void Begin();
        internal abstract void Apply(float t);

        internal void Advance(float dt)
        {
            m_Elapsed += dt;
            if (m_Elapsed < m_Delay) return;
            if (!m_Started)
            {
                m_Started = true;
                Begin();
                m_OnStart?.Invoke();
            }
            float t = m_Elapsed - m_Delay;
            int done = m_Duration <= 0 ? int.MaxValue : (int)Math.Floor(t / m_Duration);
            if (m_Loops >= 0 && done >= Math.Max(1, m_Loops))
            {
                int loops = Math.Max(1, m_Loops);
                Apply(m_LoopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
                m_Active = false;
                DOTween.s_Active.Remove(this);
                m_OnComplete?.Invoke();
                return;
            }
            float frac = (t - done * m_Duration) / m_Duration;
            if (m_LoopType == LoopType.Yoyo && done % 2 == 1) frac = 1f - frac;
            Apply(frac);
        }

        internal void Kill(bool complete = false)
        {
            if (!m_Active) return;
            m_Active = false;
            DOTween.s_Active.Remove(this);
            if (complete)
            {
                if (!m_Started) Begin();
                Apply(1f);
                m_OnComplete?.Invoke();
            }
        }

    }

    public class Tweener : Tween
    {
        readonly Func<Vector4> m_Get;
        readonly Action<Vector4> m_Set;
        Vector4 m_From, m_To;
        readonly Func<Vector4, Vector4> m_End;
        bool m_IsFrom;
        readonly bool m_Punch;

        internal Tweener(object target, Func<Vector4> get, Action<Vector4> set, Func<Vector4, Vector4> end, float duration, bool punch = false)
        {
            m_Target = target;
            m_Get = get;
            m_Set = set;
            m_End = end;
            m_Duration = duration;
            m_Punch = punch;
            DOTween.s_Active.Add(this);
        }

        internal void MakeFrom()
        {
            m_IsFrom = true;
            Vector4 current = m_Get();
            m_To = current;
            m_Set(m_End(current));
        }

        internal override void Begin()
        {
            if (m_IsFrom) m_From = m_Get();
            else
            {
                m_From = m_Get();
                m_To = m_End(m_From);
            }
        }

        internal override void Apply(float t)
        {
            if (m_Punch)
            {
                // A punch shakes towards the punch and settles back on the start value.
                float k = t >= 1f ? 0f : (float)Math.Sin(t * Math.PI);
                m_Set(Lerp(m_From, m_To, k));
                return;
            }
            m_Set(Lerp(m_From, m_To, t));
        }

        static Vector4 Lerp(Vector4 a, Vector4 b, float t)
        {
            return new Vector4(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.m_Id = id; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_Loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.m_Loops = loops; t.m_LoopType = loopType; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.m_OnStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
        public static Tweener From(this Tweener t) { t.MakeFrom(); return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector4 V(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0); }
        static Vector3 V3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            return new Tweener(t, () => V(t.localScale), v => t.localScale = V3(v), s => V(end), duration);
        }

        public static Tweener DOScale(this Transform t, float end, float duration) { return t.DOScale(new Vector3(end, end, end), duration); }

        public static Tweener DOScaleX(this Transform t, float end, float duration)
        {
            return new Tweener(t, () => V(t.localScale), v => t.localScale = V3(v), s => new Vector4(end, s.y, s.z, 0), duration);
        }

        public static Tweener DOScaleY(this Transform t, float end, float duration)
        {
            return new Tweener(t, () => V(t.localScale), v => t.localScale = V3(v), s => new Vector4(s.x, end, s.z, 0), duration);
        }

        /// <summary>
        /// This stub ignores vibrato and elasticity. The scale makes one sine-shaped swing out to
        /// start plus punch and comes back to the start when the tween ends. In DOTween, the punch
        /// vibrates vibrato times, and elasticity sets how far it overshoots the start on the way
        /// back.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new Tweener(t, () => V(t.localScale), v => t.localScale = V3(v), s => V(V3(s) + punch), duration, true);
        }

        /// <summary>
        /// This stub ignores the mode, so FastBeyond360 and the axis-add modes all interpolate the
        /// signed Euler angles straight to the end value. In DOTween, the mode decides how the
        /// rotation is taken.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(t, () => V(Signed(t.localEulerAngles)), v => t.localEulerAngles = V3(v), s => V(end), duration);
        }

        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(t, () => V(Signed(t.eulerAngles)), v => t.eulerAngles = V3(v), s => V(end), duration);
        }

        static Vector3 Signed(Vector3 e)
        {
            float S(float a) { return a > 180f ? a - 360f : a; }
            return new Vector3(S(e.x), S(e.y), S(e.z));
        }

        public static Tweener DOMoveX(this Transform t, float end, float duration)
        {
            return new Tweener(t, () => V(t.position), v => t.position = V3(v), s => new Vector4(end, s.y, s.z, 0), duration);
        }

        /// <summary>
        /// This stub ignores snapping, so the position passes through fractional values. In
        /// DOTween, snapping true rounds each value to an integer.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            return new Tweener(t, () => V(t.localPosition), v => t.localPosition = V3(v), s => new Vector4(s.x, end, s.z, 0), duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration)
        {
            return new Tweener(t, () => V(t.anchoredPosition3D), v => t.anchoredPosition3D = V3(v), s => new Vector4(end, s.y, s.z, 0), duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration)
        {
            return new Tweener(t, () => V(t.anchoredPosition3D), v => t.anchoredPosition3D = V3(v), s => new Vector4(s.x, end, s.z, 0), duration);
        }

        public static Tweener DOFade(this AudioSource a, float end, float duration)
        {
            return new Tweener(a, () => new Vector4(a.volume, 0, 0, 0), v => a.volume = v.x, s => new Vector4(end, 0, 0, 0), duration);
        }

        public static Tweener DOFade(this Graphic g, float end, float duration)
        {
            return new Tweener(g, () => new Vector4(g.color.a, 0, 0, 0), v => g.color = new Color(g.color.r, g.color.g, g.color.b, v.x), s => new Vector4(end, 0, 0, 0), duration);
        }

        /// <summary>Kills the tweens whose target is this component or its transform.</summary>
        public static int DOKill(this Component c, bool complete = false) { return DOTween.Kill(c, complete); }
    }

    /// <summary>DOTween Pro's component: a rotation tween set up in the view, restarted by id.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = string.Empty;
        public float duration = 1f;
        public Vector3 endValueV3;
        public int loops = 1;
        public LoopType loopType;
        [NonSerialized] Tweener m_Tween;

        /// <summary>
        /// This stub always resets the local rotation to zero and builds a DOLocalRotate to
        /// endValueV3, whatever the component was set up for. DOTween Pro's DOTweenAnimation can
        /// animate other properties, such as movement, scale or fade, depending on its animation
        /// type.
        /// </summary>
        public void DORestartById(string id)
        {
            if (this.id != id) return;
            if (m_Tween != null) m_Tween.Kill();
            transform.localEulerAngles = Vector3.zero;
            m_Tween = transform.DOLocalRotate(endValueV3, duration).SetLoops(loops, loopType).SetId(id);
        }
    }
}
