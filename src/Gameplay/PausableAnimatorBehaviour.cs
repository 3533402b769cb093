/*
 * Keeps a static registry of the Animators of every live instance, added in Awake and removed in
 * OnDestroy. PauseAll disables each enabled one and records it. UnpauseAll re-enables only the
 * recorded ones and clears the record, so animators already off before a pause stay off, and a
 * second PauseAll adds nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay
{
	[RequireComponent(typeof(Animator))]
	public class PausableAnimatorBehaviour : MonoBehaviour
	{
		private Animator animator;

		public PausableAnimatorBehaviour()
		{
		}

		private static List<Animator> pausables = new List<Animator>();
		private static List<Animator> paused = new List<Animator>();

		public static void PauseAll()
		{
			foreach (var pausable in PausableAnimatorBehaviour.pausables)
			{
				if (pausable.enabled)
				{
					pausable.enabled = false;
					PausableAnimatorBehaviour.paused.Add(pausable);
				}
			}
		}

		public static void UnpauseAll()
		{
			foreach (var pausable in PausableAnimatorBehaviour.paused)
				pausable.enabled = true;

			PausableAnimatorBehaviour.paused.Clear();
		}

		void Awake()
		{
			this.animator = this.GetComponent<Animator>();
			PausableAnimatorBehaviour.pausables.Add(this.animator);
		}

		void OnDestroy()
		{
			PausableAnimatorBehaviour.pausables.Remove(this.animator);
			PausableAnimatorBehaviour.paused.Remove(this.animator);
		}
	}
}
