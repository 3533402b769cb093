/*
 * Turns the weapon model toward aim points with an eased motion and plays its shot and show
 * animations. RotateTowards records a target partway from the base toward the look direction.
 * FixedUpdate then eases localRotation from the rotation at that call to the target over the
 * configured duration. SetWeaponBehaviour must be called before ShootEffect.
 */
using UnityEngine;

namespace Gameplay.Player
{
	public class WeaponAnimator : MonoBehaviour
	{
		private Animator containerAnimator;
		private Quaternion baseRotation;
		private Quaternion targetRotation;
		private Quaternion lastTargetRotation;
		private float rotationStartTime = 0.0f;

		private WeaponBehaviour currentWeaponBehaviour;

		public WeaponAnimator()
		{
		}

		void Awake()
		{
			this.containerAnimator = this.GetComponent<Animator>();
			RefreshBaseRotation();
		}

		public void RefreshBaseRotation()
		{
			this.transform.localRotation = this.lastTargetRotation = this.targetRotation = this.baseRotation = Quaternion.identity;
			this.rotationStartTime = 0.0f;
		}

		public void SetWeaponBehaviour(WeaponBehaviour weapon)
		{
			this.currentWeaponBehaviour = weapon;
		}

		public void ShootEffect()
		{
			this.currentWeaponBehaviour.PlayShootParticles();
			this.containerAnimator.SetTrigger("Simple Shoot");
		}

		public void RotateTowards(Vector3 hitPoint)
		{
            // LookAt is applied only to read the resulting local rotation, and the old rotation is
            // put back so FixedUpdate can ease from it.
            this.lastTargetRotation = this.transform.localRotation;
			this.transform.LookAt(hitPoint);
            // Example: a factor of 0.5 aims halfway between rest and the point.
            this.targetRotation = Quaternion.Lerp(this.baseRotation, this.transform.localRotation, GlobalConfigurationBehaviour.get.weaponRotationFactor);
			this.transform.localRotation = this.lastTargetRotation;
			this.rotationStartTime = Time.time;
		}

		public void ChangeWeaponEffect()
		{
            this.containerAnimator.SetTrigger("Show");
			// Snaps straight back to rest, with no easing.
			this.lastTargetRotation = this.targetRotation = this.baseRotation;
			this.transform.localRotation = this.targetRotation;
		}

        public bool AnimatorIsTryingToShowWeapon()
        {
            return this.containerAnimator.GetAnimatorTransitionInfo(0).IsName("showing");
        }

		void FixedUpdate()
		{
			if (this.transform.localRotation != this.targetRotation)
			{
				float duration = GlobalConfigurationBehaviour.get.weaponRotationDuration;
				float factor = Easing.ease(Easing.EasingType.EASE_OUT, (Time.time - this.rotationStartTime) / duration, 1);
				this.transform.localRotation = Quaternion.Lerp(lastTargetRotation, targetRotation, factor);
			}
		}
	}
}
