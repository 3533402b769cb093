/*
 * Holds a fixed roll: Initialize turns the base rotation by angle degrees about its forward axis,
 * and Update leaves that value as it is until the modifier is disabled.
 */
using UnityEngine;
using System;

namespace Gameplay.Player
{
	[Serializable]
	public class ConstRotationCameraModifier : CameraModifier
	{
		public float angle = 30.0f;

		public ConstRotationCameraModifier()
		{
		}

		public void Initialize()
		{
			this.currentRotation = this.baseRotation * Quaternion.AngleAxis(this.angle, Vector3.forward);
		}

		public override void Update(float time)
		{
		}
	}
}
