using UnityEngine;
using System.Collections.Generic;
using GameUI.States;
using Gameplay;
using UnityEngine.UI;
using Heyzap;
using Common;

namespace GameUI.States
{
	/// <summary>
	/// State machine behaviour.
	/// </summary>
	public class StateMachine : MonoBehaviourSingleton<StateMachine>
	{
		/// <summary>
		/// Holds what to do when a state change is processed.
		/// </summary>
		private class StateChangeInfo
		{
			public StateBehaviour nextState;
			public OnStateChanged onNextStateProcessed;
		}

		/// <summary>
		/// The google analitycs.
		/// </summary>
		public GoogleAnalyticsV3 googleAnalitycs;

		/// <summary>
		/// The name of the state to start with.
		/// </summary>
		public string startingStateName;

		/// <summary>
		/// The states available.
		/// </summary>
		public List<StateBehaviour> states = new List<StateBehaviour>();

		/// <summary>
		/// Relation of names to states.
		/// </summary>
		private Dictionary<string, StateBehaviour> stateNamesToStates = new Dictionary<string, StateBehaviour>();

		/// <summary>
		/// The states to change.
		/// </summary>
		private Queue<StateChangeInfo> stateChangesInfos = new Queue<StateChangeInfo>();

		/// <summary>
		/// Gets the current state.
		/// </summary>
		/// <value>The current state.</value>
		public StateBehaviour currentState
		{
			get;
			private set;
		}

		#region Unity Callbacks
		void Awake()
		{
			foreach (StateBehaviour state in this.states)
			{
				// Duplicate state names throw here from Dictionary.Add.
				this.stateNamesToStates.Add(state.stateName, state);
				// All states start hidden; only the current one is activated.
				state.active = false;
			}
			
			this.googleAnalitycs.StartSession();
			HeyzapHelper.Initialize();

			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.orientation = ScreenOrientation.AutoRotation;

			this.ChangeStateTo(this.startingStateName);
			// Processed at once so a state is current before the first Update.
			this.ProcessNextState(this.stateChangesInfos.Dequeue());
		}

		void Update()
		{
			// Drains every queued change in order; a change queued by a callback in this loop is
			// processed in the same frame.
			while (this.stateChangesInfos.Count > 0)
			{
				this.ProcessNextState(this.stateChangesInfos.Dequeue());
			}

			if (this.currentState != null)
			{
				this.currentState.UpdateState();
			}

			// Forwards the Android back key to the ad SDK.
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				HeyzapAds.OnBackPressed();
			}
		}
		#endregion

		/// <summary>
		/// Gets the current state as type given or null if not the type given.
		/// </summary>
		/// <returns>The current state as.</returns>
		/// <typeparam name="T">States</typeparam>
		public T GetCurrentStateAs<T>() where T : StateBehaviour
		{
			return this.currentState as T;
		}
		
		/// <summary>
		/// Determines if current state is as type given as type T.
		/// </summary>
		/// <returns><c>true</c> if this instance is state specified by type; otherwise, <c>false</c>.</returns>
		/// <typeparam name="T">The states.</typeparam>
		public bool CurrentStateIs<T>() where T : StateBehaviour
		{
			return this.currentState is T;
		}
	
		/// <summary>
		/// Changes to the state with the given name.
		/// </summary>
		/// <param name="stateName">State name.</param>
		public void ChangeStateTo(string stateName, OnStateChanged onStateChanged = null)
		{
			StateBehaviour nextState;
			
			if (!this.stateNamesToStates.TryGetValue(stateName, out nextState))
			{
				// Unknown names are ignored with a warning and nothing is queued.
				Debug.LogWarning("State " + stateName + " isn't defined!");
				return;
			}

			// Changes are deferred to the next Update rather than applied mid-call.
			this.stateChangesInfos.Enqueue(new StateChangeInfo{ nextState = nextState, onNextStateProcessed = onStateChanged });
		}

		private void ProcessNextState(StateChangeInfo info)
		{
			if (this.currentState != null)
			{
				// The old state finishes before being deactivated, and the new one is activated
				// before StartState, so each sees its own object active.
				this.currentState.FinishState();
				this.currentState.active = false;
			}
			
			this.currentState = info.nextState;
			info.nextState = null;
			
			this.currentState.active = true;
			this.currentState.StartState();
			
			if (info.onNextStateProcessed != null)
			{
				// Runs after the new state's StartState, so it may queue a further change.
				info.onNextStateProcessed();
				info.onNextStateProcessed = null;
			}
			
			// Each processed state change logs the state's name as a screen view and dispatches at
			// once.
			this.googleAnalitycs.LogScreen(this.currentState.stateName);
			this.googleAnalitycs.DispatchHits();
		}
		
		public delegate void OnStateChanged();
	}
}
