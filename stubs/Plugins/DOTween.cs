// Stand-in for DOTween (DG.Tweening): the tweens the program calls, run each frame by a hidden
// component in the Unity stand-in's player loop, in scaled time or, after SetUpdate(true), unscaled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T> ();
	public delegate void DOSetter<in T> (T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback ();

	/// <summary>
	/// Holds only four of DOTween's many eases, and Eased treats any value that is not Linear,
	/// InQuad or OutQuad as InOutQuad.
	/// </summary>
	public enum Ease { Linear, InQuad, OutQuad, InOutQuad }

	public class Tween
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal bool unscaled, paused, started, killed;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onUpdate, onComplete;
		internal Action begin;
		internal Action<float> apply;

		public Tween SetUpdate (bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
		public Tween SetEase (Ease ease) { this.ease = ease; return this; }
		public Tween SetDelay (float delay) { this.delay = delay; return this; }
		public Tween OnUpdate (TweenCallback action) { onUpdate = action; return this; }
		public Tween OnComplete (TweenCallback action) { onComplete = action; return this; }
		/// <summary>
		/// Takes no complete flag, unlike DOTween's Kill(bool complete = false); the tween is only
		/// marked here, leaves the list at the next Update, and its OnComplete never runs.
		/// </summary>
		public void Kill () { killed = true; }

		internal float Eased (float p)
		{
			switch (ease) {
			case Ease.Linear: return p;
			case Ease.InQuad: return p * p;
			case Ease.OutQuad: return 1 - (1 - p) * (1 - p);
			default: return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
			}
		}
	}

	public class Tweener : Tween { }

	class DOTweenComponent : MonoBehaviour
	{
		void Update () { DOTween.Update (Time.deltaTime, Time.unscaledDeltaTime); }
	}

	public static class DOTween
	{
		static List<Tween> tweens = new List<Tween> ();
		static DOTweenComponent runner;

		public static Tweener To (DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return To (null, getter, setter, endValue, duration);
		}

		internal static Tweener To (object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			float from = 0;
			return Add (target, duration, () => from = getter (), p => setter (from + (endValue - from) * p));
		}

		/// <summary>Starts a tween; its start value is read when it begins, after its delay.</summary>
		internal static Tweener Add (object target, float duration, Action begin, Action<float> apply)
		{
			if (!runner) {
				tweens.Clear ();
				runner = new GameObject ("[DOTween]").AddComponent<DOTweenComponent> ();
				UnityEngine.Object.DontDestroyOnLoad (runner);
			}
			var t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
			tweens.Add (t);
			return t;
		}

		internal static void Update (float delta, float unscaledDelta)
		{
			foreach (var t in tweens.ToList ()) {
				var obj = t.target as UnityEngine.Object;
				if (t.killed || (!ReferenceEquals (obj, null) && !obj)) {
					tweens.Remove (t);
					continue;
				}
				if (t.paused)
					continue;
				t.elapsed += t.unscaled ? unscaledDelta : delta;
				if (t.elapsed < t.delay)
					continue;
				float p = t.duration <= 0 ? 1 : Mathf.Clamp01 ((t.elapsed - t.delay) / t.duration);
				try {
					if (!t.started) {
						t.started = true;
						t.begin ();
					}
					t.apply (t.Eased (p));
					if (t.onUpdate != null)
						t.onUpdate ();
					if (p >= 1) {
						tweens.Remove (t);
						t.killed = true;
						if (t.onComplete != null)
							t.onComplete ();
					}
				} catch (Exception e) {
					UnityEngine.Debug.LogException (e);
					tweens.Remove (t);
				}
			}
		}

		internal static int Each (object target, Action<Tween> action)
		{
			var list = tweens.Where (t => ReferenceEquals (t.target, target) && !t.killed).ToList ();
			list.ForEach (action);
			return list.Count;
		}
	}

	public static class ShortcutExtensions
	{
		static float L (float a, float b, float p) { return a + (b - a) * p; }
		static Vector3 L (Vector3 a, Vector3 b, float p) { return new Vector3 (L (a.x, b.x, p), L (a.y, b.y, p), L (a.z, b.z, p)); }

		public static Tweener DOScale (this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return DOTween.Add (target, duration, () => from = target.localScale, p => target.localScale = L (from, endValue, p));
		}

		public static Tweener DOScaleX (this Transform target, float endValue, float duration)
		{
			return DOTween.To (target, () => target.localScale.x, x => target.localScale = new Vector3 (x, target.localScale.y, target.localScale.z), endValue, duration);
		}

		public static Tweener DOLocalMoveX (this Transform target, float endValue, float duration)
		{
			return DOTween.To (target, () => target.localPosition.x, x => target.localPosition = new Vector3 (x, target.localPosition.y, target.localPosition.z), endValue, duration);
		}

		public static Tweener DOLocalMoveY (this Transform target, float endValue, float duration)
		{
			return DOTween.To (target, () => target.localPosition.y, y => target.localPosition = new Vector3 (target.localPosition.x, y, target.localPosition.z), endValue, duration);
		}

		public static Tweener DOMoveY (this Transform target, float endValue, float duration)
		{
			return DOTween.To (target, () => target.position.y, y => target.position = new Vector3 (target.position.x, y, target.position.z), endValue, duration);
		}

		public static Tweener DOFade (this CanvasGroup target, float endValue, float duration)
		{
			return DOTween.To (target, () => target.alpha, a => target.alpha = a, endValue, duration);
		}

		public static Tweener DOFade (this Text target, float endValue, float duration)
		{
			return DOTween.To (target, () => target.color.a, a => target.color = new Color (target.color.r, target.color.g, target.color.b, a), endValue, duration);
		}

		public static Tweener DOColor (this SpriteRenderer target, Color endValue, float duration)
		{
			Color from = Color.white;
			return DOTween.Add (target, duration, () => from = target.color, p => target.color = new Color (L (from.r, endValue.r, p), L (from.g, endValue.g, p), L (from.b, endValue.b, p), L (from.a, endValue.a, p)));
		}

		public static Tweener DOValue (this Slider target, float endValue, float duration)
		{
			return DOTween.To (target, () => target.value, v => target.value = v, endValue, duration);
		}

		/// <summary>Kills the tweens on this target, without their OnComplete; returns how many.</summary>
		public static int DOKill (this Component target) { return DOTween.Each (target, t => t.killed = true); }
		public static int DOPause (this Component target) { return DOTween.Each (target, t => t.paused = true); }
		public static int DOPlay (this Component target) { return DOTween.Each (target, t => t.paused = false); }
	}
}
