/*
 * Controls one weapon's firing and ammo. An automatic weapon ignores ammo and fires whenever
 * weaponAutomaticShootDelay has passed since its last shot. A single-shot weapon spends a round
 * per shot and refuses while reloading or empty. Spending the last round sets the animator's
 * "Reload" integer to the capacity. The reload ends when the animator reaches "end_reload", or on
 * FullInstantReload, and either sets that integer to -1. Animator speed is divided by timeScale so
 * animations keep their pace under slowed time.
 */
using UnityEngine;

namespace Gameplay.Player
{
	public class WeaponBehaviour : MonoBehaviour
	{
		public enum ShootType
		{
			SHOOT_AND_RELOAD = 0,
			AUTOMATIC_NO_RELOAD
		}

		public string weaponName = "Shotgun";
		public uint ammoCapacity = 6;
		public AudioClip shootAudioClip;
		public ShootType shootType;

		private Animator animator;
		private ParticleSystem shootParticles;
        private float lastShootTime = 0.0f;

		public uint currentAmmo { get; private set; }
		private bool reloading = false;
		/// <summary>
		/// Starts at 0, so the first Update with a nonzero timeScale always sets the animator
		/// speed.
		/// </summary>
		private float lastTimeScale;

		void Awake()
		{
			this.animator = this.GetComponent<Animator>();
			this.animator.speed = GlobalConfigurationBehaviour.get.weaponAnimatorSpeed;

			this.shootParticles = this.GetComponentInChildren<ParticleSystem>();
			
			this.currentAmmo = this.ammoCapacity;
		}

		public void PlayShootParticles()
		{
			this.shootParticles.Play();
		}

		public bool TryToShoot()
		{
            if (this.shootType == ShootType.AUTOMATIC_NO_RELOAD)
            {
				if (Time.time > this.lastShootTime + GlobalConfigurationBehaviour.get.weaponAutomaticShootDelay)
				{
					this.lastShootTime = Time.time;
					return true;
				}
				else
				{
					return false;
				}
            }

			if (!this.reloading && this.currentAmmo > 0)
			{
				--this.currentAmmo;
				this.UpdateAmmoUI();

				// Example: with capacity 6, the sixth shot leaves 0 and starts the reload, and it
				// still counts as fired.
				if (this.currentAmmo == 0)
					this.StartReloading();

				return true;
			}
				
			return false;
		}

        public void FullInstantReload()
        {
            this.currentAmmo = ammoCapacity;
            this.EndReloading();
            this.UpdateAmmoUI();
        }


		private void StartReloading()
		{
			this.animator.SetInteger("Reload", (int)this.ammoCapacity);
			this.reloading = true;

			MonoBehaviourSingleton<GameUI.States.StateMachine>.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().ShowContextualPopup("Reload");
		}

		void Update()
		{
			if (this.reloading)
			{
				if (this.animator.GetCurrentAnimatorStateInfo(0).IsName("end_reload"))
					this.EndReloading();
			}

			if (this.lastTimeScale != Time.timeScale)
			{
				this.lastTimeScale = Time.timeScale;
				// Example: speed 1 at timeScale 0.5 gives 2.
				this.animator.speed = GlobalConfigurationBehaviour.get.weaponAnimatorSpeed / Time.timeScale;
			}
		}

		public void IncrementAmmo()
		{
			++this.currentAmmo;
			this.UpdateAmmoUI();
		}

		private void EndReloading()
		{
			this.animator.SetInteger("Reload", -1);
			this.reloading = false;
		}

		private void UpdateAmmoUI()
		{
            MonoBehaviourSingleton<GameUI.States.StateMachine>.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().SetAmmo(this.currentAmmo);
		}
	}
}
