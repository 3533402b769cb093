using UnityEngine;
using Common;
using Gameplay;

namespace Heyzap
{
	/// <summary>
	/// Shows the game's ads, as often as the server-tuned MosquitoHolocaustModel allows, and
	/// reports them to the game server.
	/// </summary>
	public static class HeyzapHelper
	{
		/// <summary>
		/// Real seconds to wait before asking again for a banner that failed.
		/// </summary>
		private const float BANNER_RETRY_DELAY = 5.0f;

		/// <summary>
		/// The state that wants a banner, or null when none does.
		/// </summary>
		private static string bannerStateId;

		/// <summary>
		/// Counts this start of the game and starts downloading the ad settings.
		/// </summary>
		public static void Initialize()
		{
			PlayerPrefs.SetInt("sessions", PlayerPrefs.GetInt("sessions", 0) + 1);
			// The model downloads its settings from the server when first made.
			MosquitoHolocaustModel model = MonoBehaviourSingleton<MosquitoHolocaustModel>.get;
		}

		/// <summary>
		/// Shows an interstitial, else a video, when one is available, the sessions counted reach
		/// the state's minimum and a random draw falls below the state's probability.
		/// </summary>
		/// <param name="stateId">State identifier, as the model knows it.</param>
		public static void TryToShowAdOnState(string stateId)
		{
			MosquitoHolocaustModel model = MonoBehaviourSingleton<MosquitoHolocaustModel>.get;

			if (PlayerPrefs.GetInt("sessions", 0) < model.AdMinSessionsForState(stateId) || Random.value >= model.AdProbabilityForState(stateId))
			{
				return;
			}

			if (HZInterstitialAd.IsAvailable())
			{
				HZInterstitialAd.SetDisplayListener(InterstitialListener);
				HZInterstitialAd.Show(stateId);
			}
			else if (HZVideoAd.IsAvailable())
			{
				HZVideoAd.SetDisplayListener(VideoListener);
				HZVideoAd.Show(stateId);
			}
		}

		/// <summary>
		/// Shows a banner and, when it fails, tries again a little later while the state still
		/// wants it.
		/// </summary>
		/// <param name="stateId">State identifier, the banner's tag.</param>
		public static void ShowBannerAndTryAgainIfErrorForState(string stateId)
		{
			bannerStateId = stateId;
			HZBannerAd.SetDisplayListener(BannerListener);
			HZBannerAd.Show(stateId);
		}

		/// <summary>
		/// Stops wanting a banner and destroys the one shown.
		/// </summary>
		public static void RemoveBanner()
		{
			bannerStateId = null;
			HZBannerAd.Destroy();
		}

		private static void InterstitialListener(string adState, string tag)
		{
			ReportAdState(adState);

			if (adState == "hide")
			{
				HZInterstitialAd.Fetch();
			}
		}

		private static void VideoListener(string adState, string tag)
		{
			ReportAdState(adState);

			if (adState == "hide")
			{
				HZVideoAd.Fetch();
			}
		}

		private static void ReportAdState(string adState)
		{
			if (adState == "show")
			{
				MonoBehaviourSingleton<MosquitoHolocaustStats>.get.AdShown();
			}
			else if (adState == "click")
			{
				MonoBehaviourSingleton<MosquitoHolocaustStats>.get.AdClicked();
			}
		}

		private static void BannerListener(string adState, string tag)
		{
			if (adState == "error")
			{
				MonoBehaviourSingleton<RealtimeDelayDelegator>.get.Plan(BANNER_RETRY_DELAY, delegate {
					if (bannerStateId == tag)
					{
						ShowBannerAndTryAgainIfErrorForState(tag);
					}
				});
			}
		}
	}
}
