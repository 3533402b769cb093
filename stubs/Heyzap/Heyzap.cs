// Stand-in for the Heyzap ad SDK: no ad network. A fetch makes an ad available at once, a shown ad is a log line
// and stays shown until the back key closes it, a banner is a fixed 320x50 pixel rect. Static hooks let a test
// make fetches or banners fail and click the ad shown; HeyzapAds.Reset() puts everything back for the next test.
using UnityEngine;

namespace Heyzap
{
	/// <summary>Tells what happened to an ad: "available", "fetch_failed", "show", "click", "hide",
	/// "loaded" or "error"; tag is the tag the ad was shown with.</summary>
	public delegate void AdDisplayListener(string adState, string tag);

	/// <summary>The SDK's general calls.</summary>
	public static class HeyzapAds
	{
		/// <summary>Opens the mediation test suite (here, only a log line).</summary>
		public static void ShowMediationTestSuite()
		{
			Debug.Log("[Heyzap] mediation test suite opened");
		}

		/// <summary>The back key: closes a shown interstitial or video; true when one was closed.</summary>
		public static bool OnBackPressed()
		{
			return HZInterstitialAd.ad.Close() | HZVideoAd.ad.Close();
		}

		/// <summary>Test hook: no ads, no listeners, no failures.</summary>
		public static void Reset()
		{
			HZInterstitialAd.ad = new FullscreenAd("interstitial");
			HZVideoAd.ad = new FullscreenAd("video");
			HZBannerAd.listener = null;
			HZBannerAd.shown = false;
			HZBannerAd.failBanners = false;
		}
	}

	/// <summary>An interstitial or video ad: fetched, shown, clicked, closed.</summary>
	internal class FullscreenAd
	{
		public string kind;
		public AdDisplayListener listener;
		public bool failFetches;
		public bool available;
		public bool showing;
		public string tag;

		public FullscreenAd(string kind)
		{
			this.kind = kind;
		}

		private void Tell(string adState)
		{
			if (this.listener != null)
			{
				this.listener(adState, this.tag);
			}
		}

		public void Fetch()
		{
			this.available = !this.failFetches;
			Debug.Log("[Heyzap] " + this.kind + (this.available ? " fetched" : " fetch failed"));
			this.Tell(this.available ? "available" : "fetch_failed");
		}

		public void Show(string tag)
		{
			this.tag = tag;

			this.available = false;
			this.showing = true;
			Debug.Log("[Heyzap] " + this.kind + " shown (" + tag + ")");
			this.Tell("show");
		}

		public void Click()
		{
			if (this.showing)
			{
				Debug.Log("[Heyzap] " + this.kind + " clicked (" + this.tag + ")");
				this.Tell("click");
			}
		}

		public bool Close()
		{
			if (!this.showing)
			{
				return false;
			}

			this.showing = false;
			Debug.Log("[Heyzap] " + this.kind + " closed (" + this.tag + ")");
			this.Tell("hide");
			return true;
		}
	}

	/// <summary>Interstitial ads.</summary>
	public static class HZInterstitialAd
	{
		internal static FullscreenAd ad = new FullscreenAd("interstitial");

		/// <summary>Test hook: fetches fail while true.</summary>
		public static bool failFetches { get { return ad.failFetches; } set { ad.failFetches = value; } }

		/// <summary>Test hook: true while an interstitial is shown.</summary>
		public static bool showing { get { return ad.showing; } }

		public static void SetDisplayListener(AdDisplayListener listener) { ad.listener = listener; }
		public static void Fetch() { ad.Fetch(); }
		public static bool IsAvailable() { return ad.available; }
		public static void Show(string tag) { ad.Show(tag); }

		/// <summary>Test hook: the player clicks the interstitial shown.</summary>
		public static void Click() { ad.Click(); }
	}

	/// <summary>Video ads.</summary>
	public static class HZVideoAd
	{
		internal static FullscreenAd ad = new FullscreenAd("video");

		/// <summary>Test hook: fetches fail while true.</summary>
		public static bool failFetches { get { return ad.failFetches; } set { ad.failFetches = value; } }

		/// <summary>Test hook: true while a video is shown.</summary>
		public static bool showing { get { return ad.showing; } }

		public static void SetDisplayListener(AdDisplayListener listener) { ad.listener = listener; }
		public static void Fetch() { ad.Fetch(); }
		public static bool IsAvailable() { return ad.available; }
		public static void Show(string tag) { ad.Show(tag); }
	}

	/// <summary>Banner ads, 320x50 pixels.</summary>
	public static class HZBannerAd
	{
		internal static AdDisplayListener listener;
		internal static bool shown;

		/// <summary>Test hook: banners fail ("error") while true.</summary>
		public static bool failBanners;

		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

		public static void Show(string tag)
		{
			shown = !failBanners;
			Debug.Log("[Heyzap] banner " + (shown ? "shown" : "failed") + " (" + tag + ")");

			if (listener != null)
			{
				listener(shown ? "loaded" : "error", tag);
			}
		}

		public static void Destroy()
		{
			if (shown)
			{
				Debug.Log("[Heyzap] banner destroyed");
			}

			shown = false;
		}

		/// <summary>The banner's rect in pixels; true while one is shown.</summary>
		public static bool GetCurrentBannerDimensions(out Rect dimensions)
		{
			dimensions = shown ? new Rect(0, 0, 320, 50) : new Rect();
			return shown;
		}
	}
}
