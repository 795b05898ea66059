/*
 * Animates one float per target from a begin value to an end value over a duration, driven each
 * frame by a shared MiniTweenDispatcher that the first constructed tween creates. The static
 * activeTweens map keeps at most one tween per target, and registering a new one finishes the
 * previous without its completion callbacks. Each dispatcher tick adds Time.deltaTime to the
 * tween's elapsed time. Step then recomputes the value with the ease function, runs the update
 * callbacks and, once the duration is reached, removes the tween and runs the completion
 * callbacks. TweenTimer is a separate struct that evaluates an ease on demand against unscaled
 * real time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
namespace App
{
	public class Tween
	{
		public enum TargetType
		{
			Object,
			GameObject,
			MonoBehaviour
		}

		public struct TweenTimer
		{
			private readonly EaseFunction ease;

			private readonly float startTime;

			private readonly float duration;

			private readonly float beginValue;

			private readonly float endValue;

			public TweenTimer(float duration, EaseFunction easing = null, float beginValue = 0f, float endValue = 1f)
			{
				this.duration = duration;
				ease = (easing ?? new EaseFunction(EaseOutCubic));
				this.beginValue = beginValue;
				this.endValue = endValue;
				startTime = Time.realtimeSinceStartup;
			}

			/// <summary>
			/// Polled rather than ticked: the real time elapsed since construction, unaffected by
			/// time scale, is eased, and at or after duration the exact endValue is returned.
			/// </summary>
			public float Value
			{
				get
				{
					float elapsed = Time.realtimeSinceStartup - startTime;
					return (!(elapsed < duration)) ? endValue : ease(elapsed, beginValue, endValue - beginValue, duration);
				}
			}

			public bool IsComplete
			{
				get
				{
					return Time.realtimeSinceStartup - startTime >= duration;
				}
			}
		}

		public enum EaseType
		{
			Out,
			In,
			InOut,
			Line
		}

		/// <summary>
		/// Returns the value at time within duration, starting at begin and moving by change.
		/// </summary>
		public delegate float EaseFunction(float time, float begin, float change, float duration);

		/// <summary>
		/// Keyed by target, so target must be non-null; an entry is removed when its current tween
		/// finishes.
		/// </summary>
		private static readonly Dictionary<object, Tween> activeTweens = new Dictionary<object, Tween>();

		private static MiniTweenDispatcher dispatcher;

		private readonly float duration;

		private readonly object target;

		private readonly TargetType targetType;

		private readonly GameObject targetGameObject;

		private readonly MonoBehaviour targetBehaviour;

		private readonly float beginValue;

		private readonly float endValue;

		/// <summary>
		/// Scaled time accumulated by Tick; startTime is elapsed at the last reset, and time is
		/// their difference.
		/// </summary>
		private float elapsed;

		private float startTime;

		private EaseFunction ease;

		private Action<Tween> onCompleteWithTween;

		private Action onComplete;

		private Action<Tween> onUpdateWithTween;

		private Action onUpdate;

		private float time;

		private float currentValue;

		private bool finished;

		private bool resetRequested;

		private object userData;

		private object userTag;

		public static float EaseInCubic(float time, float begin, float change, float duration)
		{
			float progress = time / duration;
			return change * progress * progress * progress + begin;
		}

		public static float EaseOutCubic(float time, float begin, float change, float duration)
		{
			float remaining = (duration - time) / duration;
			// Equals begin + change * (1 - remaining^3), so halfway through gives 87.5% of change.
			return (0f - change) * remaining * remaining * remaining + begin + change;
		}

		public static float EaseInOutCubic(float time, float begin, float change, float duration)
		{
			float halfDuration = 0.5f * duration;
			// The first half runs ease-in over half the change at double speed, and the second
			// half mirrors it from the end; both give begin + change/2 at the midpoint.
			return (!(time < halfDuration)) ? EaseInCubic(2f * (duration - time), begin + change, -0.5f * change, duration) : EaseInCubic(2f * time, begin, 0.5f * change, duration);
		}

		public static float EaseLinear(float time, float begin, float change, float duration)
		{
			return begin + change * time / duration;
		}

		public static EaseFunction GetEase(EaseType easeType)
		{
			if (easeType == EaseType.Out)
			{
				return EaseOutCubic;
			}
			if (easeType == EaseType.In)
			{
				return EaseInCubic;
			}
			if (easeType == EaseType.InOut)
			{
				return EaseInOutCubic;
			}
			if (easeType == EaseType.Line)
			{
				return EaseLinear;
			}
			// Any other enum value falls back to cubic ease-out.
			return EaseOutCubic;
		}

		public Tween(object target, float time, float beginValue, float endValue)
		{
			this.target = target;
			targetGameObject = (this.target as GameObject);
			targetBehaviour = (this.target as MonoBehaviour);
			if (targetGameObject != null)
			{
				targetType = TargetType.GameObject;
			}
			else if (targetBehaviour != null)
			{
				targetType = TargetType.MonoBehaviour;
			}
			else
			{
				targetType = TargetType.Object;
			}
			duration = time;
			this.beginValue = beginValue;
			this.endValue = endValue;
			ease = EaseOutCubic;
			// Registering first finishes any tween already running on the same target.
			Register(target, this);
			if (dispatcher == null)
			{
				dispatcher = new GameObject("MiniTweenDispatcher").AddComponent<MiniTweenDispatcher>();
			}
			elapsed = 0f;
			startTime = elapsed;
			this.time = 0f;
			// With time 0 every ease here returns beginValue, and a zero duration gives endValue
			// at once. The tween starts ticking as soon as the constructor returns.
			RefreshValue();
			dispatcher.AddUpdateHandler(Tick);
		}

		private static void Register(object key, Tween tween)
		{
			if (activeTweens.ContainsKey(key))
			{
				activeTweens[key].Finish(forceComplete: false);
			}
			activeTweens[key] = tween;
		}

		public static void Kill(object key, bool complete = false)
		{
			if (activeTweens.ContainsKey(key))
			{
				activeTweens[key].Finish(complete);
			}
		}

		/// <summary>
		/// Same as Prepare but switches to linear easing; both start the tween immediately.
		/// </summary>
		public static Tween Create(object target, float time, float beginValue = 0f, float endValue = 1f)
		{
			Tween tween = new Tween(target, time, beginValue, endValue);
			return tween.SetEase(EaseLinear);
		}

		/// <summary>
		/// Keeps the constructor's cubic ease-out.
		/// </summary>
		public static Tween Prepare(object target, float time, float beginValue = 0f, float endValue = 1f)
		{
			return new Tween(target, time, beginValue, endValue);
		}

		public static bool IsRunning(object target)
		{
			Tween value = null;
			activeTweens.TryGetValue(target, out value);
			return value != null && !value.IsFinished;
		}

		public object UserData
		{
			get
			{
				return userData;
			}
		}

		public Tween SetUserData(object userData)
		{
			this.userData = userData;
			return this;
		}

		public Tween SetUserDataAndTag(object userData, object userTag)
		{
			this.userData = userData;
			this.userTag = userTag;
			return this;
		}

		public Tween OnUpdate(Action<Tween> action)
		{
			onUpdateWithTween = action;
			return this;
		}

		public Tween OnUpdate(Action action)
		{
			onUpdate = action;
			return this;
		}

		public Tween OnComplete(Action<Tween> action)
		{
			onCompleteWithTween = action;
			return this;
		}

		public Tween OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}

		public Tween SetEase(EaseFunction easing)
		{
			ease = easing;
			RefreshValue();
			return this;
		}

		public object UserTag
		{
			get
			{
				return userTag;
			}
		}

		public object Target
		{
			get
			{
				return target;
			}
		}

		public float CurrentValue
		{
			get
			{
				return currentValue;
			}
		}

		public bool IsFinished
		{
			get
			{
				return finished;
			}
		}

		/// <summary>
		/// On the next Step, startTime moves to the current elapsed, restarting the tween from
		/// beginValue without re-registering.
		/// </summary>
		public Tween ResetOnNextUpdate(bool value)
		{
			resetRequested = value;
			return this;
		}

		private void Tick()
		{
			elapsed += Time.deltaTime;
			Step();
		}

		private void Step()
		{
			// Unity's == reports destroyed objects as null, so a tween whose GameObject or
			// MonoBehaviour target was destroyed ends silently; other targets are never checked.
			if ((targetType == TargetType.GameObject && targetGameObject == null) || (targetType == TargetType.MonoBehaviour && targetBehaviour == null))
			{
				Finish(forceComplete: false);
				return;
			}
			if (resetRequested)
			{
				resetRequested = false;
				startTime = elapsed;
			}
			time = elapsed - startTime;
			RefreshValue();
			if (onUpdateWithTween != null)
			{
				onUpdateWithTween(this);
			}
			if (onUpdate != null)
			{
				onUpdate();
			}
			// Update callbacks run before this check, so the last update already sees endValue
			// before the completion callbacks run.
			if (time >= duration)
			{
				Finish(forceComplete: true);
			}
		}

		/// <summary>
		/// Re-evaluates at the current elapsed time without adding frame time, and runs the update
		/// callbacks.
		/// </summary>
		public void Advance()
		{
			Step();
		}

		/// <summary>
		/// Always unhooks from the dispatcher, but only the tween currently registered for its
		/// target removes the entry and, with forceComplete, runs the completion callbacks; Kill
		/// with complete true therefore fires them early.
		/// </summary>
		public void Finish(bool forceComplete = false)
		{
			finished = true;
			if (dispatcher != null)
			{
				dispatcher.RemoveUpdateHandler(Tick);
			}
			if (!activeTweens.ContainsKey(target))
			{
				return;
			}
			Tween current = activeTweens[target];
			if (current != this)
			{
				return;
			}
			activeTweens.Remove(target);
			if (forceComplete)
			{
				if (onCompleteWithTween != null)
				{
					onCompleteWithTween(this);
				}
				if (onComplete != null)
				{
					onComplete();
				}
			}
		}

		private void RefreshValue()
		{
			// At or past duration the exact endValue is used, which also keeps a zero duration
			// from reaching the ease's division.
			currentValue = ((!(time < duration)) ? endValue : ease(time, beginValue, endValue - beginValue, duration));
		}
	}
}
