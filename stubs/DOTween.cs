// Stand-in for DOTween (DG.Tweening): tweens that tick with EngineLoop's frames, interpolate their
// value, and honour delays, loops, eases, callbacks and kills by target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<T>();
	public delegate void DOSetter<T>(T value);

	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InExpo, OutExpo, InOutExpo }
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
	public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

	public interface IDOTweenInit { }

	public class Tween
	{
		public object target;
		public object id;
		internal float m_Duration, m_Delay, m_Elapsed;
		internal int m_Loops = 1;
		internal LoopType m_LoopType;
		internal Ease m_Ease = DOTween.defaultEaseType;
		internal bool m_Started, m_Killed, m_Nested;
		internal TweenCallback m_OnStart, m_OnComplete;
		internal Action m_Capture;
		internal Action<float> m_Apply;

		public float Duration() { return m_Duration; }

		public void Kill(bool complete = false)
		{
			if (m_Killed) return;
			if (complete) { Begin(); m_Apply?.Invoke(Eval(1f)); }
			m_Killed = true;
			if (complete && m_OnComplete != null) m_OnComplete();
		}

		void Begin()
		{
			if (m_Started) return;
			m_Started = true;
			m_Capture?.Invoke();
			m_OnStart?.Invoke();
		}

		internal float Eval(float t)
		{
			switch (m_Ease)
			{
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return t * (2 - t);
				case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
				case Ease.InOutExpo:
					if (t <= 0 || t >= 1) return t;
					return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
				default: return t;
			}
		}

		/// <summary>Advances by dt; returns true when the tween has finished.</summary>
		internal virtual bool Step(float dt)
		{
			if (m_Killed) return true;
			if (target is UnityEngine.Object o && !o) { m_Killed = true; return true; }
			m_Elapsed += dt;
			if (m_Elapsed < m_Delay) return false;
			Begin();
			if (m_Killed) return true;
			float t = m_Elapsed - m_Delay;
			bool done = m_Loops >= 0 && t >= m_Duration * Math.Max(1, m_Loops) - 1e-5f;
			float pos;
			if (done || m_Duration <= 0) pos = (m_LoopType == LoopType.Yoyo && Math.Max(1, m_Loops) % 2 == 0) ? 0f : 1f;
			else
			{
				int cycle = (int)(t / m_Duration);
				pos = (t - cycle * m_Duration) / m_Duration;
				if (m_LoopType == LoopType.Yoyo && cycle % 2 == 1) pos = 1f - pos;
			}
			m_Apply?.Invoke(Eval(pos));
			if (done || m_Duration <= 0)
			{
				m_Killed = true;
				m_OnComplete?.Invoke();
				return true;
			}
			return false;
		}
	}

	public class Tweener : Tween { }

	public class Sequence : Tween
	{
		readonly List<Tween> m_Items = new List<Tween>();
		int m_Index;

		public Sequence Append(Tween t)
		{
			t.m_Nested = true;
			DOTween.s_Tweens.Remove(t);
			m_Items.Add(t);
			m_Duration += t.m_Duration + t.m_Delay;
			return this;
		}

		/// <summary>
		/// This stub's Sequence never reads m_Delay or m_Loops, so SetDelay and SetLoops have no
		/// effect on it, unlike DOTween, which honours delays and loops on sequences.
		/// </summary>
		internal override bool Step(float dt)
		{
			if (m_Killed) return true;
			if (!m_Started) { m_Started = true; m_OnStart?.Invoke(); }
			while (m_Index < m_Items.Count)
			{
				if (!m_Items[m_Index].Step(dt)) return false;
				m_Index++;
				dt = 0;
			}
			m_Killed = true;
			m_OnComplete?.Invoke();
			return true;
		}
	}

	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		internal static readonly List<Tween> s_Tweens = new List<Tween>();

		class Init_ : IDOTweenInit { }
		/// <summary>
		/// Returns a fresh object and ignores every argument, unlike DOTween, whose Init applies
		/// the recycling, safe-mode and log settings passed in.
		/// </summary>
		public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { return new Init_(); }

		internal static void Tick(float dt)
		{
			foreach (var t in s_Tweens.ToList())
				if (t.Step(dt)) s_Tweens.Remove(t);
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (var t in s_Tweens.ToList())
			{
				if (t.m_Killed || !(Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) continue;
				t.Kill(complete);
				s_Tweens.Remove(t);
				n++;
			}
			return n;
		}

		public static Sequence Sequence() { var s = new Sequence(); s_Tweens.Add(s); return s; }

		internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, Func<T, T> end, float duration)
		{
			var tw = new Tweener { target = target, m_Duration = duration };
			T from = default(T), to = default(T);
			tw.m_Capture = () => { from = get(); to = end(from); };
			tw.m_Apply = p => set(lerp(from, to, p));
			s_Tweens.Add(tw);
			return tw;
		}

		internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
		{
			return Make(target, get, set, (a, b, p) => a + (b - a) * p, a => end, duration);
		}

		internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
		{
			return Make(target, get, set, (a, b, p) => Vector3.LerpUnclamped(a, b, p), end, duration);
		}

		internal static Tweener Colour(object target, Func<Color> get, Action<Color> set, Func<Color, Color> end, float duration)
		{
			return Make(target, get, set, (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p), end, duration);
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Float(null, () => getter(), v => setter(v), endValue, duration);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_Loops = loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType type) where T : Tween { t.m_Loops = loops; t.m_LoopType = type; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = delay; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.m_OnStart = action; return t; }
		/// <summary>
		/// Ignores every option in this stub, whereas DOTween applies closePath and the axis locks.
		/// </summary>
		public static Tweener SetOptions(this Tweener t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None) { return t; }
	}

	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

		public static Tweener DOMoveY(this Transform t, float to, float d, bool snapping = false) { return DOTween.Vector(t, () => t.position, v => t.position = v, a => new Vector3(a.x, to, a.z), d); }
		public static Tweener DOLocalMove(this Transform t, Vector3 to, float d, bool snapping = false) { return DOTween.Vector(t, () => t.localPosition, v => t.localPosition = v, a => to, d); }
		public static Tweener DOLocalMoveX(this Transform t, float to, float d, bool snapping = false) { return DOTween.Vector(t, () => t.localPosition, v => t.localPosition = v, a => new Vector3(to, a.y, a.z), d); }
		public static Tweener DOLocalMoveY(this Transform t, float to, float d, bool snapping = false) { return DOTween.Vector(t, () => t.localPosition, v => t.localPosition = v, a => new Vector3(a.x, to, a.z), d); }
		public static Tweener DOLocalMoveZ(this Transform t, float to, float d, bool snapping = false) { return DOTween.Vector(t, () => t.localPosition, v => t.localPosition = v, a => new Vector3(a.x, a.y, to), d); }
		public static Tweener DOScale(this Transform t, Vector3 to, float d) { return DOTween.Vector(t, () => t.localScale, v => t.localScale = v, a => to, d); }
		public static Tweener DOScale(this Transform t, float to, float d) { return t.DOScale(Vector3.one * to, d); }
		public static Tweener DORotate(this Transform t, Vector3 to, float d, RotateMode mode = RotateMode.Fast)
		{
			// WorldAxisAdd adds to the local Euler angles in this stub, whereas DOTween rotates
			// around the world axes.
			if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
				return DOTween.Vector(t, () => t.localEulerAngles, v => t.localEulerAngles = v, a => a + to, d);
			return DOTween.Vector(t, () => t.eulerAngles, v => t.eulerAngles = v, a => to, d);
		}
		public static Tweener DOLocalRotate(this Transform t, Vector3 to, float d, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.Vector(t, () => t.localEulerAngles, v => t.localEulerAngles = v, a => mode == RotateMode.LocalAxisAdd ? a + to : to, d);
		}
		public static Tweener DOShakePosition(this Transform t, float d, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			return t.DOShakePosition(d, Vector3.one * strength, vibrato, randomness, snapping, fadeOut);
		}
		public static Tweener DOShakePosition(this Transform t, float d, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			return Shake(t, () => t.localPosition, v => t.localPosition = v, d, strength, vibrato);
		}
		public static Tweener DOShakeScale(this Transform t, float d, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			return Shake(t, () => t.localScale, v => t.localScale = v, d, Vector3.one * strength, vibrato);
		}
		/// <summary>
		/// Moves along a fixed sine on x and y only, ignoring randomness, snapping and fadeOut,
		/// unlike DOTween, which shakes in random directions.
		/// </summary>
		static Tweener Shake(Transform t, Func<Vector3> get, Action<Vector3> set, float d, Vector3 strength, int vibrato)
		{
			var tw = new Tweener { target = t, m_Duration = d, m_Ease = Ease.Linear };
			Vector3 from = Vector3.zero;
			tw.m_Capture = () => from = get();
			tw.m_Apply = p =>
			{
				if (p >= 1f) { set(from); return; }
				float wave = (float)Math.Sin(p * vibrato * Math.PI) * (1f - p);
				set(from + Vector3.Scale(strength, new Vector3(wave, wave, 0)));
			};
			DOTween.s_Tweens.Add(tw);
			return tw;
		}
		/// <summary>
		/// Always follows straight segments, giving each the same share of time, and ignores
		/// pathType, pathMode, resolution and gizmoColor. DOTween curves a CatmullRom path and
		/// moves at constant speed along its length.
		/// </summary>
		public static Tweener DOLocalPath(this Transform t, Vector3[] path, float d, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			var tw = new Tweener { target = t, m_Duration = d };
			var points = new List<Vector3>();
			tw.m_Capture = () => { points.Clear(); points.Add(t.localPosition); points.AddRange(path); };
			tw.m_Apply = p =>
			{
				int segs = points.Count - 1;
				if (segs <= 0) return;
				float f = Mathf.Clamp01(p) * segs;
				int i = Math.Min((int)f, segs - 1);
				t.localPosition = Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
			};
			DOTween.s_Tweens.Add(tw);
			return tw;
		}

		public static Tweener DOColor(this SpriteRenderer r, Color to, float d) { return DOTween.Colour(r, () => r.color, c => r.color = c, a => to, d); }
		public static Tweener DOFade(this SpriteRenderer r, float to, float d) { return DOTween.Colour(r, () => r.color, c => r.color = c, a => new Color(a.r, a.g, a.b, to), d); }
		public static Tweener DOColor(this Graphic g, Color to, float d) { return DOTween.Colour(g, () => g.color, c => g.color = c, a => to, d); }
		public static Tweener DOFade(this Graphic g, float to, float d) { return DOTween.Colour(g, () => g.color, c => g.color = c, a => new Color(a.r, a.g, a.b, to), d); }
	}
}
