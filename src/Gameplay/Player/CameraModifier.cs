using UnityEngine;
using System;

namespace Gameplay.Player
{
	/// <summary>
	/// A rotation contribution blended into the camera; power is the Lerp weight and duration is in
	/// seconds.
	/// </summary>
	[Serializable]
	public abstract class CameraModifier
	{
		[Range(0,1)]
		public float power = 0.5f;
		[Range(0,2)]
		public float duration = 0.1f;
		public bool alwaysEnabled;

		[HideInInspector]
		public Quaternion currentRotation = Quaternion.identity;
		[HideInInspector]
		public bool enabled;

		protected Quaternion baseRotation;
		/// <summary>
		/// Starting at -5 makes HasEnded true at launch, so a modifier counts as finished until
		/// started.
		/// </summary>
		protected float lerpStartTime = -5.0f;
		protected Quaternion? fromRotation;
		protected Quaternion? toRotation;

		public void SetBaseRotation(Quaternion rotation)
		{
			this.currentRotation = rotation;
			this.fromRotation = this.currentRotation;
			this.toRotation = null;
			this.baseRotation = rotation;
			// Resetting the base also forgets the last lerp target, so the view starts at the base,
			// and turns off every modifier that is not always enabled.
			this.enabled = this.alwaysEnabled;
		}

		public bool HasEnded(float time)
		{
			return time > this.lerpStartTime + this.duration;
		}

		public abstract void Update(float time);
	}
}
