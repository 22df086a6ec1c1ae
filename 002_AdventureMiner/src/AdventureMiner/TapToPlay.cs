using System;

namespace AdventureMiner
{
	public class TapToPlay : ScreenUI
	{
		private void Awake()
		{
		}

		private void OnDestroy()
		{
		}

		public override void Show()
		{
		}

		protected override void Hide()
		{
		}

		private void HandleTap()
		{
		}

		public static Action OnTapped;

		private bool waitingForTap;
	}
}
