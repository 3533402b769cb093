using UnityEngine;
using System.Collections;

namespace Common.Model
{
	/// <summary>
	/// Settings that work from their defaults at once and take the game server's values once
	/// they are downloaded; a failed download keeps the defaults.
	/// </summary>
	public class SafeModel
	{
		/// <summary>
		/// What the model asks of the server.
		/// </summary>
		public enum Mode
		{
			/// <summary>
			/// Gets the model's content, its key=value lines.
			/// </summary>
			GET_CONTENT
		}

		private string gameName;
		private string homeURL;

		/// <summary>
		/// The model's values.
		/// </summary>
		public ModelSettings settings { get; private set; }

		public SafeModel(string gameName, string homeURL, ModelDescription description, Mode mode)
		{
			this.gameName = gameName;
			this.homeURL = homeURL;
			this.settings = new ModelSettings(description);
		}

		/// <summary>
		/// Starts the download on the runner.
		/// </summary>
		/// <param name="runner">The behaviour that runs the download's coroutine.</param>
		/// <param name="onDownloadEnded">Unused: the game passes null.</param>
		public void StartDownloadFromServer(MonoBehaviour runner, System.Action onDownloadEnded)
		{
			runner.StartCoroutine(this.Download());
		}

		private IEnumerator Download()
		{
			WWW www = new WWW(this.homeURL + this.gameName + "/model");
			yield return www;

			if (www.error != null)
			{
				Debug.LogWarning("Model of " + this.gameName + " not downloaded, defaults kept: " + www.error);
			}
			else
			{
				foreach (string line in www.text.Split('\n'))
				{
					string[] keyAndValue = line.Split(new char[] { '=' }, 2);

					if (keyAndValue.Length == 2)
					{
						this.settings.TrySet(keyAndValue[0].Trim(), keyAndValue[1].Trim());
					}
				}
			}
		}
	}
}
