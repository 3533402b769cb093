using UnityEngine;
using UnityEngine.UI;
using Heyzap;

namespace GameUI.States
{
	/// <summary>
	/// Pause state behaviour.
	/// </summary>
	public class PauseStateBehaviour : StateBehaviour
	{
		/// <summary>
		/// Button to return to game.
		/// </summary>
		public Button returnButton;

		/// <summary>
		/// Animator for showing window on start.
		/// </summary>
		public Animator windowAnimatorToShowOnStart;

		private void Awake()
		{
			this.returnButton.onClick.AddListener(this.OnClickReturnButton);
		}

		private void OnClickReturnButton()
		{
			if (this.active)
			{
				MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Gameplay");
			}
		}

		public override void StartState()
		{
			MonoBehaviourSingleton<BlackBackgroundControllerBehaviour>.get.Show();
			// Fires the window's show animation each time pause is entered.
			this.windowAnimatorToShowOnStart.SetTrigger("Show");

			// Requests an ad for the pause placement each time pause is entered.
			HeyzapHelper.TryToShowAdOnState("pause");
		}

		public override void UpdateState()
		{
		}

		public override void FinishState()
		{
			// Hides the black background shown in StartState.
			MonoBehaviourSingleton<BlackBackgroundControllerBehaviour>.get.Hide();
		}
	}
}
