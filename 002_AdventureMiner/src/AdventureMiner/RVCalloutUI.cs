using System;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
	public class RVCalloutUI : MonoBehaviour
	{
		public void Setup(SpecialEffectType type, Sprite icon, int time)
		{
		}

		private void Update()
		{
		}

		public void ButtonClicked()
		{
		}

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
