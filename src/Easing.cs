using UnityEngine;

/// <summary>
/// Easing functions over a duration.
/// </summary>
public static class Easing
{
	/// <summary>
	/// The easing curves.
	/// </summary>
	public enum EasingType
	{
		/// <summary>Fast start, slow end (quadratic).</summary>
		EASE_OUT,
		/// <summary>Slow start and end (quadratic).</summary>
		EASE_IN_OUT
	}

	/// <summary>
	/// Eased progress from 0 at time 0 to exactly 1 once time reaches duration.
	/// </summary>
	/// <param name="type">Easing curve.</param>
	/// <param name="time">Time since the start.</param>
	/// <param name="duration">Whole duration.</param>
	public static float ease(EasingType type, float time, float duration)
	{
		if (time >= duration)
		{
			return 1.0f;
		}

		float t = Mathf.Clamp01(time / duration);

		switch (type)
		{
		case EasingType.EASE_IN_OUT:
			return (t < 0.5f) ? 2.0f * t * t : 1.0f - 2.0f * (1.0f - t) * (1.0f - t);

		default:
			return 1.0f - (1.0f - t) * (1.0f - t);
		}
	}
}
