using UnityEngine;
using System.Collections;

namespace Common.Connection
{
	/// <summary>
	/// Reports the game's events to the game server; each report is a coroutine to start.
	/// </summary>
	public class Stats
	{
		private string gameName;
		private string homeURL;

		public Stats(string gameName, string homeURL)
		{
			this.gameName = gameName;
			this.homeURL = homeURL;
		}

		/// <summary>
		/// Reports that the game has started.
		/// </summary>
		/// <param name="runner">The behaviour that runs the reports.</param>
		public IEnumerator OnInit(MonoBehaviour runner)
		{
			return this.Track("Init");
		}

		/// <summary>
		/// Reports a click on "see other games".
		/// </summary>
		public IEnumerator TrackSeeOtherGamesClicked()
		{
			return this.Track("SeeOtherGamesClicked");
		}

		/// <summary>
		/// Reports an ad shown.
		/// </summary>
		public IEnumerator TrackAdShown()
		{
			return this.Track("AdShown");
		}

		/// <summary>
		/// Reports an ad clicked.
		/// </summary>
		public IEnumerator TrackAdClicked()
		{
			return this.Track("AdClicked");
		}

		private IEnumerator Track(string eventName)
		{
			WWW www = new WWW(this.homeURL + this.gameName + "/stats?event=" + eventName);
			yield return www;

			if (www.error != null)
			{
				Debug.LogWarning("Stats event " + eventName + " not sent: " + www.error);
			}
		}
	}
}
