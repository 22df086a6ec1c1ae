using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;

namespace SytaVex
{
	public class MenuLose : AMenu
	{
		/// <summary>
		/// Set in the Inspector through Unity serialization; null when left unassigned.
		/// </summary>
		public Button bRetry;

		private void Start()
		{
		}

		public MenuLose()
		{
		}
	}
}
