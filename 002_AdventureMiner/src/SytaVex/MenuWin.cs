using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;

namespace SytaVex
{
	public class MenuWin : AMenu
	{
		/// <summary>
		/// Set in the Inspector through Unity serialization; null when left unassigned.
		/// </summary>
		public Button bNext;

		private void Start()
		{
		}

		public MenuWin()
		{
		}
	}
}
