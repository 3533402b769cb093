using UnityEngine;
using Gameplay.Animals.Spawners;
using Gameplay.Player;

namespace Gameplay
{
	/// <summary>
	/// Starts powerups and ends them when their time is up.
	/// </summary>
	public class PowerupsManagerBehaviour : MonoBehaviourSingleton<PowerupsManagerBehaviour>
	{
		/// <summary>
		/// The powerups a powerup animal can give.
		/// </summary>
		public enum PowerupType
		{
			STAMPEDE
		}

		private bool stampedeActive;
		private float stampedeEndTime;

		/// <summary>
		/// Starts the powerup; a stampede that runs already is extended from now.
		/// </summary>
		/// <param name="type">Powerup type.</param>
		public void StartPowerup(PowerupType type)
		{
			switch (type)
			{
			case PowerupType.STAMPEDE:
				GlobalConfigurationBehaviour configuration = MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get;
				MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.PlayStampedeFor(configuration.powerupStampedeSpawnDuration);
				MonoBehaviourSingleton<PlayerBehaviour>.get.SwitchWeaponToAutomatic();
				this.stampedeEndTime = Time.time + configuration.powerupStampedeDuration;
				this.stampedeActive = true;
				break;
			}
		}

		/// <summary>
		/// Ends the running powerups now.
		/// </summary>
		public void EndAllPowerups()
		{
			if (this.stampedeActive)
			{
				this.stampedeActive = false;
				MonoBehaviourSingleton<PlayerBehaviour>.get.SwitchWeaponToSingleShoot();
			}
		}

		private void Update()
		{
			// Game time: a pause stops the powerup's clock too.
			if (this.stampedeActive && Time.time >= this.stampedeEndTime)
			{
				this.EndAllPowerups();
			}
		}
	}
}
