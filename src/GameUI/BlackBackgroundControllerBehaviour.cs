using UnityEngine;

namespace GameUI
{
	/// <summary>
	/// Dims the game behind windows with a black background.
	/// </summary>
	public class BlackBackgroundControllerBehaviour : MonoBehaviourSingleton<BlackBackgroundControllerBehaviour>
	{
		/// <summary>
		/// The black background; this behaviour stays active while it is hidden.
		/// </summary>
		public GameObject blackBackground;

		/// <summary>
		/// Shows the black background.
		/// </summary>
		public void Show()
		{
			this.blackBackground.SetActive(true);
		}

		/// <summary>
		/// Hides the black background.
		/// </summary>
		public void Hide()
		{
			this.blackBackground.SetActive(false);
		}
	}
}
