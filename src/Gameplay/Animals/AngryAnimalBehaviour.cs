/*
 * An animal that charges the player. After the base setup, its path's last point is moved to the
 * player's destination position. Once it comes within the slow-motion distance, it adds a
 * time-scale multiplier, only once per spawn, and ties the vignette opacity to that multiplier's
 * strength. Within the kill distance it kills a living player and despawns. Being shot during slow
 * motion rewinds the multiplier and hits harder.
 */
using UnityEngine;
using Gameplay.Animals.Spawners.PathCalculators;
using Gameplay.Player;
using GameUI;

namespace Gameplay.Animals
{
	/// <summary>
	/// Angry animal behaviour.
	/// </summary>
	public class AngryAnimalBehaviour : AnimalBehaviour
	{
		/// <summary>
		/// Both fields are reset in Initialize so a reused instance starts again without slow
		/// motion.
		/// </summary>
		private TimeManagerBehaviour.TimeScaleMultiplierInfo timeScaleMultiplierInfo;
		private bool slowModedAlready;

		/// <summary>
		/// Initialize the specified path and revertPath.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="revertPath">If set to <c>true</c> revert path.</param>
		public override void Initialize(IPathCalculator path, bool revertPath = false)
		{
			base.Initialize(path, revertPath);

			this.AssureLastPathPointPositionIsCorrect();
			this.slowModedAlready = false;
			this.timeScaleMultiplierInfo = null;
		}
		
		private void AssureLastPathPointPositionIsCorrect()
		{
			// Only Bezier paths are adjusted; any other path calculator is used as it is.
			if (this.path is BezierPathCalculator)
			{
				BezierPathCalculator bezierPath = this.path as BezierPathCalculator;
				BezierPathCalculator.PathPoint lastPathPoint = bezierPath.pathPoints[bezierPath.pathPoints.Count - 1];
				Vector3 correctLastPointPosition = MonoBehaviourSingleton<PlayerBehaviour>.get.angryAnimalsDestinationPosition;

				// The comparison is made in world space. When the point differs, the destination
				// is converted back into the path's local space and the curves are rebuilt.
				if (bezierPath.transform.TransformPoint(lastPathPoint.position) != correctLastPointPosition)
				{
					lastPathPoint.position = bezierPath.transform.InverseTransformPoint(correctLastPointPosition);
					bezierPath.RecalculateCurves();
				}
			}
		}
		
		#region Unity Callbacks
		protected override void FixedUpdate()
		{
			base.FixedUpdate();

			float distanceToPlayer = Vector3.Distance(this.transform.position, Camera.main.transform.position);

			if (!this.slowModedAlready)
			{
				if (distanceToPlayer < MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.angryAnimalsDistanceToSlowMo)
				{
					// A per-animal multiplier is built from the configured one and given priority
					// 2 before it is added to the time manager.
					this.timeScaleMultiplierInfo = MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.angryAnimalsTimeMultiplierConfiguration.ShallowCopyWithBaseParameters();
					this.timeScaleMultiplierInfo.priority = 2;
					MonoBehaviourSingleton<TimeManagerBehaviour>.get.AddTimeScaleMultiplier(this.timeScaleMultiplierInfo);
					this.slowModedAlready = true;
				}
			}
			else if (this.timeScaleMultiplierInfo != null)
			{
				// Example: a replace power of 0.5 gives an opacity of 0.6 + 0.4 × 0.5 = 0.8, and a
				// replace power of 1 gives full opacity.
				float replacePower = this.timeScaleMultiplierInfo.currentReplacePower;
				float minimumOpacity = VignettingControllerBehaviour.OPACITY_NORMAL;
				float maximumOpacity = 1.0F;
				float extraOpacity = (maximumOpacity - minimumOpacity);
				MonoBehaviourSingleton<VignettingControllerBehaviour>.get.SetOpacity(minimumOpacity + extraOpacity * replacePower);
			}

			// Killing player when close enough
			if (MonoBehaviourSingleton<PlayerBehaviour>.get.isAlive && distanceToPlayer < MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.angryAnimalsDistanceToDie)
			{
				// The isAlive check means that once the player has died, other angry animals in
				// range do not call Die again.
				MonoBehaviourSingleton<PlayerBehaviour>.get.Die();
				this.Despawn();
			}
		}
		#endregion

		/// <summary>
		/// Something is shooting us, we must die.
		/// </summary>
		/// <param name="hitInfo">Hit info.</param>
		public override void GotShot(RaycastHit hitInfo, float powerMultiplier = 1)
		{
			// The multiplier is null if the animal is shot before reaching slow-motion range, in
			// which case the shot is a plain one.
			if (this.timeScaleMultiplierInfo != null)
			{
				this.timeScaleMultiplierInfo.RewindToEaseOut();
				MonoBehaviourSingleton<VignettingControllerBehaviour>.get.SetOpacity(0.5451F);
				// Example: a default multiplier of 1 becomes 1.5, which scales the random blow
				// force applied in the base GotShot.
				powerMultiplier *= 1.5F;
			}

			base.GotShot(hitInfo, powerMultiplier);
		}
	}
}
