/*
 * Slerps currentRotation from a start to a target over duration seconds and disables itself on
 * arrival unless alwaysEnabled. Starting from the last target chains from the previous target, so
 * re-aiming mid-lerp first jumps to that target.
 */
using UnityEngine;
using System;

namespace Gameplay.Player
{
	[Serializable]
	public class LerpCameraModifier : CameraModifier
	{
		public LerpCameraModifier()
		{
		}

		public void StartLerpFromLastTargetTo(Quaternion rotation)
		{
			if (this.toRotation.HasValue)
				this.fromRotation = this.toRotation.Value;

			this.lerpStartTime = Time.realtimeSinceStartup;
			this.toRotation = rotation;
			this.enabled = true;
		}

		public void StartLerpFromBaseTo(Quaternion rotation)
		{
			this.fromRotation = this.baseRotation;
			this.lerpStartTime = Time.realtimeSinceStartup;
			this.toRotation = rotation;
			this.enabled = true;
		}

		public override void Update(float time)
		{
			if (!this.fromRotation.HasValue || !this.toRotation.HasValue)
				return;

			// Example: duration 0.1 with 0.05 s elapsed gives factor 0.5.
			float factor = Mathf.Clamp((time - this.lerpStartTime) / duration, 0.0f, 1.0f);
			this.currentRotation = Quaternion.Slerp(this.fromRotation.Value, this.toRotation.Value, factor);

			if (!this.alwaysEnabled && factor >= 1.0f)
				this.enabled = false;
		}
	}
}
