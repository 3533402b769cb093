/*
 * Shakes the camera for duration seconds after StartShake. Each update slerps from base toward a
 * fresh random rotation by shakeFactor times the remaining fraction, so the jitter fades linearly
 * to nothing.
 */
using UnityEngine;
using System;

namespace Gameplay.Player
{
	[Serializable]
	public class ShakeCameraModifier : CameraModifier
	{
		[Range(0,1)]
		public float shakeFactor = 0.2f;

		public ShakeCameraModifier()
		{
		}

		public void StartShake()
		{
			this.lerpStartTime = Time.realtimeSinceStartup;
			this.enabled = true;
		}

		public override void Update(float time)
		{
			if (this.HasEnded(time))
			{
				this.enabled = false;
				return;
			}

			// Example: shakeFactor 0.2 at half the duration slerps 0.1 of the way.
			float factor = 1.0f - Mathf.Clamp((time - this.lerpStartTime) / duration, 0.0f, 1.0f);
			this.currentRotation = Quaternion.Slerp(this.baseRotation, UnityEngine.Random.rotation, this.shakeFactor * factor);

			if (factor <= 0.0f)
				this.enabled = false;
		}
	}
}
