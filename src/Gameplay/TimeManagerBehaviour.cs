using UnityEngine;
using System;
using System.Collections.Generic;

namespace Gameplay
{
	/// <summary>
	/// Owns Time.timeScale: pauses the game and blends in slow motion from the multipliers added.
	/// </summary>
	public class TimeManagerBehaviour : MonoBehaviourSingleton<TimeManagerBehaviour>
	{
		/// <summary>
		/// A time scale that eases in, holds and eases out; its power says how much it replaces
		/// the normal scale of 1.
		/// </summary>
		[Serializable]
		public class TimeScaleMultiplierInfo
		{
			/// <summary>
			/// The time scale at full power.
			/// </summary>
			public float targetTimeScale = 0.25f;

			/// <summary>
			/// Seconds of real time to reach full power.
			/// </summary>
			public float easeInDuration = 0.25f;

			/// <summary>
			/// Seconds of real time at full power.
			/// </summary>
			public float holdDuration = 1.0f;

			/// <summary>
			/// Seconds of real time back to no power.
			/// </summary>
			public float easeOutDuration = 0.5f;

			/// <summary>
			/// Only the info with the highest priority sets the time scale.
			/// </summary>
			public int priority;

			private float time;
			private float easeOutFromPower = 1.0f;

			/// <summary>
			/// A copy with the same parameters and a fresh timeline.
			/// </summary>
			public TimeScaleMultiplierInfo ShallowCopyWithBaseParameters()
			{
				return new TimeScaleMultiplierInfo()
				{
					targetTimeScale = this.targetTimeScale,
					easeInDuration = this.easeInDuration,
					holdDuration = this.holdDuration,
					easeOutDuration = this.easeOutDuration,
					priority = this.priority
				};
			}

			/// <summary>
			/// From 0 to 1: eases in, holds at 1, eases out to 0.
			/// </summary>
			public float currentReplacePower
			{
				get
				{
					if (this.time < this.easeInDuration)
					{
						return Easing.ease(Easing.EasingType.EASE_IN_OUT, this.time, this.easeInDuration);
					}

					if (this.time < this.easeOutStartTime)
					{
						return 1.0f;
					}

					return this.easeOutFromPower * (1.0f - Easing.ease(Easing.EasingType.EASE_IN_OUT, this.time - this.easeOutStartTime, this.easeOutDuration));
				}
			}

			/// <summary>
			/// Starts easing out now, from the power it has now.
			/// </summary>
			public void RewindToEaseOut()
			{
				this.easeOutFromPower = this.currentReplacePower;
				this.time = this.easeOutStartTime;
			}

			/// <summary>
			/// True once it has eased out.
			/// </summary>
			internal bool finished
			{
				get { return this.time >= this.easeOutStartTime + this.easeOutDuration; }
			}

			/// <summary>
			/// Moves the timeline on.
			/// </summary>
			internal void Advance(float deltaTime)
			{
				this.time += deltaTime;
			}

			private float easeOutStartTime
			{
				get { return this.easeInDuration + this.holdDuration; }
			}
		}

		private List<TimeScaleMultiplierInfo> multipliers = new List<TimeScaleMultiplierInfo>();
		private bool paused;
		private float lastRealtime;

		/// <summary>
		/// True stops time (time scale 0) and the pausable animators; false lets them go on.
		/// </summary>
		public bool pause
		{
			set
			{
				this.paused = value;

				if (value)
				{
					Time.timeScale = 0;
					PausableAnimatorBehaviour.PauseAll();
				}
				else
				{
					PausableAnimatorBehaviour.UnpauseAll();
					this.ApplyTimeScale();
				}
			}
		}

		/// <summary>
		/// Adds a multiplier; it is dropped once it has eased out.
		/// </summary>
		/// <param name="info">Info, advanced in place.</param>
		public void AddTimeScaleMultiplier(TimeScaleMultiplierInfo info)
		{
			this.multipliers.Add(info);
		}

		private void Awake()
		{
			this.lastRealtime = Time.realtimeSinceStartup;
		}

		private void Update()
		{
			// Unscaled time, so slow motion does not slow its own timeline.
			float deltaTime = Time.realtimeSinceStartup - this.lastRealtime;
			this.lastRealtime = Time.realtimeSinceStartup;

			if (this.paused)
			{
				return;
			}

			foreach (TimeScaleMultiplierInfo info in this.multipliers)
			{
				info.Advance(deltaTime);
			}

			this.multipliers.RemoveAll(delegate (TimeScaleMultiplierInfo info) { return info.finished; });
			this.ApplyTimeScale();
		}

		/// <summary>
		/// Lerps the time scale from 1 to the target of the highest priority multiplier by its
		/// power.
		/// </summary>
		private void ApplyTimeScale()
		{
			TimeScaleMultiplierInfo strongest = null;

			foreach (TimeScaleMultiplierInfo info in this.multipliers)
			{
				// On equal priority the one added last wins.
				if (strongest == null || info.priority >= strongest.priority)
				{
					strongest = info;
				}
			}

			Time.timeScale = (strongest == null) ? 1.0f : Mathf.Lerp(1.0f, strongest.targetTimeScale, strongest.currentReplacePower);
		}
	}
}
