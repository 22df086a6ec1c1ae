using System;

namespace AdventureMiner
{
	public class TapToPlay : ScreenUI
	{
		private void Awake()
		{
			JoystickInputManager.onPointerDown += HandleTap;
		}

		private void OnDestroy()
		{
			JoystickInputManager.onPointerDown -= HandleTap;
		}

		public override void Show()
		{
			base.Show();
			waitingForTap = true;
		}

		protected override void Hide()
		{
			base.Hide();
			waitingForTap = false;
		}

		// The first touch of the stick starts the game
		private void HandleTap()
		{
			if (!waitingForTap)
				return;
			Hide();
			OnTapped?.Invoke();
		}

		public static Action OnTapped;

		// The overlay shown at start waits for the first touch
		private bool waitingForTap = true;
	}
}
