// A small working replacement for DOTween, not DOTween: linear tweens of Vector3 values (rotations
// tween their Euler angles), relative ends, Restart and Yoyo loops, and sequences. One hidden
// behaviour, kept across scenes, advances every tween by Time.deltaTime; a tween whose target is
// destroyed is dropped (DOTween's safe mode, always on here).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins.Options {
	public struct VectorOptions { }
}

namespace DG.Tweening.Core {
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener {
		internal TweenerCore(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) : base(getter, setter, endValue, duration, null) { }
	}
}

namespace DG.Tweening {
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, FastBeyond360 }
	public enum LogBehaviour { ErrorsOnly }

	public abstract class Tween {
		internal Transform target;
		internal float duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool relative, started;

		internal abstract void Goto(float position);

		// Returns false once the last loop has played; odd Yoyo loops play backwards.
		internal bool Advance(float seconds) {
			elapsed += seconds;
			bool done = loops >= 0 && elapsed >= duration * loops;
			int loop = done ? loops - 1 : (int)(elapsed / duration);
			float position = done ? duration : elapsed - loop * duration;
			Goto(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - position : position);
			return !done;
		}
	}

	public class Tweener : Tween {
		readonly Func<Vector3> getter;
		readonly Action<Vector3> setter;
		Vector3 startValue, endValue;

		internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, Transform target) {
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.target = target;
			DOTween.Play(this);
		}

		// The start value is read when the tween first plays.
		internal override void Goto(float position) {
			if (!started) {
				started = true;
				startValue = getter();
				if (relative) endValue += startValue;
			}
			setter(startValue + (endValue - startValue) * (position / duration));
		}
	}

	public class Sequence : Tween {
		readonly List<(float at, Tween tween)> parts = new();
		float lastInsert;

		public Sequence Append(Tween t) => Insert(duration, t);
		public Sequence Join(Tween t) => Insert(lastInsert, t);
		public Sequence Insert(float atPosition, Tween t) {
			DOTween.active.Remove(t);
			parts.Add((lastInsert = atPosition, t));
			duration = Math.Max(duration, atPosition + t.duration);
			return this;
		}
		/// <summary>
		/// Gives the length of one loop; DOTween's Duration() counts all loops by default.
		/// </summary>
		public float Duration() => duration;

		internal override void Goto(float position) {
			foreach (var (at, t) in parts)
				if (position >= at || t.started) t.Goto(Mathf.Clamp(position - at, 0, t.duration));
		}
	}

	public static class DOTween {
		internal static readonly List<Tween> active = new();
		static GameObject runner;

		class Runner : MonoBehaviour {
			void Update() => Step(Time.deltaTime);
		}

		/// <summary>
		/// Does nothing with its arguments; the runner is made by the first tween instead.
		/// </summary>
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }
		public static Sequence Sequence() => Play(new Sequence());
		public static TweenerCore<Vector3, Vector3, VectorOptions> To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
			new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration);

		internal static T Play<T>(T t) where T : Tween {
			if (runner == null) {
				runner = new GameObject("[DOTween]");
				runner.AddComponent<Runner>();
				UnityEngine.Object.DontDestroyOnLoad(runner);
			}
			active.Add(t);
			return t;
		}

		static void Step(float seconds) {
			foreach (var t in active.ToList())
				if (t.target is not null && t.target == null || !t.Advance(seconds)) active.Remove(t);
		}
	}

	public static class TweenSettingsExtensions {
		public static T SetRelative<T>(this T t) where T : Tween {
			t.relative = true;
			return t;
		}
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}
	}

	public static class ShortcutExtensions {
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => new Tweener(() => t.position, v => t.position = v, endValue, duration, t);
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => new Tweener(() => t.localPosition, v => t.localPosition = v, endValue, duration, t);
		/// <summary>
		/// The mode is ignored: Euler angles always tween straight to the end values, as
		/// FastBeyond360 would, while DOTween's default Fast takes the shortest way round.
		/// </summary>
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => new Tweener(() => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, t);
		public static Tweener DOMoveX(this Transform t, float endValue, float duration) => Axis(t, () => t.position, v => t.position = v, 0, endValue, duration);
		public static Tweener DOMoveY(this Transform t, float endValue, float duration) => Axis(t, () => t.position, v => t.position = v, 1, endValue, duration);
		public static Tweener DOScaleY(this Transform t, float endValue, float duration) => Axis(t, () => t.localScale, v => t.localScale = v, 1, endValue, duration);

		// An axis tween writes only its own axis, so tweens of other axes can run beside it.
		static Tweener Axis(Transform t, Func<Vector3> getter, Action<Vector3> setter, int axis, float endValue, float duration) {
			var end = Vector3.zero;
			end[axis] = endValue;
			return new Tweener(getter, v => { var w = getter(); w[axis] = v[axis]; setter(w); }, end, duration, t);
		}
	}
}
