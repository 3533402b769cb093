using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses game objects instead of instantiating and destroying them.
/// </summary>
public static class Pooling
{
	/// <summary>
	/// The instances made from each prefab.
	/// </summary>
	private static Dictionary<GameObject, List<GameObject>> instancesByPrefab = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>
	/// Places and activates an inactive instance of the prefab, made with Instantiate when there
	/// is none to reuse.
	/// </summary>
	/// <returns>The instance.</returns>
	/// <param name="prefab">Prefab.</param>
	/// <param name="position">World position.</param>
	/// <param name="rotation">World rotation.</param>
	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> instances;

		if (!instancesByPrefab.TryGetValue(prefab, out instances))
		{
			instances = new List<GameObject>();
			instancesByPrefab.Add(prefab, instances);
		}

		// Destroyed instances (equal to null) are forgotten.
		instances.RemoveAll(delegate (GameObject instance) { return instance == null; });

		GameObject go = instances.Find(delegate (GameObject instance) { return !instance.activeSelf; });

		if (go == null)
		{
			go = Object.Instantiate(prefab);
			instances.Add(go);
		}

		go.transform.position = position;
		go.transform.rotation = rotation;
		go.SetActive(true);

		return go;
	}

	/// <summary>
	/// Deactivates the object so that Spawn can reuse it; one already despawned stays as it is.
	/// </summary>
	/// <param name="go">The spawned object.</param>
	public static void Despawn(this GameObject go)
	{
		if (go.activeSelf)
		{
			go.SetActive(false);
		}
	}
}
