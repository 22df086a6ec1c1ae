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

		private void Start()
		{
		}

		public void Update()
		{
		}

		private void LateUpdate()
		{
		}

		public MenuHome()
		{
		}
	}
}
