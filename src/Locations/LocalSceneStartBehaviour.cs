using System.Collections;
using UnityEngine;

namespace Locations
{
	public class LocalSceneStartBehaviour : MonoBehaviour
	{
		private void Awake()
		{
			// Loaded additively so this scene's location stays alongside the main scene's objects.
			Application.LoadLevelAdditiveAsync("mainScene");
			StartCoroutine(InitializeLocationAfterMainSceneIsLoaded());
		}

		IEnumerator InitializeLocationAfterMainSceneIsLoaded()
		{
			// Waits out the additive load so the player and LocationBehaviour exist first.
			while(Application.isLoadingLevel)
				yield return null;
			LocationBehaviour behaviour = FindObjectOfType<LocationBehaviour>();
			if (behaviour == null)
			{
				Debug.LogError("There's no LocationBehaviour on scene!");
				yield break;
			}
			// The player's initialization needs the Gameplay state current, as when started from the title screen.
			MonoBehaviourSingleton<GameUI.States.StateMachine>.get.ChangeStateTo("Gameplay", behaviour.Initialize);
		}
	}
}
