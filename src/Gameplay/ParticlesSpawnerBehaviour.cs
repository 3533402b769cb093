/*
 * Instantiates particle prefabs by name, placed at a transform, at a point facing a direction, or
 * at a point with a rotation. Each effect is moved under this object, played and recorded in
 * spawnedParticlesInfos. FixedUpdate walks that list, destroying each system once its duration has
 * passed and it has no live particles. It also moves effects spawned from a transform onto that
 * transform for one duration. Prefabs are found by GameObject name in the inspector list and
 * cached in a dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay
{
	public class ParticlesSpawnerBehaviour : MonoBehaviourSingleton<ParticlesSpawnerBehaviour>
	{
		public List<GameObject> particlesPrefabs = new List<GameObject>();
	    private Dictionary<string, GameObject> particlesNameToPrefab = new Dictionary<string, GameObject>();

		private struct SpawnedParticlesInfo
		{
			public ParticleSystem system;
			public Transform followTransform;
			public float followTransformDuration;
			public float startTime;
		}

		private List<SpawnedParticlesInfo> spawnedParticlesInfos = new List<SpawnedParticlesInfo>();

		public ParticlesSpawnerBehaviour()
		{
		}

		public void SpawnParticles(string particlesName, Transform parent)
		{
			GameObject particlesPrefab = this.GetParticlesPrefab(particlesName);

			if (particlesPrefab == null)
			{
				Debug.LogError("There's no particles prefab named: " + particlesName + "!");
				return;
			}

			// The prefab's root must carry the ParticleSystem, since it is read from there and not
			// from children.
			var particles = Instantiate(particlesPrefab);
			ParticleSystem particleSystem = particles.GetComponent<ParticleSystem>();

			particleSystem.transform.position = parent.transform.position;
			particleSystem.transform.rotation = parent.transform.rotation;
			// Passing true keeps the world position and rotation just set, so moving under this
			// object does not shift the effect.
			particleSystem.transform.SetParent(this.transform, true);

			particleSystem.Play();

			// followTransformDuration is the system's own duration, so an effect tied to a
			// transform tracks it for one cycle only.
			this.spawnedParticlesInfos.Add(new SpawnedParticlesInfo()
			{
				followTransform = parent,
				followTransformDuration = particleSystem.duration,
				startTime = Time.time,
				system = particleSystem
			});
		}

		public void SpawnParticles(string particlesName, Vector3 position, Vector3 direction)
		{
			GameObject particlesPrefab = this.GetParticlesPrefab(particlesName);

			if (particlesPrefab == null)
			{
				Debug.LogError("There's no particles prefab named: " + particlesName + "!");
				return;
			}

			var particles = Instantiate(particlesPrefab);
			ParticleSystem particleSystem = particles.GetComponent<ParticleSystem>();

			particleSystem.transform.position = position;
			// LookAt aims the effect's forward axis along direction, such as a surface normal,
			// from position.
			particleSystem.transform.LookAt(position + direction);
			particleSystem.transform.SetParent(this.transform, true);

			particleSystem.Play();

			this.spawnedParticlesInfos.Add(new SpawnedParticlesInfo()
			{
				followTransform = null,
				followTransformDuration = particleSystem.duration,
				startTime = Time.time,
				system = particleSystem
			});
		}

		public void SpawnParticles(string particlesName, Vector3 position, Quaternion rotation)
		{
			GameObject particlesPrefab = this.GetParticlesPrefab(particlesName);

			if (particlesPrefab == null)
			{
				Debug.LogError("There's no particles prefab named: " + particlesName + "!");
				return;
			}

			var particles = Instantiate(particlesPrefab);
			ParticleSystem particleSystem = particles.GetComponent<ParticleSystem>();

			particleSystem.transform.position = position;
			particleSystem.transform.rotation = rotation;
			particleSystem.transform.SetParent(this.transform, true);

			particleSystem.Play();

			this.spawnedParticlesInfos.Add(new SpawnedParticlesInfo()
			{
				followTransform = null,
				followTransformDuration = particleSystem.duration,
				startTime = Time.time,
				system = particleSystem
			});
		}

		private GameObject GetParticlesPrefab(string particlesName)
		{
			GameObject prefab = null;

            // A miss is not cached, so each call with an unknown name scans the whole list again;
            // with duplicate names, the first in the list wins and is kept.
            if (!this.particlesNameToPrefab.TryGetValue(particlesName, out prefab))
			{
				foreach (GameObject go in this.particlesPrefabs)
				{
					if (go.name == particlesName)
					{
						prefab = go;
		                this.particlesNameToPrefab.Add(particlesName, prefab);
						break;
					}
				}
			}

			return prefab;
		}

		void FixedUpdate()
		{
			// The index only advances when the entry stays, because RemoveAt shifts the next entry
			// into slot i.
			for (int i = 0; i < this.spawnedParticlesInfos.Count; )
			{
				SpawnedParticlesInfo info = this.spawnedParticlesInfos[i];

				// Example: a system with duration 2 started at time 10 is destroyed at the first
				// step after 12 that finds no live particles, so particles outliving the duration
				// keep it.
				if (info.system.particleCount == 0 && Time.time > info.startTime + info.system.duration)
				{
					Destroy(info.system.gameObject);
					this.spawnedParticlesInfos.RemoveAt(i);
					continue;
				}

				// Only position follows; rotation keeps what it had at spawn.
				if (info.followTransform != null && Time.time < info.startTime + info.followTransformDuration)
				{
					info.system.transform.position = info.followTransform.position;
				}

				i++;
			}
		}
	}
}
