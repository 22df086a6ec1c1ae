/*
 * Next gives success haptics, hides this menu, then loads the scene after the current one in build
 * order.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;

namespace SytaVex
{
	public class MenuWin : AMenu
	{
		public Button bNext;

		// Next loads the following level
		private void Start()
		{
			bNext.onClick.AddListener(() =>
			{
				MMVibrationManager.Haptic(HapticTypes.Success);
				Hide();
				// For example, from build index 2 this loads build index 3.
				UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1);
			});
		}
	}
}
