using UnityEngine;
using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// Runs planned actions after a delay of real time, whatever the time scale or pause.
	/// </summary>
	public class RealtimeDelayDelegator : MonoBehaviourSingleton<RealtimeDelayDelegator>
	{
		/// <summary>
		/// An action and the real time at which it runs.
		/// </summary>
		private class PlannedAction
		{
			public float time;
			public System.Action action;
		}

		private List<PlannedAction> plannedActions = new List<PlannedAction>();

		/// <summary>
		/// Runs the action once, after the given seconds of real time.
		/// </summary>
		/// <param name="seconds">Seconds of real time to wait.</param>
		/// <param name="action">Action to run.</param>
		public void Plan(float seconds, System.Action action)
		{
			this.plannedActions.Add(new PlannedAction { time = Time.realtimeSinceStartup + seconds, action = action });
		}

		void Update()
		{
			float now = Time.realtimeSinceStartup;

			// The due actions are taken out before any runs, so an action may plan another.
			List<PlannedAction> dueActions = this.plannedActions.FindAll(delegate (PlannedAction planned) { return planned.time <= now; });
			this.plannedActions.RemoveAll(delegate (PlannedAction planned) { return planned.time <= now; });

			foreach (PlannedAction planned in dueActions)
			{
				planned.action();
			}
		}
	}
}
