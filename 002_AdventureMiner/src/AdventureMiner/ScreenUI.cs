using System;
using UnityEngine;

namespace AdventureMiner
{
	public class ScreenUI : MonoBehaviour
	{
		protected virtual void Hide()
		{
		}

		public virtual void Show()
		{
		}

		public static Action OnMustHideOpenScreens;

		protected bool isOpen;
	}
}
