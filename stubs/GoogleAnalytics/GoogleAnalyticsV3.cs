// Stand-in for the Google Analytics V3 Unity plugin: nothing is sent; dispatched screens are printed and kept in a
// list that a test can read.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The analytics plugin's behaviour, given to the StateMachine.</summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
	/// <summary>Test hook: every screen dispatched so far, in order.</summary>
	public List<string> dispatchedScreens = new List<string>();

	private List<string> pendingScreens = new List<string>();

	public void StartSession()
	{
		Debug.Log("[Analytics] session started");
	}

	public void LogScreen(string title)
	{
		this.pendingScreens.Add(title);
	}

	/// <summary>Prints the screens logged since the last dispatch and keeps them.</summary>
	public void DispatchHits()
	{
		foreach (string screen in this.pendingScreens)
		{
			Debug.Log("[Analytics] screen: " + screen);
			this.dispatchedScreens.Add(screen);
		}

		this.pendingScreens.Clear();
	}
}
