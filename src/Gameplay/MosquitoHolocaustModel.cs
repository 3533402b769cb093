/*
 * Describes, for each of four UI state ids, two ad settings with defaults: a probability of 0.0
 * and a minimum session count of 0. Their keys are "ad.<id>.probability" and
 * "ad.<id>.minsessions". It then builds a SafeModel over those descriptions and starts fetching
 * their values from the server. The two getters answer only for listed ids and read from that
 * model's settings, so Init must run before either is called.
 */
using UnityEngine;

using Common.Enums;
using Common.Model;

namespace Gameplay
{
	public class MosquitoHolocaustModel : MonoBehaviourSingleton<MosquitoHolocaustModel>
	{
		private const int version = 1;

		private SafeModel safeModel;
		private ModelDescription modelDescription;

		private string[] allowedStateIds = new string[] { "title.screen", "pause", "game.over", "gameplay" };

		public MosquitoHolocaustModel()
		{
		}

	    public override void Init()
	    {
	    	base.Init();
	    	modelDescription = new ModelDescription(version);

	    	foreach (string stateId in allowedStateIds)
	    	{
	    		modelDescription.AddDescription("ad." + stateId + ".probability", 0.0f);
	    		modelDescription.AddDescription("ad." + stateId + ".minsessions", 0);
	    	}

	    	this.safeModel = new SafeModel(MosquitoHolocaustConnectionInfo.GAME_NAME, MosquitoHolocaustConnectionInfo.GetHomeURL(), modelDescription, SafeModel.Mode.GET_CONTENT);
	    	this.safeModel.StartDownloadFromServer(this, null);
	    }

		public float AdProbabilityForState(string stateId)
		{
			if (!this.StateIdExists(stateId))
			{
				Debug.LogWarning("No stateId: " + stateId);
				return 0.0f;
			}

			return this.safeModel.settings.GetFloat("ad." + stateId + ".probability");
		}

		public int AdMinSessionsForState(string stateId)
		{
			if (!this.StateIdExists(stateId))
			{
				Debug.LogWarning("No stateId: " + stateId);
				return 0;
			}

			return this.safeModel.settings.GetInt("ad." + stateId + ".minsessions");
		}

		/// <summary>
		/// The match is exact and case-sensitive; an unlisted id makes the getters log a warning
		/// and return 0.
		/// </summary>
		private bool StateIdExists(string stateId)
		{
			foreach (string allowedId in this.allowedStateIds)
			{
				if (stateId == allowedId)
					return true;
			}

			return false;
		}
	}
}
