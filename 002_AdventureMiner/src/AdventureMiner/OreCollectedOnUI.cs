/*
 * Keeps a count for each ore the miner holds, fed by the static Miner collected and removed
 * events. It subscribes to them in Awake and leaves them in OnDestroy. Each ore name gets one
 * view, made from the prefab the first time that ore is collected and placed in a column below
 * startPosition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
	public class OreCollectedOnUI : MonoBehaviour
	{
		public void Awake()
		{
			oreQuantityTracker = new Dictionary<string, int>();
			oreViews = new Dictionary<string, OreCollectedView>();
			Miner.OnOreCollected += OreCollected;
			Miner.OnOreRemoved += OreRemoved;
			initialized = true;
		}

		private void OnDestroy()
		{
			Miner.OnOreCollected -= OreCollected;
			Miner.OnOreRemoved -= OreRemoved;
		}

		// Each ore type gets a view below the last, with its sprite and count
		private void OreCollected(string oreName)
		{
			// TryGetValue leaves quantity at 0 for a new ore, so the first collection stores 1.
			oreQuantityTracker.TryGetValue(oreName, out int quantity);
			oreQuantityTracker[oreName] = ++quantity;
			if (!oreViews.TryGetValue(oreName, out OreCollectedView view))
			{
				view = Instantiate(oreCountHudPrefab, startPosition.parent).GetComponent<OreCollectedView>();
				// The offset uses how many views exist: the third ore type is placed distance*2
				// below startPosition.
				view.GetComponent<RectTransform>().anchoredPosition = startPosition.anchoredPosition + Vector2.down * distance * oreViews.Count;
				view.oreImage.sprite = oreTable.definitionsDictionary[oreName].hudSprite;
				oreViews[oreName] = view;
			}
			view.gameObject.SetActive(true);
			view.quantityText.text = quantity.ToString();
		}

		private void OreRemoved(string oreName)
		{
			if (!oreQuantityTracker.TryGetValue(oreName, out int quantity) || quantity == 0)
				return;
			oreQuantityTracker[oreName] = --quantity;
			oreViews[oreName].quantityText.text = quantity.ToString();
			// A view at zero is hidden but kept, so its slot stays reserved and it reappears in
			// place.
			oreViews[oreName].gameObject.SetActive(quantity > 0);
		}

		[SerializeField]
		private OreTable oreTable;

		[SerializeField]
		private GameObject oreCountHudPrefab;

		[SerializeField]
		private float distance;

		[SerializeField]
		private RectTransform startPosition;

		private Dictionary<string, int> oreQuantityTracker;

		private Dictionary<string, OreCollectedView> oreViews;

		private bool initialized;
	}
}
