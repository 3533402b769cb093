using UnityEngine;
using System.Collections.Generic;
using Common.Managers;

namespace Audio
{
	/// <summary>
	/// Plays a sound through the sounds manager; animation events call it too.
	/// </summary>
	public class PlaySoundFromAnimationBehaviour : MonoBehaviour
	{
		/// <summary>
		/// The sound to play.
		/// </summary>
		public SoundConfig soundConfig;

		/// <summary>
		/// The clips that PlayWithRandomClip chooses from.
		/// </summary>
		public List<AudioClip> clips = new List<AudioClip>();

		/// <summary>
		/// Plays the sound config.
		/// </summary>
		public void Play()
		{
			Manager.Get<SoundsManager>().PlaySound(this.soundConfig.ToCommonConfig());
		}

		/// <summary>
		/// Plays the sound config with one of the clips, chosen at random.
		/// </summary>
		public void PlayWithRandomClip()
		{
			this.soundConfig.clip = this.clips[Random.Range(0, this.clips.Count)];
			this.Play();
		}
	}
}
