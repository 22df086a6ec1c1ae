/*
 * Shows one running total of all ores the miner holds, following the static Miner events. Removal
 * is clamped, so the count never drops below zero.
 */
using UnityEngine;

namespace AdventureMiner
{
	public class SimpleOreCollectedOnUI : MonoBehaviour
	{
		public void Awake()
		{
			Miner.OnOreCollected += OreCollected;
			Miner.OnOreRemoved += OreRemoved;
			initialized = true;
		}

		private void OnDestroy()
		{
			Miner.OnOreCollected -= OreCollected;
			Miner.OnOreRemoved -= OreRemoved;
		}

		// One view counts every ore
		private void OreCollected(string oreName)
		{
			oreView.quantityText.text = (++oreQuantity).ToString();
		}

		private void OreRemoved(string oreName)
		{
			oreQuantity = Mathf.Max(0, oreQuantity - 1);
			oreView.quantityText.text = oreQuantity.ToString();
		}

		[SerializeField]
		private OreCollectedView oreView;

		private bool initialized;

		private int oreQuantity;
	}
}
