using UnityEngine;

namespace Common.Behaviours.Reactors
{
	/// <summary>
	/// Reacts to a shot by setting a trigger on an animator.
	/// </summary>
	public class AnimatorTriggerReactor : AbstractReactor
	{
		/// <summary>
		/// The animator to trigger.
		/// </summary>
		public Animator animator;

		/// <summary>
		/// The trigger's name.
		/// </summary>
		public string triggerName;

		public override void React()
		{
			this.animator.SetTrigger(this.triggerName);
		}
	}
}
