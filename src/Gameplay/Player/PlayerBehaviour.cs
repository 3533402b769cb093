/*
 * Runs the player's per-frame input while alive. Once the gameplay UI state allows a shot at the
 * touch point, it aims camera and weapon where the aim ray meets the scene. When the weapon fires,
 * it casts a shot that either kills an animal and updates the kill count and UI, or leaves smoke
 * and, on terrain, a decal. Setup for a run resets the camera base, spawners, weapon and counters.
 * Die switches to the Game Over state, ends powerups and stops input handling.
 */
using UnityEngine;

using Gameplay.Animals.Spawners;

namespace Gameplay.Player
{
	public class PlayerBehaviour : MonoBehaviourSingleton<PlayerBehaviour>
	{
		public CameraModifiersBehaviour cameraModifiers;
		public WeaponLoaderBehaviour weaponController;
		public Transform angryAnimalsDestinationTransform;

		/// <summary>
		/// Cleared by Die and set again only by InitializeWithPositionAndRotationFrom; while it is
		/// false, Update reads no input.
		/// </summary>
		private bool alive = true;

		public Vector3 angryAnimalsDestinationPosition
		{
			get { return this.angryAnimalsDestinationTransform.position; }
		}

		public bool isAlive
		{
			get { return this.alive; }
		}

		/// <summary>
		/// Resets the camera base, spawners, weapon, kill counter and held touch for a new run; the
		/// base must be set after the transform.
		/// </summary>
		public void InitializeWithPositionAndRotationFrom(Transform origin)
		{
			this.transform.position = origin.position;
			this.transform.rotation = origin.rotation;
			this.cameraModifiers.SetBaseRotation(this.transform.rotation);

			MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.FullRestart();
			MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.StartSpawning();
			this.weaponController.SetWeaponWithName("Shotgun");
			// A touch let go while dead was not read, so it is dropped here.
			GameInput.get.ClearCurrentHold();
			MonoBehaviourSingleton<GameUI.States.StateMachine>.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().SetDuckCount(0);

			this.alive = true;
		}

		public void Die()
		{
			MonoBehaviourSingleton<GameUI.States.StateMachine>.get.ChangeStateTo("Game Over");

			MonoBehaviourSingleton<PowerupsManagerBehaviour>.get.EndAllPowerups();
			this.alive = false;
		}

		void Update()
		{
			if (!this.isAlive)
				return;
			
			this.UpdateInput();
		}

		private void UpdateInput()
		{
			// Call the update just one time on that component
			GameInput.get.Update();

			if (GameInput.get.started || GameInput.get.holding)
			{
				// Input outside the gameplay state, or over a spot where that state forbids
				// shooting, is dropped before any aiming.
				if (!MonoBehaviourSingleton<GameUI.States.StateMachine>.get.CurrentStateIs<GameUI.States.GameplayStateBehaviour>() || !MonoBehaviourSingleton<GameUI.States.StateMachine>.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().CheckIfCanShootOver(GameInput.get.position))
					return;

				// The aim ray tests walls, reactors and terrain; a null result means it hit none
				// of them within range.
				var intersection = ShootingController.WeaponRotationTest(this.transform.position, GameInput.get.position);

                if (intersection != null)
				{
					this.cameraModifiers.RotateTowardsHitPoint(intersection.hitPoint);
				}

				// Aiming happens on every start or hold, but firing happens only on the press for
				// a single-shot weapon and on the hold for an automatic one.
				if (this.IsTryingToShoot())
				{
					if (weaponController.currentWeaponBehaviour.TryToShoot())
					{
						this.cameraModifiers.ShotShake(this.weaponController.currentWeaponBehaviour.shootType);
						this.weaponController.weaponAnimator.ShootEffect();
						// The weapon turns, and smoke and decals appear, only where the aim ray
						// met something; a shot at open sky has no such point.
						if (intersection != null)
							this.weaponController.weaponAnimator.RotateTowards(intersection.hitPoint);

						// The shot uses its own ray against reactors and animals, so a kill does
						// not depend on the aim ray having hit anything.
						if (ShootingController.Shoot(this.transform.position, GameInput.get.position))
						{
							++SessionInfo.animalsKilled;
							MonoBehaviourSingleton<GameUI.States.StateMachine>.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().SetDuckCount(SessionInfo.animalsKilled);
							MonoBehaviourSingleton<GameUI.States.StateMachine>.get.GetCurrentStateAs<GameUI.States.GameplayStateBehaviour>().BumpPointsText();
						}
						else if (intersection != null)
						{
							MonoBehaviourSingleton<ParticlesSpawnerBehaviour>.get.SpawnParticles("hitSmoke", intersection.hitPoint, intersection.normal);
							// Smoke faces along the surface normal, and a terrain hit also gets a
							// decal lifted 0.1 units off the surface along that normal.
							if (intersection.layer == "Terrain")
								MonoBehaviourSingleton<DecalsControllerBehaviour>.get.Spawn(intersection.hitPoint + intersection.normal * 0.1f, intersection.normal);
						}
					}
					else if (this.weaponController.currentWeaponBehaviour.shootType == WeaponBehaviour.ShootType.AUTOMATIC_NO_RELOAD && intersection != null)
					{
						// An automatic weapon still inside its fire delay keeps turning toward the
						// aim point without firing.
						this.weaponController.weaponAnimator.RotateTowards(intersection.hitPoint);
					}
				}
			}
		}

		private bool IsTryingToShoot()
		{
			return (this.weaponController.currentWeaponBehaviour.shootType == WeaponBehaviour.ShootType.SHOOT_AND_RELOAD && GameInput.get.started)
					|| (this.weaponController.currentWeaponBehaviour.shootType == WeaponBehaviour.ShootType.AUTOMATIC_NO_RELOAD && GameInput.get.holding);
		}

		public void SwitchWeaponToAutomatic()
		{
			// The current weapon is told apart only by its name.
			bool alreadyAutomatic = this.weaponController.currentWeaponBehaviour.weaponName == "Rifle";

			if (!alreadyAutomatic)
			{
				this.weaponController.SetWeaponWithName("Rifle");
				// Only the switch to automatic drops the current hold; switching back to single
				// shot keeps it.
				GameInput.get.ClearCurrentHold();
			}
		}

		public void SwitchWeaponToSingleShoot()
		{
			bool alreadySingle = this.weaponController.currentWeaponBehaviour.weaponName == "Shotgun";

			if (!alreadySingle)
				this.weaponController.SetWeaponWithName("Shotgun");
		}
	}
}
