using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
	public class MuseumUI : ScreenUI
	{
		private string currentCollection
		{
			get
			{
				return null;
			}
		}

		public void ReceiveReward()
		{
		}

		private void Awake()
		{
		}

		private void MoveLeft()
		{
		}

		private void MoveRight()
		{
		}

		private void UpdateButtons()
		{
		}

		private IEnumerator MovePage(int direction)
		{
			return null;
		}

		private void RevealFossil(Transform page, string collection)
		{
		}

		private void CloseMuseum()
		{
		}

		private void CheckVisibilityFossils()
		{
		}

		private Material[] SetAllMaterials(Material[] materials, Material matToUse)
		{
			return null;
		}

		public override void Show()
		{
		}

		public static Action OnHide;

		[SerializeField]
		private TextMeshProUGUI rewardText;

		[SerializeField]
		private int rewardValue;

		[SerializeField]
		private GameObject rewardWindow;

		[SerializeField]
		private Material inactiveMaterial;

		[SerializeField]
		private RectTransform interactionRoot;

		[SerializeField]
		private float distance;

		[SerializeField]
		private float pageMoveTime;

		[SerializeField]
		private ParticleSystem coinExplosionFX;

		[Header("Buttons")]
		[SerializeField]
		private Button leftButton;

		[SerializeField]
		private Button rightButton;

		[SerializeField]
		private Button backButton;

		private int quantityOfPages;

		private int currentPage;
	}
}
