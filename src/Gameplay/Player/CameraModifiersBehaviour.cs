/*
 * Composes the camera's rotation from a base rotation and six modifiers. They turn toward the aim
 * point, shake on shots and death, roll on death and add a random drift. OnGUI blends every
 * enabled modifier into the running result, in array order, by that modifier's power. It uses real
 * time, so timeScale does not slow it. Afterwards it re-targets the drift once its last lerp has
 * ended.
 */
using UnityEngine;

namespace Gameplay.Player
{
	public class CameraModifiersBehaviour : MonoBehaviour
	{
		public LerpCameraModifier tapRotateModifier;
		public ShakeCameraModifier tapScreenShakeModifier;
		public ShakeCameraModifier holdScreenShakeModifier;
		public LerpCameraModifier randomRotationModifier;
		public ConstRotationCameraModifier deathConstRotateModifier;
		public ShakeCameraModifier deathShakeModifier;

		private CameraModifier[] modifiers;
		private Animator animator;
		private float lastOnGUIUpdate;
		private Quaternion baseRotation = Quaternion.identity;

		void Awake()
		{
			// Array order is blend order: each modifier pulls on the result already blended from
			// the ones before it.
			this.modifiers = new CameraModifier[] { tapRotateModifier, tapScreenShakeModifier, holdScreenShakeModifier, randomRotationModifier, deathConstRotateModifier, deathShakeModifier};
			this.animator = this.GetComponent<Animator>();
		}

		public void SetBaseRotation(Quaternion rotation)
		{
			this.baseRotation = rotation;

			foreach (CameraModifier mod in this.modifiers)
			{
				mod.SetBaseRotation(rotation);
			}
		}

		public void RotateTowardsHitPoint(Vector3 hitPoint)
		{
			// The world's up vector keeps the camera from rolling while it turns toward the hit.
			Quaternion rotation = Quaternion.LookRotation((hitPoint - this.transform.position).normalized, Vector3.up);
			this.tapRotateModifier.StartLerpFromLastTargetTo(rotation);
		}

		public void ShotShake(WeaponBehaviour.ShootType shootType)
		{
			switch (shootType)
			{
			case WeaponBehaviour.ShootType.SHOOT_AND_RELOAD:
				this.tapScreenShakeModifier.StartShake();
				this.animator.SetTrigger("Short Shoot");
				break;

			case WeaponBehaviour.ShootType.AUTOMATIC_NO_RELOAD:
				this.holdScreenShakeModifier.StartShake();
				this.animator.SetTrigger("Shoot");
				break;
			}
		}

		public void DeathShake()
		{
			this.deathShakeModifier.StartShake();
		}

		public void StartDeathRotation()
		{
			this.deathConstRotateModifier.Initialize();
			this.deathConstRotateModifier.enabled = true;
		}

		public void StopDeathRotation()
		{
			this.deathConstRotateModifier.enabled = false;
		}

		void OnGUI()
		{
			// OnGUI can run several times per frame; this caps the camera update at one per 0.02 s
			// of real time, about 50 per second.
			if (Time.realtimeSinceStartup < lastOnGUIUpdate + 0.02f)
				return;

			this.lastOnGUIUpdate = Time.realtimeSinceStartup;

			Quaternion rotation = this.baseRotation;

			foreach (CameraModifier mod in this.modifiers)
			{
				if (!mod.enabled)
					continue;

				mod.Update(Time.realtimeSinceStartup);
				// Example: power 0.5 lands halfway between the blend so far and this modifier's
				// rotation, while power 0 leaves it unchanged.
				rotation = Quaternion.Lerp(rotation, mod.currentRotation, mod.power);
			}
				
			this.transform.rotation = rotation;

			this.UpdateRandomRotationModifier();
		}

		private void UpdateRandomRotationModifier()
		{
			if (this.randomRotationModifier.HasEnded(Time.realtimeSinceStartup))
			{
				// The new target is a third of the way from base toward a random orientation, and
				// the lerp chains on from the previous target.
				Quaternion rotation = Quaternion.Lerp(this.baseRotation, UnityEngine.Random.rotation, 0.33f);
				this.randomRotationModifier.StartLerpFromLastTargetTo(rotation);
			}
		}
	}
}
