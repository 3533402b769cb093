using UnityEngine;
using System;
using Gameplay;

namespace Audio
{
	/// <summary>
	/// A clip with the volume and stereo pan to play it with.
	/// </summary>
	[Serializable]
	public class SoundConfig
	{
		public AudioClip clip;

		[Range(0, 1)]
		public float volume = 1;

		/// <summary>
		/// -1 full left to 1 full right.
		/// </summary>
		[Range(-1, 1)]
		public float pan;

		/// <summary>
		/// Sets the volume from the distance to the camera: full at the camera, 0 at maxDistance
		/// and beyond.
		/// </summary>
		/// <param name="position">World position of the sound.</param>
		/// <param name="maxDistance">Distance where it goes silent.</param>
		public void CalculateVolumeFromDistanceLinear(Vector3 position, float maxDistance)
		{
			float distance = Vector3.Distance(position, Camera.main.transform.position);
			this.volume = 1.0f - Mathf.Clamp01(distance / maxDistance);
		}

		/// <summary>
		/// Sets the pan from where the position lies: -1 left of the camera, 1 right of it.
		/// </summary>
		/// <param name="position">World position of the sound.</param>
		public void CalculatePanStereoFromPosition(Vector3 position)
		{
			Transform cameraTransform = Camera.main.transform;
			this.pan = Vector3.Dot(cameraTransform.right, (position - cameraTransform.position).normalized);
		}

		/// <summary>
		/// The config for the sounds manager, its pitch following the time scale but no lower than
		/// the configured minimum.
		/// </summary>
		public global::Common.Audio.SoundConfig ToCommonConfig()
		{
			return new global::Common.Audio.SoundConfig()
			{
				clip = this.clip,
				volume = this.volume,
				pan = this.pan,
				pitch = Mathf.Max(Time.timeScale, MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.audioTimeScaleToPitchMin)
			};
		}
	}
}
