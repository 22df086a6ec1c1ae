using UnityEngine;
using MoreMountains.NiceVibrations;
using UnityEngine.UI;

namespace SytaVex
{
	public class MenuHome : AMenu
	{
		/// <summary>
		/// Unity serializes public fields, so this button is wired in the Inspector and stays null
		/// if left unassigned.
		/// </summary>
		public Button bPlay;

		public Button bSetting;

		public Button bRemoveAds;

		// Play opens the game menu; removing ads is a purchase, so its button goes only once bought
		private void Start()
		{
			bPlay.onClick.AddListener(() =>
			{
				MMVibrationManager.Haptic(HapticTypes.Selection);
				Hide();
				FindObjectOfType<MenuGame>(true).Display();
			});
			bSetting.onClick.AddListener(() => MMVibrationManager.Haptic(HapticTypes.Selection));
			bRemoveAds.onClick.AddListener(() => EasyAds.Instance.RemoveAds(() => bRemoveAds.gameObject.SetActive(false)));
		}

		public void Update()
		{
		}

		private void LateUpdate()
		{
		}
	}
}
