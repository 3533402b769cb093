using UnityEngine;
using UnityEngine.UI;
using Gameplay;
using Gameplay.Player;
using Locations;
using Heyzap;
using Common;
using Common.Managers;
using Common.Crosspromo;

namespace GameUI.States
{
	/// <summary>
	/// Title screen behaviour.
	/// </summary>
	public class TitleScreenStateBehaviour : StateBehaviour
	{
		/// <summary>
		/// The link to see other games.
		/// </summary>
		public string seeOtherGamesURLAndroid;
		
		/// <summary>
		/// The link to see other games.
		/// </summary>
		public string seeOtherGamesURLiOS;

		/// <summary>
		/// The game object to disable when player hasn't anything on bestScoreText.
		/// </summary>
		public GameObject goToDisableWhenNoBest;

		/// <summary>
		/// Where the player's best score is shown.
		/// </summary>
		public Text bestScoreText;
		
		/// <summary>
		/// Button to start playing the game.
		/// </summary>
		public Button startButton;

		/// <summary>
		/// Button to see other games.
		/// </summary>
		public Button seeOtherGamesButton;
		
		/// <summary>
		/// The debug ads button.
		/// </summary>
		public Button debugAdsButton;

		/// <summary>
		/// The title rect.
		/// </summary>
		public RectTransform titleRect;

		/// <summary>
		/// The title rect with best Y.
		/// </summary>
		public float titleRectWithBestY;

		/// <summary>
		/// The title rect without best Y.
		/// </summary>
		public float titleRectWithoutBestY;

		/// <summary>
		/// How many times needs to show tutorial.
		/// </summary>
		public uint howManyTimesNeedsToShowTutorial = 3;

		/// <summary>
		/// The crosspromo pivot.
		/// </summary>
		public RectTransform crosspromoPivot;

		/// <summary>
		/// Animator for showing window on start.
		/// </summary>
		public Animator windowAnimatorToShowOnStart;

		#region Unity Callbacks
		void Awake()
		{
			this.startButton.onClick.AddListener(this.OnClickStart);
			this.seeOtherGamesButton.onClick.AddListener(this.OnClickSeeOther);
			this.debugAdsButton.onClick.AddListener(this.OnClickDebugAds);
		}
		#endregion

		#region implemented abstract members of StateBehaviour
		public override void StartState()
		{
			this.LoadScoreAndSetItsDependencies();
			
			// Delayed by one unit of real time so the window appears after the screen has settled,
			// even when game time is paused.
			MonoBehaviourSingleton<RealtimeDelayDelegator>.get.Plan(1, this.ShowWindow);

			MonoBehaviourSingleton<PlayerBehaviour>.get.cameraModifiers.GetComponent<AudioSource>().volume = 0.25f;
			MonoBehaviourSingleton<PlayerBehaviour>.get.cameraModifiers.GetComponent<AudioSource>().Play();
			Manager.Get<CrosspromoManager>().TryToShowIconAt(this.crosspromoPivot);
		}

		private void ShowWindow()
		{
			this.windowAnimatorToShowOnStart.SetTrigger("Show");
			// The ad waits until the window's show animation has had time to play.
			MonoBehaviourSingleton<RealtimeDelayDelegator>.get.Plan(0.6625F, this.ShowAd);
		}

		private void ShowAd()
		{
			HeyzapHelper.TryToShowAdOnState("title.screen");
		}
		
		private void LoadScoreAndSetItsDependencies()
		{
			int bestScore = PlayerPrefs.GetInt("bestScore", 0);

			// A zero best score is treated as no best score yet.
			if (bestScore != 0)
			{
				this.bestScoreText.text = bestScore.ToString();
				this.titleRect.anchoredPosition = new Vector2(this.titleRect.anchoredPosition.x, this.titleRectWithBestY);
				this.goToDisableWhenNoBest.SetActive(true);
			}
			else
			{
				this.titleRect.anchoredPosition = new Vector2(this.titleRect.anchoredPosition.x, this.titleRectWithoutBestY);
				this.goToDisableWhenNoBest.SetActive(false);
			}
		}

		public override void UpdateState()
		{
		}

		public override void FinishState()
		{
		}
		#endregion

		private void OnClickStart()
		{
			if (this.active)
			{
				// Clears session data before the gameplay state starts.
				SessionInfo.Clear();
				// The location loads only after gameplay has started; a tutorial change queued
				// here is processed in the same Update drain.
				MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Gameplay", delegate {

					MonoBehaviourSingleton<LocationLoaderBehaviour>.get.LoadRandomLocationAndInitialize();

					if (this.NeedsToShowTutorialScreen())
					{
						MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Tutorial");
					}
				});
				Manager.Get<CrosspromoManager>().DisposeRunningInstance();
			}
		}

		private bool NeedsToShowTutorialScreen()
		{
			int sessionsPlayedBeforeTutorial = PlayerPrefs.GetInt("sessionsPlayedBeforeTutorial", 0);

			// Shows the tutorial on the first few starts; with the default of 3, starts one to
			// three show it and later ones do not.
			if (sessionsPlayedBeforeTutorial < this.howManyTimesNeedsToShowTutorial)
			{
				PlayerPrefs.SetInt("sessionsPlayedBeforeTutorial", sessionsPlayedBeforeTutorial + 1);
				return true;
			}

			return false;
		}

		private void OnClickSeeOther()
		{
			if (this.active)
			{
				// The link for the platform the game runs on.
				Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? this.seeOtherGamesURLiOS : this.seeOtherGamesURLAndroid);
				MonoBehaviourSingleton<MosquitoHolocaustStats>.get.SeeOtherGamesClicked();
			}
		}

		private void OnClickDebugAds()
		{
			HeyzapAds.ShowMediationTestSuite();
		}

		/// <summary>
		/// Keeps the debug ads button in step with developer mode, touching it only when they
		/// differ.
		/// </summary>
		private void FixedUpdate()
		{
			if (this.debugAdsButton.gameObject.activeSelf != MonoBehaviourSingleton<DeveloperModeBehaviour>.get.isDeveloper)
			{
				this.debugAdsButton.gameObject.SetActive(MonoBehaviourSingleton<DeveloperModeBehaviour>.get.isDeveloper);
			}
		}
	}
}
