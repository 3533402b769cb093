/*
 * Keeps every vignette image on one shared color and opacity. SetColor replaces the RGB and keeps
 * the current alpha, while SetOpacity replaces the alpha and keeps the current RGB. Both read the
 * first image as the source, so the array needs at least one element.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
	/// <summary>
	/// Vignetting controller behaviour.
	/// </summary>
	public class VignettingControllerBehaviour : MonoBehaviourSingleton<VignettingControllerBehaviour>
	{
		/// <summary>
		/// Baseline opacity, applied in Awake and used by angry animals as the low end of their
		/// vignette ramp.
		/// </summary>
		public const float OPACITY_NORMAL = 0.6F;

		public Image[] vignetteImages;

		#region Unity Callbacks
		void Awake()
		{
			this.SetOpacity(OPACITY_NORMAL);
		}
		#endregion

		/// <summary>
		/// Sets the color.
		/// </summary>
		/// <param name="color">Color.</param>
		public void SetColor(Color color)
		{
			// The alpha comes from the first image, so a color change never alters the current
			// opacity.
			Color colorWithOpacity = new Color(color.r, color.g, color.b, this.vignetteImages[0].color.a);

			foreach (Image vignetteImage in this.vignetteImages)
			{
				vignetteImage.color = colorWithOpacity;
			}
		}

		/// <summary>
		/// Sets the opacity.
		/// </summary>
		/// <param name="value">Value.</param>
		public void SetOpacity(float value)
		{
			Color colorWithOpacity = new Color(this.vignetteImages[0].color.r, this.vignetteImages[0].color.g, this.vignetteImages[0].color.b, value);
			
			foreach (Image vignetteImage in this.vignetteImages)
			{
				vignetteImage.color = colorWithOpacity;
			}
		}
	}
}
