/*
 * Casts rays from the main camera through a screen point. WeaponRotationTest reports where the ray
 * meets a FakeWall, Reactor or Terrain collider, with its normal and layer name, or returns null.
 * Shoot first triggers every reactor on the first Reactor collider hit. It then damages the animal
 * owning the first Animal collider hit and returns true only in that case.
 */
using UnityEngine;

namespace Gameplay.Player
{
	public static class ShootingController
	{
		public class WeaponTestResult
		{
			public Vector3 hitPoint;
			public Vector3 normal;
        	public string layer;
		}

		private const float MAX_DISTANCE = 999.0f;

		public static bool Shoot(Vector3 playerPosition, Vector2 cameraPoint)
		{
			int animalLayerMask = LayerMask.GetMask("Animal");
			Ray ray = Camera.main.ScreenPointToRay(cameraPoint);
			// Backing the origin up 100 units lets the shot hit colliders up to 100 units behind
			// the near plane, and its reach past that plane shrinks to 899.
			ray.origin -= ray.direction * 100.0f;

            int reactorMask = LayerMask.GetMask("Reactor");
			RaycastHit testHit;
			if (Physics.Raycast(ray, out testHit, MAX_DISTANCE, reactorMask))
			{
                Common.Behaviours.Reactors.AbstractReactor[] reactors = testHit.collider.GetComponents<Common.Behaviours.Reactors.AbstractReactor>();

                foreach (var reactor in reactors)
                    reactor.React();
			}

			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo, MAX_DISTANCE, animalLayerMask))
			{
				Animals.AnimalBehaviour animal = hitInfo.collider.GetComponentInParent<Animals.AnimalBehaviour>();

				if (animal != null)
				{
					animal.GotShot(hitInfo, 1.0f);
					return true;
				}
			}

			return false;
		}

		public static WeaponTestResult WeaponRotationTest(Vector3 playerPosition, Vector2 cameraPoint)
		{
            int layerMask = LayerMask.GetMask("FakeWall", "Reactor", "Terrain");
			Ray ray = Camera.main.ScreenPointToRay(cameraPoint);

			RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, MAX_DISTANCE, layerMask))
			{
				WeaponTestResult result = new WeaponTestResult();
				result.hitPoint = hitInfo.point;
				result.normal = hitInfo.normal;
            	result.layer = LayerMask.LayerToName(hitInfo.collider.gameObject.layer);
				return result;
			}

			return null;
		}
	}
}
