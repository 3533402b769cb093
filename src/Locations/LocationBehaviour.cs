/*
 * Holds a location's player spawn transform and builds its resource paths from locationName.
 * Initialize passes the spawn transform to the player singleton so the player can be placed there.
 */
using UnityEngine;

namespace Locations
{
	public class LocationBehaviour : MonoBehaviour
	{
		public Transform playerPositionTransform;
		[Header("Same as location directory name.")]
		public string locationName = "Harzu";

		/// <summary>
		/// Throws if playerPositionTransform is unassigned.
		/// </summary>
		public Vector3 playerPosition { get {return playerPositionTransform.position;} }
		public string pathToOptimizedAsset { get { return "Locations/" + locationName + "/optimized.asset"; } }
		public string pathToDirectory { get { return "Locations/" + locationName + "/"; } }

		public void Initialize()
		{
			Gameplay.Player.PlayerBehaviour.get.InitializeWithPositionAndRotationFrom(playerPositionTransform);
		}
	}
}
