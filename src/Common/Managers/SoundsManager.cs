using UnityEngine;
using System.Collections.Generic;
using Common.Audio;

namespace Common.Managers
{
	/// <summary>
	/// Plays one-shot sounds, each on an audio source of its own that is reused once it is silent.
	/// </summary>
	public class SoundsManager : Manager
	{
		private List<AudioSource> audioSources = new List<AudioSource>();

		/// <summary>
		/// Plays the config's clip with its volume, pan and pitch.
		/// </summary>
		/// <param name="config">Sound config.</param>
		public void PlaySound(SoundConfig config)
		{
			AudioSource audioSource = this.audioSources.Find(delegate (AudioSource source) { return !source.isPlaying; });

			if (audioSource == null)
			{
				audioSource = this.gameObject.AddComponent<AudioSource>();
				this.audioSources.Add(audioSource);
			}

			audioSource.clip = config.clip;
			audioSource.volume = config.volume;
			audioSource.panStereo = config.pan;
			audioSource.pitch = config.pitch;
			audioSource.Play();
		}
	}
}
