using UnityEngine;

namespace Common.Audio
{
	/// <summary>
	/// What SoundsManager plays: a clip with its volume, stereo pan and pitch.
	/// </summary>
	[System.Serializable]
	public class SoundConfig
	{
		/// <summary>
		/// The clip to play.
		/// </summary>
		public AudioClip clip;

		/// <summary>
		/// Volume, 0 to 1.
		/// </summary>
		public float volume = 1.0f;

		/// <summary>
		/// Stereo pan, -1 (left) to 1 (right).
		/// </summary>
		public float pan;

		/// <summary>
		/// Pitch, 1 for the clip's own.
		/// </summary>
		public float pitch = 1.0f;
	}
}
