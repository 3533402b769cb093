/*
 * Decides when the loading screen can give way to the title screen, based on the ad SDK's
 * interstitial and video ads. StartState checks each ad type and, for any that is not yet
 * available, registers a display listener and asks for a fetch. UpdateState runs every frame and
 * requests the "Title Screen" state once either ad type is available or a configured real-time
 * limit has passed. The listeners only record progress for the developer-mode debug text, and
 * FinishState detaches them.
 */
using UnityEngine;
using UnityEngine.UI;
using Heyzap;
using Gameplay;

namespace GameUI.States
{
	/// <summary>
	/// Loading state. Checks if adds are downloaded, either way, the state changes to next, title screen.
	/// </summary>
	public class LoadingScreenStateBehaviour : StateBehaviour
	{
		/// <summary>
		/// Text to show debug info about ads downloading.
		/// </summary>
		public Text debugText;

		/// <summary>
		/// Real time taken when the state starts, so the timeout is unaffected by Time.timeScale.
		/// </summary>
		private float startTime;

		/// <summary>
		/// Set either when the ad was already available at start or when its listener reports a
		/// final fetch result; only read for the debug text.
		/// </summary>
		private bool debugInterstitialDone;
		private bool debugVideoDone;

		private string debugLastIntState = string.Empty;
		private string debugLastVidState = string.Empty;

		#region implemented abstract members of StateBehaviour
		public override void StartState()
		{
			this.debugText.gameObject.SetActive(false);

			if (HZInterstitialAd.IsAvailable())
			{
				this.debugInterstitialDone = true;
			}
			else
			{
				// The listener is set before Fetch so that state reports from this fetch are
				// recorded.
				HZInterstitialAd.SetDisplayListener(this.InterstitialAdListener);
				HZInterstitialAd.Fetch();
			}

			if (HZVideoAd.IsAvailable())
			{
				this.debugVideoDone = true;
			}
			else
			{
				HZVideoAd.SetDisplayListener(this.VideoAdListener);
				HZVideoAd.Fetch();
			}

			this.startTime = Time.realtimeSinceStartup;
		}

		private void InterstitialAdListener(string adState, string tag)
		{
			// "available", "failed" and "fetch_failed" all mark the fetch as finished; any other
			// state only updates the last-state text.
			if (adState == "available" || adState == "failed" || adState == "fetch_failed")
			{
				this.debugInterstitialDone = true;
			}

			this.debugLastIntState = adState;
		}

		private void VideoAdListener(string adState, string tag)
		{
			if (adState == "available" || adState == "failed" || adState == "fetch_failed")
			{
				this.debugVideoDone = true;
			}

			this.debugLastVidState = adState;
		}

		public override void UpdateState()
		{
			bool wantsToSkip = false;

			// Example: started at 2.0 s with a limit of 8 means the state is left after 10.0 s of
			// real time.
			bool ranOutOfTime = Time.realtimeSinceStartup > this.startTime + MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.tooMuchTimeOnAdsDownload;

			// One available ad type is enough; the state does not wait for both.
			if (HZInterstitialAd.IsAvailable()  || HZVideoAd.IsAvailable() || ranOutOfTime || wantsToSkip)
			{
				MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Title Screen");
			}

			if (MonoBehaviourSingleton<DeveloperModeBehaviour>.get.isDeveloper)
			{
				this.debugText.gameObject.SetActive(true);
				this.debugText.text = "Interstitials downloaded: " + this.debugInterstitialDone.ToString() + " [" + this.debugLastIntState + "]\n" + "Videos downloaded: " + this.debugVideoDone.ToString() + " [" + debugLastVidState + "]";
				this.debugText.text += "\n" + (HZInterstitialAd.IsAvailable() + " " + HZVideoAd.IsAvailable());
			}
		}
		
		public override void FinishState()
		{
			// Detaching the listeners keeps later ad callbacks from writing into this state after
			// it is left.
			HZInterstitialAd.SetDisplayListener(null);
			HZVideoAd.SetDisplayListener(null);
		}
		#endregion
	}
}
