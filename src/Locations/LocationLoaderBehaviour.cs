/*
 * Loads location prefabs from Resources by name, caches each one by name, and keeps at most one
 * instance alive. Each load destroys the current instance first, then instantiates the chosen
 * prefab and initializes its LocationBehaviour if one was found.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Locations
{
	public class LocationLoaderBehaviour : MonoBehaviourSingleton<LocationLoaderBehaviour>
	{
		const float locationInstantiateCheckDuration = 0.2f;

		public bool loadFromCurrentScene;

		public List<string> locationsNames = new List<string>() {"Harzu", "Lake", "Tatra"};

		Dictionary<string, GameObject> locationPrefabs = new Dictionary<string, GameObject>();
		LocationBehaviour currentLocationBehaviour;
		/// <summary>
		/// Starts at -1 so the first random pick is unrestricted.
		/// </summary>
		int lastLoadedLocationIndex = -1;

		public void LoadRandomLocationAndInitialize()
		{
			if(loadFromCurrentScene)
			{
				FindObjectOfType<LocationBehaviour>().Initialize();
				return;
			}

			DestroyLocation();
			if(locationsNames.Count > 0)
			{
				int locationIndex;
				if(locationsNames.Count > 1)
				{
					// Rerolls until the index differs from the last one, so with two or more names
					// the same location never comes twice in a row.
					do
					{
						locationIndex = Random.Range(0, locationsNames.Count);
					} while(locationIndex == lastLoadedLocationIndex);

					lastLoadedLocationIndex = locationIndex;
				}
				else
					locationIndex = 0;
				InstantiateLocation(locationIndex);
				if(currentLocationBehaviour != null)
					currentLocationBehaviour.Initialize();
			}
		}

		public void DebugLoadLocation(int locationIndex)
		{
			DestroyLocation();
			InstantiateLocation(locationIndex);
			if(currentLocationBehaviour != null)
				currentLocationBehaviour.Initialize();
		}

		void DestroyLocation()
		{
			if(currentLocationBehaviour != null)
			{
				// Destroy takes effect after the current frame's update, so the old and new
				// instances briefly coexist.
				Destroy(currentLocationBehaviour.gameObject);
				currentLocationBehaviour = null;
			}
		}

		void InstantiateLocation(int locationIndex)
		{
			string key = locationsNames[locationIndex];
			GameObject locationPrefab;
			if(!locationPrefabs.TryGetValue(key, out locationPrefab))
			{
				string path = "Locations/" + locationsNames[locationIndex] + "/prefab";
				locationPrefab = Resources.Load<GameObject>(path);
				if(locationPrefab == null)
				{
					Debug.LogWarning("Could not location prefab " + path);
					// currentLocationBehaviour stays null here, so callers skip Initialize.
					return;
				}
				locationPrefabs.Add(key, locationPrefab);
			}
			var instantiated = Instantiate(locationPrefab);
			currentLocationBehaviour = instantiated.GetComponent<LocationBehaviour>();
		}
	}
}
