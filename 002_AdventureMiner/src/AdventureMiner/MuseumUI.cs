/*
 * Shows the museum as a row of pages, one per child of interactionRoot, that slide sideways by a
 * fixed distance as the left and right buttons step currentPage. On each Show, every page's pieces
 * get the active or inactive material according to whether their fossil is unlocked, and the
 * buttons are enabled to match the current page. Found fossils are counted through
 * AddFossilToCollect. CheckFossilCollection turns that count into a reward window, and
 * ReceiveReward pays rewardValue in coins and closes the window. Closing the museum hides the
 * screen and raises the static OnHide event.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
	public class MuseumUI : ScreenUI
	{
		// Each page is named after its collection
		private string currentCollection
		{
			get
			{
				return interactionRoot.GetChild(currentPage).name;
			}
		}

		public bool ShowDirectionArrow { get; set; }

		private int fossilsToCollect;

		public void ReceiveReward()
		{
			Cash.AddCoins(rewardValue);
			coinExplosionFX.Play();
			rewardWindow.SetActive(false);
		}

		// A found fossil waits to be counted in the museum
		public void AddFossilToCollect()
		{
			fossilsToCollect++;
		}

		// Counted fossils show their reward
		public void CheckFossilCollection()
		{
			if (fossilsToCollect <= 0)
				return;
			// Example: rewardValue 50 and 3 fossils show 150. rewardValue then holds 150 for
			// ReceiveReward, and the count starts again from 0.
			rewardText.text = (rewardValue * fossilsToCollect).ToString();
			rewardValue *= fossilsToCollect;
			fossilsToCollect = 0;
			rewardWindow.SetActive(true);
		}

		private void Awake()
		{
			// The page count is read once here, so the buttons do not count pages added under
			// interactionRoot later.
			quantityOfPages = interactionRoot.childCount;
			leftButton.onClick.AddListener(MoveLeft);
			rightButton.onClick.AddListener(MoveRight);
			backButton.onClick.AddListener(CloseMuseum);
		}

		private void MoveLeft()
		{
			if (currentPage <= 0)
				return;
			// Going back a page slides the content right (direction 1). At page 0 nothing happens.
			currentPage--;
			StartCoroutine(MovePage(1));
		}

		private void MoveRight()
		{
			if (currentPage >= quantityOfPages - 1)
				return;
			// Example: with distance 800 at page 0, moving right sets page 1 and shifts the
			// content 800 units to the left.
			currentPage++;
			StartCoroutine(MovePage(-1));
		}

		private void UpdateButtons()
		{
			leftButton.interactable = currentPage > 0;
			rightButton.interactable = currentPage < quantityOfPages - 1;
		}

		// Slides the pages by one page's distance in the given direction, in real time
		private IEnumerator MovePage(int direction)
		{
			UpdateButtons();
			Vector2 from = interactionRoot.anchoredPosition, to = from + Vector2.right * distance * direction;
			// Unscaled time keeps the slide running while Show(true, ...) has set timeScale to 0.
			// The assignment after the loop lands exactly on the target, whatever the last frame's
			// step was.
			for (float t = 0f; t < pageMoveTime; t += Time.unscaledDeltaTime)
			{
				interactionRoot.anchoredPosition = Vector2.Lerp(from, to, t / pageMoveTime);
				yield return null;
			}
			interactionRoot.anchoredPosition = to;
		}

		// The page's pieces of the collection show their active material once collected, else the inactive one
		private void RevealFossil(Transform page, string collection)
		{
			foreach (MuseumPiece piece in museumPieces)
			{
				if (piece.fossilReference.collection != collection)
					continue;
				// The ?? operator binds before ?:, so a locked piece uses its own inactive
				// material and falls back to the shared one only when that is null.
				Material material = piece.fossilReference.IsUnlocked ? piece.activeMaterial : piece.inactiveMaterial ?? inactiveMaterial;
				// Only renderers under this page change, so a piece spread over several pages is
				// painted once per page by CheckVisibilityFossils.
				foreach (Renderer renderer in piece.objRenderers)
					if (renderer.transform.IsChildOf(page))
						renderer.sharedMaterials = SetAllMaterials(renderer.sharedMaterials, material);
			}
		}

		// A dug fossil unlocks the pieces of its collection that show its icon, which opens the museum
		public void UnlockFossil(string collection, Sprite icon, Transform fossil)
		{
			foreach (MuseumPiece piece in museumPieces)
				if (piece.fossilReference.collection == collection && piece.fossilReference.fossilIcon == icon)
					piece.fossilReference.UnLock();
		}

		private void CloseMuseum()
		{
			Hide();
			OnHide?.Invoke();
		}

		private void CheckVisibilityFossils()
		{
			foreach (Transform page in interactionRoot)
				RevealFossil(page, page.name);
		}

		private Material[] SetAllMaterials(Material[] materials, Material matToUse)
		{
			// A new array of the same length lets every submesh slot take the one material once it
			// is assigned back to sharedMaterials.
			Material[] set = new Material[materials.Length];
			for (int i = 0; i < set.Length; i++)
				set[i] = matToUse;
			return set;
		}

		public override void Show()
		{
			base.Show();
			ShowDirectionArrow = false;
			// Materials are refreshed on every show, so fossils unlocked while the museum was
			// closed appear when it opens.
			CheckVisibilityFossils();
			UpdateButtons();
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
		private MuseumPiece[] museumPieces;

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
