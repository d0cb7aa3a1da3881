// Stand-in for the DOTween plug-in (DG.Tweening): tweens of position, scale and alpha, advanced by
// the engine's frame loop in scaled time, with the eases the scripts name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Only three eases exist in this stub, while DOTween offers many more, and the numeric values
	/// of these three differ from DOTween's enum, where Unset comes first.
	/// </summary>
	public enum Ease { Linear, OutQuad, InOutCubic }

	public class Tween
	{
		internal UnityEngine.Object target;
		internal float duration;
		internal float elapsed;
		internal Ease ease = Ease.OutQuad;
		internal Action begin;
		internal Action<float> apply;
		internal bool started;
		internal bool isComplete;

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InOutCubic:
					return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
				default:
					return 1 - (1 - t) * (1 - t);
			}
		}
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		static readonly List<Tween> running = new List<Tween>();
		static bool hooked;

		internal static Tweener Add(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
		{
			if (!hooked)
			{
				hooked = true;
				EngineHost.Updated += Step;
			}
			Tweener t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
			running.Add(t);
			return t;
		}

		// The start value is read on the tween's first update, as DOTween does.
		static void Step()
		{
			foreach (Tween t in running.ToArray())
			{
				if (t.target == null)
				{
					running.Remove(t);
					continue;
				}
				if (!t.started)
				{
					t.started = true;
					t.begin();
				}
				t.elapsed += Time.deltaTime;
				float p = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
				t.apply(p);
				if (p >= 1)
				{
					t.isComplete = true;
					running.Remove(t);
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 start = Vector3.zero;
			Tweener tw = null;
			tw = DOTween.Add(target, duration, () => start = target.position, p =>
			{
				Vector3 v = Vector3.LerpUnclamped(start, endValue, Tween.Evaluate(tw.ease, p));
				target.position = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
			});
			return tw;
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			Tweener tw = null;
			tw = DOTween.Add(target, duration, () => start = target.localScale, p => target.localScale = Vector3.LerpUnclamped(start, endValue, Tween.Evaluate(tw.ease, p)));
			return tw;
		}

		// Shakes about the start position, vibrato times over the duration, dying out, and ends there.
		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
		{
			Vector3 start = Vector3.zero;
			// The snapping argument is ignored here, so the shaken position is never rounded to
			// whole numbers, unlike DOTween, which snaps the values when snapping is true.
			return DOTween.Add(target, duration, () => start = target.localPosition, p =>
			{
				float wave = (float)Math.Sin(p * vibrato * Math.PI) * (1 - p);
				target.localPosition = p >= 1 ? start : start + punch * wave * (wave < 0 ? elasticity : 1);
			});
		}

		public static Tweener DOFade(this UnityEngine.UI.Graphic target, float endValue, float duration)
		{
			float start = 0;
			Tweener tw = null;
			tw = DOTween.Add(target, duration, () => start = target.color.a, p =>
			{
				Color c = target.color;
				c.a = start + (endValue - start) * Tween.Evaluate(tw.ease, p);
				target.color = c;
			});
			return tw;
		}
	}
}
