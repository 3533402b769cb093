using UnityEngine;

namespace Common.Behaviours.Reactors
{
	/// <summary>
	/// Something in the scene that reacts when a shot hits its collider.
	/// </summary>
	public abstract class AbstractReactor : MonoBehaviour
	{
		/// <summary>
		/// Reacts to a shot.
		/// </summary>
		public abstract void React();
	}
}
