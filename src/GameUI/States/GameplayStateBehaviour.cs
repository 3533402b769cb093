using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Gameplay;
using Gameplay.Player;
using Heyzap;
using Audio;

namespace GameUI.States
{
	/// <summary>
	/// The state which resembles the playing mode state, where the player can play the game.
	/// </summary>
	public class GameplayStateBehaviour : StateBehaviour
	{
		/// <summary>
		/// Sprite to tell a ammo is available. Used in ammo indicators' image component.
		/// </summary>
		public Sprite ammoOnSprite;

		/// <summary>
		/// Sprite to tell a ammo is not available. Used in ammo indicators' image component.
		/// </summary>
		public Sprite ammoOffSprite;

		/// <summary>
		/// The ammos indicators, side by side.
		/// </summary>
		public Image[] ammoUIGameObjects;
		
		/// <summary>
		/// Points of the player text.
		/// </summary>
		public Text pointsText;

		/// <summary>
		/// Animator to control the points text feel and look.
		/// </summary>
		public Animator pointsTextAnimator;

		/// <summary>
		/// The pause button.
		/// </summary>
		public Button pauseButton;

		/// <summary>
		/// Transforms to move up when a banner ad is above them.
		/// </summary>
		public RectTransform[] transformsToMoveUpWhenBanner;

		/// <summary>
		/// Main canvas of gameplay.
		/// </summary>
		public Canvas mainCanvas;

		/// <summary>
		/// The UI game object that shows easter egg.
		/// </summary>
		public GameObject easterBlood;

		/// <summary>
		/// The points necessary to tell player there is a easter egg.
		/// </summary>
		public uint easterCount = 666;

		/// <summary>
		/// Image used to sprite a contextual popup.
		/// </summary>
		public Image popupImage;

		/// <summary>
		/// Animator used to anim contextual popups.
		/// </summary>
		public Animator popupAnimator;
		
		/// <summary>
		/// The infos to use when a popup is shown.
		/// </summary>
		public List<ContextualPopupInfo> popupInfos = new List<ContextualPopupInfo>();

		/// <summary>
		/// The rects blocking shooting. Player can't shoot over them, useful for UI controls.
		/// </summary>
		public RectTransform[] rectsBlockingShooting;
		
		/// <summary>
		/// The crosspromo pivot.
		/// </summary>
		public RectTransform crosspromoPivot;

		/// <summary>
		/// The last banner height, in canvas units.
		/// </summary>
		private float lastBannerHeight;
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="GameUI.States.GameplayStateBehaviour"/> is visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public bool visible
		{
			get
			{
				return this.gameObject.activeSelf;
			}
			set
			{
				this.gameObject.SetActive(value);
			}
		}

		#region Unity Callbacks
		void Awake()
		{
			pauseButton.onClick.AddListener(this.OnClickPause);
			// A quarter-speed animator plays the points text animations slowly.
			pointsTextAnimator.speed = 0.25f;
			easterBlood.SetActive(false);
		}
		#endregion

		public override void StartState()
		{
			easterBlood.SetActive(false);
			// Unpauses time on entry; FinishState pauses it again, so time only runs while this
			// state is current.
			MonoBehaviourSingleton<TimeManagerBehaviour>.get.pause = false;

			// The banner is removed again in FinishState, so it is only requested while gameplay
			// is shown.
			HeyzapHelper.ShowBannerAndTryAgainIfErrorForState("gameplay");

			// Gameplay plays the camera audio at 0.5; the title screen and FinishState set it back
			// to 0.25.
			MonoBehaviourSingleton<PlayerBehaviour>.get.cameraModifiers.GetComponent<AudioSource>().volume = 0.5f;
			Common.Managers.Manager.Get<Common.Crosspromo.CrosspromoManager>().TryToShowIconAt(this.crosspromoPivot);
		}
		
		public override void UpdateState()
		{
			// Polled every frame because the banner can appear, resize or vanish at any time.
			this.AdjustTransformsPositionAccordingToBannerHeight();
		}

		/// <summary>
		/// Adjusts all transforms position according to banner height.
		/// </summary>
		private void AdjustTransformsPositionAccordingToBannerHeight()
		{
			bool needsToForceRefresh = false;
			Rect bannerDimensions = new Rect();

			if (HZBannerAd.GetCurrentBannerDimensions(out bannerDimensions))
			{
				// The stored height is in canvas units but is compared to raw pixels, so with a
				// scale factor other than 1 this refreshes each frame the banner is present.
				if (this.lastBannerHeight != bannerDimensions.height)
				{
					// Pixels to canvas units: a 100 px banner at scale factor 2 gives 50.
					this.lastBannerHeight = bannerDimensions.height / this.mainCanvas.scaleFactor;
					needsToForceRefresh = true;
				}
			}
			else
			{
				// Resets the offset only once when the banner disappears, not every frame.
				if (this.lastBannerHeight > 0)
				{
					this.lastBannerHeight = 0;
					needsToForceRefresh = true;
				}
			}

			if (needsToForceRefresh)
			{
				foreach (RectTransform rect in this.transformsToMoveUpWhenBanner)
				{
					// Each rect's anchored position is replaced outright, not added to, so any
					// other offset on these rects is lost.
					rect.anchoredPosition = Vector2.up * this.lastBannerHeight;
				}
			}
		}
		
		public override void FinishState()
		{
			// Stops any pending popup hide as well, so a popup shown at exit is not hidden by its
			// coroutine.
			this.StopAllCoroutines();

			MonoBehaviourSingleton<TimeManagerBehaviour>.get.pause = true;

			HeyzapHelper.RemoveBanner();
			
			MonoBehaviourSingleton<PlayerBehaviour>.get.cameraModifiers.GetComponent<AudioSource>().volume = 0.25f;
		}

		/// <summary>
		/// Sets the ammo indicator.
		/// </summary>
		/// <param name="ammo">Ammo.</param>
		public void SetAmmo(uint ammo)
		{
			for (int i = 0 ; i < this.ammoUIGameObjects.Length ; i++)
			{
				// Indicators below the ammo count show as on; ammo 2 with 5 indicators lights
				// indices 0 and 1.
				this.ammoUIGameObjects[i].sprite = (i >= ammo) ? this.ammoOffSprite : this.ammoOnSprite;
			}
		}

		/// <summary>
		/// Sets the duck count.
		/// </summary>
		/// <param name="duckCount">Duck count.</param>
		public void SetDuckCount(uint duckCount)
		{
			this.pointsText.text = duckCount.ToString();

			// Only an exact match triggers; skipping past the count shows nothing.
			if (duckCount == this.easterCount)
			{
				this.easterBlood.SetActive(true);
				this.easterBlood.GetComponent<AudioSource>().Play();
			}
		}
		
		/// <summary>
		/// Checks if point is over a place to shoot.
		/// </summary>
		/// <returns><c>true</c>, if can shoot, <c>false</c> otherwise.</returns>
		/// <param name="pointOnScreen">Point on screen.</param>
		public bool CheckIfCanShootOver(Vector2 pointOnScreen)
		{
			foreach (RectTransform transform in this.rectsBlockingShooting)
			{
				// The point is converted into each rect's local space so rect.Contains works for
				// any rect placement.
				Vector2 pointOnTransform = transform.InverseTransformPoint(pointOnScreen);

				if (transform.rect.Contains(pointOnTransform))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Bumps the points text.
		/// </summary>
		public void BumpPointsText()
		{
			pointsTextAnimator.SetTrigger("Bump");
		}

		/// <summary>
		/// Shows the contextual popup.
		/// </summary>
		/// <param name="popupName">Popup name.</param>
		public void ShowContextualPopup(string popupName)
		{
			foreach (ContextualPopupInfo info in this.popupInfos)
			{
				if (info.popupName == popupName)
				{
					this.popupImage.sprite = info.sprite;
					this.popupAnimator.SetTrigger("Show");
					// Cancels a previous popup's hide timer so it cannot hide this newer popup
					// early.
					this.StopAllCoroutines();
					this.StartCoroutine(this.HidePopupCoroutine(info.duration));
					break;
				}
			}
		}

		/// <summary>
		/// Sets the ammo visible.
		/// </summary>
		/// <param name="value">Value.</param>
		public void SetAmmoVisible(bool value)
		{
			for (int i = 0 ; i < this.ammoUIGameObjects.Length ; i++)
			{
				this.ammoUIGameObjects[i].enabled = value;
			}
		}
		
		private IEnumerator HidePopupCoroutine(float duration)
		{
			yield return new WaitForSeconds(duration);
			this.popupAnimator.SetTrigger("Hide");
		}

		private void OnClickPause()
		{
			// Ignores clicks that arrive while this state's object is inactive.
			if (this.active)
			{
				MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Pause");
			}
		}
		
		/// <summary>
		/// Contextual popup info.
		/// </summary>
		[System.Serializable]
		public class ContextualPopupInfo
		{
			public string popupName;
			public Sprite sprite;
			public float duration;
		}
	}
}
