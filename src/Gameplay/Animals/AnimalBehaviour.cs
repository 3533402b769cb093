/*
 * Moves a pooled animal along an IPathCalculator by distance travelled on each physics step. The
 * rigidbody is kinematic during this, and speed drops while climbing and rises while descending.
 * Reaching the end of the path despawns the animal. Initialize must run before FixedUpdate, since
 * it sets the path and resets all motion, animation and collider state for reuse. GotShot hands
 * the body to physics: it applies force and torque, spawns particles, may play a sound, and
 * registers the carcass with DeadAnimalsControllerBehaviour. SessionInfo.animalsOnScreen is raised
 * in Initialize and lowered in either GotShot or Despawn.
 */
using Audio;
using Common.Managers;
using Gameplay.Animals.Spawners.PathCalculators;
using UnityEngine;

namespace Gameplay.Animals
{
	/// <summary>
	/// Animal behaviour.
	/// </summary>
	public class AnimalBehaviour : MonoBehaviour
	{
		public Collider[] colliders;
		public SoundConfig dieSoundConfig;

		protected IPathCalculator path;
		private bool revertPath;

		private float speed;
		private float upSpeedModifier;
		private float downSpeedModifier;

		private float metersTraveled;
		private float currentSpeed = 0F;

		private Animator animator;
		private Rigidbody body;

		private float randomNumberForSin;

		private Vector3 lastPathPointPosition;

		#region Unity Callbacks
		void Awake()
		{
			this.animator = this.GetComponent<Animator>();
			this.body = this.GetComponent<Rigidbody>();
		}
		#endregion

		/// <summary>
		/// Initialize the specified path and revertPath.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="revertPath">If set to <c>true</c> revert path.</param>
		public virtual void Initialize(IPathCalculator path, bool revertPath = false)
		{
			// Each spawn picks its own base speed within the configured range.
			this.speed = Random.Range(MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalBaseSpeedMin, MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalBaseSpeedMax);
			this.upSpeedModifier = MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalUpSpeedMultiplier;
			this.downSpeedModifier = MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalDownSpeedMultiplier;

			this.path = path;
			this.revertPath = revertPath;
	
			// A kinematic body without gravity follows the path through MovePosition instead of
			// falling.
			this.body.useGravity = false;
			this.body.isKinematic = true;
			this.body.velocity = Vector3.zero;

			this.metersTraveled = 0;
			this.currentSpeed = this.speed;

			this.animator.enabled = true;
			// The leftover "Die" trigger from a previous life is cleared before "Restart" so a
			// reused animal does not replay its death.
			this.animator.ResetTrigger("Die");
			this.animator.SetTrigger("Restart");

			this.enabled = true;

			foreach (Collider collider in this.colliders)
			{
				collider.enabled = true;
			}

			this.randomNumberForSin = Random.value * Mathf.PI * 2;

			SessionInfo.animalsOnScreen++;
		}

		#region Unity Callbacks
		protected virtual void FixedUpdate()
		{
			this.UpdateMovement();
		}
		#endregion
		
		private void UpdateMovement()
		{
			// Aux calculations
			this.metersTraveled += this.currentSpeed * Time.fixedDeltaTime;
			Vector3 currentPosition = this.body.position;
			// On a reversed path the sample is taken at total distance minus distance travelled,
			// so the animal runs from the end toward the start.
			Vector3 nextPathPoint = ((this.revertPath) ? this.path.GetPositionByDistance(this.path.distance - metersTraveled) : this.path.GetPositionByDistance(this.metersTraveled));
			
			Vector3 delta = (nextPathPoint - currentPosition);
			
			// Position and rotation
			this.transform.LookAt(nextPathPoint, Vector3.up);
			this.body.MovePosition(nextPathPoint);
			
			// The angle is measured from world up to the movement direction: 0 is straight up, 90
			// is level and 180 is straight down.
			float angle = Vector3.Angle(Vector3.up, delta);
			this.lastPathPointPosition = nextPathPoint;

			// Speed modifiers
			if (angle < 90)
			{
				// Example: at 45° anglePower is 0.5, so speed falls by half of upSpeedModifier per
				// second. At 135°, in the branch below, it rises by half of downSpeedModifier.
				float anglePower = 1.0F - (angle / 90.0F);
				this.currentSpeed -= Time.fixedDeltaTime * Mathf.Lerp(0, this.upSpeedModifier, anglePower);
			}
			else
			{
				float anglePower = ((angle - 90) / 90.0F);
				this.currentSpeed += Time.fixedDeltaTime * Mathf.Lerp(0, this.downSpeedModifier, anglePower);
			}
			
			// Distance travelled is checked against the full path length, so this covers both
			// directions.
			if (this.metersTraveled >= this.path.distance)
			{
				this.Despawn();
			}
		}
		
		/// <summary>
		/// Something shot <c>this</c> object, potentially the player.
		/// </summary>
		/// <param name="hitInfo">Hit info.</param>
		public virtual void GotShot(RaycastHit hitInfo, float powerMultiplier = 1)
		{
			// Turning on gravity and turning off kinematic mode hands the animal to physics.
			// Disabling the colliders stops it from being hit again.
			this.body.useGravity = true;
			this.body.isKinematic = false;
	
			foreach (Collider collider in this.colliders)
			{
				collider.enabled = false;
			}

			// Hit direction
			Vector3 forceDirection = (hitInfo.point - Camera.main.transform.position).normalized;

			// When the hit point is not in front of the camera, the push falls back to the
			// camera's forward direction, so it always points away from the view.
			if (Vector3.Dot(forceDirection, Camera.main.transform.forward) <= 0)
			{
				forceDirection = Camera.main.transform.forward;
			}

			float forcePower = Random.Range(MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalBlowPowerFrom, MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalBlowPowerTo);
			forcePower *= powerMultiplier;

			// The current path speed is kept as forward momentum, scaled by animalBlowPowerBase,
			// before the random blow and torque are added on top.
			this.body.velocity = this.currentSpeed * this.transform.forward * MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalBlowPowerBase;
			this.body.AddForce(forceDirection * forcePower, ForceMode.VelocityChange);
			this.body.AddTorque(Random.insideUnitSphere.normalized * MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalTorquePower, ForceMode.VelocityChange);
			
			// Particles
			MonoBehaviourSingleton<ParticlesSpawnerBehaviour>.get.SpawnParticles("hitDuck", this.transform.position, Quaternion.Euler(-90, 0, 0));
			
			// The blood explosion is spawned only when the animal is farther from the camera than
			// the configured minimum distance.
			if (Vector3.Distance(this.transform.position, Camera.main.transform.position) > MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalParticlesMinDistanceFromPlayer)
			{
				MonoBehaviourSingleton<ParticlesSpawnerBehaviour>.get.SpawnParticles("bloodExplosion", this.transform);
			}
			
			// Animations
			this.animator.SetTrigger("Die");

			// The death sound plays only with the configured random chance, with volume and pan
			// taken from the animal's position.
			if (Random.value < MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalDieSoundRandomChance)
			{
				this.dieSoundConfig.CalculateVolumeFromDistanceLinear(this.transform.position, MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalDieSoundLinearMaxDistance);
				this.dieSoundConfig.CalculatePanStereoFromPosition(this.transform.position);
				Manager.Get<SoundsManager>().PlaySound(this.dieSoundConfig.ToCommonConfig());
			}

			// Counted off screen once; the carcass stays to fall, and DeadAnimalsControllerBehaviour
			// returns it to the pool later.
			SessionInfo.animalsOnScreen--;
			MonoBehaviourSingleton<DeadAnimalsControllerBehaviour>.get.RegisterDeadAnimal(new DeadAnimalsControllerBehaviour.DeadAnimalInfo() { animator = this.animator, body = this.body, startFallingAtTime = Time.time + MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalDieDelay });

			// Disabling the component stops FixedUpdate, so path movement no longer fights the
			// physics fall.
			this.enabled = false;
		}

		/// <summary>
		/// Despawn this instance.
		/// </summary>
		protected void Despawn()
		{
			// Used both when the path ends and when an angry animal reaches the player; either way
			// the on-screen counter is lowered once.
			this.gameObject.Despawn();

			SessionInfo.animalsOnScreen--;
		}
	}
}
