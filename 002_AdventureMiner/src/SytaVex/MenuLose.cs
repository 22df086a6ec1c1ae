/*
 * Retry gives failure haptics, hides this menu, then reloads the active scene.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;

namespace SytaVex
{
	public class MenuLose : AMenu
	{
		public Button bRetry;

		// Retry loads the level again
		private void Start()
		{
			bRetry.onClick.AddListener(() =>
			{
				MMVibrationManager.Haptic(HapticTypes.Failure);
				Hide();
				// The default Single mode swaps the loaded scene for a fresh copy of itself.
				UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
			});
		}
	}
}
