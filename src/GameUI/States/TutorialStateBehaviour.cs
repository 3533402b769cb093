/*
 * Shows the tutorial window over the shared black background when the state starts and hides that
 * background when it finishes. Its OK button requests a return to the "Gameplay" state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.States
{
	/// <summary>
	/// Tutorial state behaviour.
	/// </summary>
	public class TutorialStateBehaviour : StateBehaviour
	{
		/// <summary>
		/// The O.K. button.
		/// </summary>
		public Button okButton;

		/// <summary>
		/// Animator for showing window on start.
		/// </summary>
		public Animator windowAnimatorToShowOnStart;

		private void Awake()
		{
			this.okButton.onClick.AddListener(this.OnClickOK);
		}

		#region implemented abstract members of StateBehaviour
		public override void StartState()
		{
			MonoBehaviourSingleton<BlackBackgroundControllerBehaviour>.get.Show();
			this.windowAnimatorToShowOnStart.SetTrigger("Show");
		}

		public override void UpdateState()
		{
		}

		public override void FinishState()
		{
			MonoBehaviourSingleton<BlackBackgroundControllerBehaviour>.get.Hide();
		}
		#endregion

		private void OnClickOK()
		{
			// Clicks count only while this state's game object is active.
			if (this.active)
			{
				MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Gameplay");
			}
		}
	}
}
