using UnityEngine;
using GameUI.States;

namespace Gameplay.Player
{
	/// <summary>
	/// Holds the player's weapons as children and keeps one of them active.
	/// </summary>
	public class WeaponLoaderBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Animates the weapon in use.
		/// </summary>
		public WeaponAnimator weaponAnimator;

		/// <summary>
		/// The weapon in use.
		/// </summary>
		public WeaponBehaviour currentWeaponBehaviour
		{
			get;
			private set;
		}

		/// <summary>
		/// Activates the child weapon with that name afresh, deactivates the others, shows it fully
		/// loaded, and shows the ammo indicators only for a weapon that reloads.
		/// </summary>
		/// <param name="weaponName">Weapon name.</param>
		public void SetWeaponWithName(string weaponName)
		{
			// Inactive weapons count too.
			foreach (WeaponBehaviour weapon in this.GetComponentsInChildren<WeaponBehaviour>(true))
			{
				bool chosen = weapon.weaponName == weaponName;
				// Switched off first, so the chosen weapon starts with a fresh animator.
				weapon.gameObject.SetActive(false);
				weapon.gameObject.SetActive(chosen);

				if (chosen)
				{
					this.currentWeaponBehaviour = weapon;
				}
			}

			this.weaponAnimator.SetWeaponBehaviour(this.currentWeaponBehaviour);
			this.weaponAnimator.ChangeWeaponEffect();
			this.currentWeaponBehaviour.FullInstantReload();

			bool reloads = this.currentWeaponBehaviour.shootType == WeaponBehaviour.ShootType.SHOOT_AND_RELOAD;
			MonoBehaviourSingleton<StateMachine>.get.GetCurrentStateAs<GameplayStateBehaviour>().SetAmmoVisible(reloads);
		}
	}
}
