using UnityEngine;

namespace GameUI.States
{
	/// <summary>
	/// State behaviour.
	/// </summary>
	public abstract class StateBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Key used by the state machine to look this state up and in analytics; must be unique
		/// among the states.
		/// </summary>
		public string stateName;

		/// <summary>
		/// Starts the state. Called when finished last one (if exists).
		/// </summary>
		public abstract void StartState();

		/// <summary>
		/// Updates the state. Called every frame.
		/// </summary>
		public abstract void UpdateState();

		/// <summary>
		/// Finishs the state. Called when a new state is about to start.
		/// </summary>
		public abstract void FinishState();
	
		/// <summary>
		/// Gets a value indicating whether this <see cref="StateBehaviour"/> is active.
		/// </summary>
		/// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
		public bool active
		{
			get
			{
				return this.gameObject.activeSelf;
			}
			set
			{
				this.gameObject.SetActive(value);
			}
		}
	}
}
