using UnityEngine;
using UnityEngine.UI;
using Gameplay;
using Gameplay.Player;
using Heyzap;

namespace GameUI.States
{
	/// <summary>
	/// Game over state, entered when the player dies: shows the score and goes back to the title
	/// screen.
	/// </summary>
	public class GameOverStateBehaviour : StateBehaviour
	{
		/// <summary>
		/// Where the session's score is shown.
		/// </summary>
		public Text scoreText;

		/// <summary>
		/// Button to return to the title screen.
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
				MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Title Screen");
			}
		}

		public override void StartState()
		{
			uint score = SessionInfo.animalsKilled;

			// The title screen shows this key as the best score.
			if (score > PlayerPrefs.GetInt("bestScore", 0))
			{
				PlayerPrefs.SetInt("bestScore", (int)score);
			}

			this.scoreText.text = score.ToString();
			this.windowAnimatorToShowOnStart.SetTrigger("Show");

			CameraModifiersBehaviour cameraModifiers = MonoBehaviourSingleton<PlayerBehaviour>.get.cameraModifiers;
			cameraModifiers.DeathShake();
			cameraModifiers.StartDeathRotation();

			HeyzapHelper.TryToShowAdOnState("game.over");
		}

		public override void UpdateState()
		{
		}

		public override void FinishState()
		{
			MonoBehaviourSingleton<PlayerBehaviour>.get.cameraModifiers.StopDeathRotation();
		}
	}
}
