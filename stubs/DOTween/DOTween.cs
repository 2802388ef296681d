// Stand-in for DOTween (DG.Tweening tween engine): value and Transform tweens advanced on the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// This stub has only OutQuad and InOutQuad, where DOTween offers many more ease types; OutQuad
	/// is the default ease in both.
	/// </summary>
	public enum Ease { OutQuad, InOutQuad }

	/// <summary>A running tween: eases from the value found at its first step to the end value over its duration.</summary>
	public abstract class Tween
	{
		internal TweenCallback onComplete;
		internal Ease ease = Ease.OutQuad;
		internal float duration;
		internal UnityEngine.Object target;
		float mElapsed;
		internal bool active = true;

		internal abstract void Apply(float t);

		bool TargetGone
		{
			get { return (object)target != null && target == null; }
		}

		internal void Step(float dt)
		{
			if (TargetGone)
			{
				active = false;
				return;
			}
			mElapsed += dt;
			float t = duration > 0f ? Mathf.Clamp01(mElapsed / duration) : 1f;
			Apply(ease == Ease.OutQuad ? -t * (t - 2f) : t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t);
			if (t >= 1f) Complete();
		}

		void Complete()
		{
			active = false;
			if (onComplete != null) onComplete();
		}

		/// <summary>Stops the tween; with complete it first jumps to the end and runs OnComplete.</summary>
		public void Kill(bool complete = false)
		{
			if (!active) return;
			if (complete && !TargetGone)
			{
				Apply(1f);
				Complete();
			}
			active = false;
		}
	}

	public abstract class Tweener : Tween
	{
	}

	sealed class ValueTweener<T> : Tweener
	{
		readonly DOGetter<T> mGetter;
		readonly DOSetter<T> mSetter;
		readonly T mEnd;
		readonly Func<T, T, float, T> mLerp;
		T mStart;
		bool mStarted;

		internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, UnityEngine.Object target)
		{
			mGetter = getter;
			mSetter = setter;
			mEnd = endValue;
			mLerp = lerp;
			this.duration = duration;
			this.target = target;
			TweenRunner.Add(this);
		}

		internal override void Apply(float t)
		{
			if (!mStarted)
			{
				mStart = mGetter();
				mStarted = true;
			}
			mSetter(mLerp(mStart, mEnd, t));
		}
	}

	/// <summary>The hidden object whose Update advances every live tween.</summary>
	sealed class TweenRunner : MonoBehaviour
	{
		static TweenRunner mInstance;
		static readonly List<Tween> mTweens = new List<Tween>();

		internal static void Add(Tween t)
		{
			if (mInstance == null)
			{
				mTweens.Clear();
				var go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<TweenRunner>();
			}
			mTweens.Add(t);
		}

		void Update()
		{
			foreach (Tween t in mTweens.ToArray())
				if (t.active) t.Step(Time.deltaTime);
			mTweens.RemoveAll(t => !t.active);
		}
	}

	public static class DOTween
	{
		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped, null);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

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
			return new ValueTweener<Vector3>(() => target.position, v => target.position = Snap(v, snapping), endValue, duration, Vector3.LerpUnclamped, target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return new ValueTweener<Vector3>(() => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, Vector3.LerpUnclamped, target);
		}

		/// <summary>Turns the shortest way to the given Euler angles.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			// Unlike DOTween's DORotate, this one takes no RotateMode argument.
			return new ValueTweener<Quaternion>(() => target.rotation, q => target.rotation = q, Quaternion.Euler(endValue), duration, Quaternion.Slerp, target);
		}

		static Vector3 Snap(Vector3 v, bool snapping)
		{
			return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
		}
	}
}
