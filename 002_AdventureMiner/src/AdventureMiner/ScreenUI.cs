using System;
using UnityEngine;

namespace AdventureMiner
{
	public class ScreenUI : MonoBehaviour
	{
		protected virtual void Hide()
		{
			gameObject.SetActive(false);
			isOpen = false;
		}

		public virtual void Show()
		{
			Show(false, false, false);
		}

		/// <summary>
		/// Shows the screen as the open one; it may pause the game while it shows.
		/// </summary>
		public void Show(bool pauseTime, bool hideOthers, bool animate)
		{
			if (hideOthers)
				OnMustHideOpenScreens?.Invoke();
			gameObject.SetActive(true);
			isOpen = true;
			if (pauseTime)
				Time.timeScale = 0;
			ScreenUIManager.Instance.Current = this;
		}

		public void HideScreen()
		{
			Hide();
		}

		public bool IsShowing => isOpen;

		protected ScreenUIManager screenManager => ScreenUIManager.Instance;

		public static Action OnMustHideOpenScreens;

		protected bool isOpen;
	}
}
