namespace Gameplay
{
	/// <summary>
	/// Counters of the current play session.
	/// </summary>
	public static class SessionInfo
	{
		/// <summary>
		/// Animals flying now.
		/// </summary>
		public static uint animalsOnScreen;

		/// <summary>
		/// Animals the player shot this session, the score.
		/// </summary>
		public static uint animalsKilled;

		/// <summary>
		/// Zeroes both counters for a new session.
		/// </summary>
		public static void Clear()
		{
			animalsOnScreen = 0;
			animalsKilled = 0;
		}
	}
}
