using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
	public class OreCollectedOnUI : MonoBehaviour
	{
		public void Awake()
		{
		}

		private void OnDestroy()
		{
		}

		private void OreCollected(string oreName)
		{
		}

		private void OreRemoved(string oreName)
		{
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
