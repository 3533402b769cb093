/*
 * Opens a stats connection for the game in Init and turns each tracking call into a coroutine run
 * on this object, so Init must run before any tracking method.
 */
using UnityEngine;

namespace Gameplay
{
	public class MosquitoHolocaustStats : MonoBehaviourSingleton<MosquitoHolocaustStats>
	{
		private Common.Connection.Stats stats;

		public MosquitoHolocaustStats()
		{
		}

		public override void Init()
		{
			base.Init();

			this.stats = new Common.Connection.Stats(MosquitoHolocaustConnectionInfo.GAME_NAME, MosquitoHolocaustConnectionInfo.GetHomeURL());
			StartCoroutine(this.stats.OnInit(this));
		}

		public void SeeOtherGamesClicked()
		{
			StartCoroutine(stats.TrackSeeOtherGamesClicked());
		}

		public void AdShown()
		{
			StartCoroutine(stats.TrackAdShown());
		}

		public void AdClicked()
		{
			StartCoroutine(stats.TrackAdClicked());
		}
	}
}
