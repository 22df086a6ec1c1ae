/*
 * Shows a timed callout for one special effect. Setup stores the effect, icon and duration,
 * restarts the countdown and shows the object, and a click passes the callout to
 * OnRVCalloutClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
	public class RVCalloutUI : MonoBehaviour
	{
		public void Setup(SpecialEffectType type, Sprite icon, int time)
		{
			effectType = type;
			buffIcon.sprite = icon;
			this.time = time;
			startTime = Time.time;
			timerImage.fillAmount = 1f;
			gameObject.SetActive(true);
			// Clearing the listeners first keeps a reused callout from raising its event more than
			// once per click.
			rvButton.onClick.RemoveAllListeners();
			rvButton.onClick.AddListener(ButtonClicked);
		}

		// The timer runs down over the callout's time; then the callout goes.
		private void Update()
		{
			// Example: time 10 with 4 seconds gone gives a fill of 0.6. Time.time is scaled, so
			// the countdown stops while timeScale is 0.
			timerImage.fillAmount = 1f - (Time.time - startTime) / time;
			if (timerImage.fillAmount <= 0f)
				gameObject.SetActive(false);
		}

		public void ButtonClicked()
		{
			OnRVCalloutClicked?.Invoke(this);
		}

		public void ResetPosition()
		{
			rectBuff.localScale = Vector3.one;
			rectBuff.anchoredPosition = Vector2.zero;
		}

		public BuffIconHUD buffIconHUD;

		public RectTransform rectBuff;

		public float scaleMultiplier = 2f;

		public Action<RVCalloutUI> OnRVCalloutClicked;

		[HideInInspector]
		public SpecialEffectType effectType;

		[SerializeField]
		private Image timerImage;

		[SerializeField]
		private Image buffIcon;

		[SerializeField]
		private Button rvButton;

		private int time;

		private float startTime;

		public Action RewardedSeen;
	}
}
