using UnityEngine;
using Common.Managers;

namespace Common.Crosspromo
{
	/// <summary>
	/// Shows the icon that promotes the maker's other games, one at a time, under a pivot of the UI.
	/// </summary>
	public class CrosspromoManager : Manager
	{
		/// <summary>
		/// The icon to show.
		/// </summary>
		public GameObject iconPrefab;

		private GameObject runningInstance;

		/// <summary>
		/// Shows the icon under the pivot, in place of any icon shown before.
		/// </summary>
		/// <param name="pivot">Where the icon goes.</param>
		public void TryToShowIconAt(RectTransform pivot)
		{
			this.DisposeRunningInstance();
			this.runningInstance = Instantiate(this.iconPrefab);
			this.runningInstance.transform.SetParent(pivot, false);
		}

		/// <summary>
		/// Destroys the icon shown, if any.
		/// </summary>
		public void DisposeRunningInstance()
		{
			if (this.runningInstance != null)
			{
				Destroy(this.runningInstance);
				this.runningInstance = null;
			}
		}
	}
}
