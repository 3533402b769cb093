using UnityEngine;

namespace Gameplay
{
	/// <summary>
	/// Tells whether the developer's debug tools are shown.
	/// </summary>
	public class DeveloperModeBehaviour : MonoBehaviourSingleton<DeveloperModeBehaviour>
	{
		/// <summary>
		/// Set by the scene: shows the debug texts and buttons.
		/// </summary>
		public bool isDeveloper;
	}
}
