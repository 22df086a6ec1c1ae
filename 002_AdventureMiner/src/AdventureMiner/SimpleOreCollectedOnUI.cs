using UnityEngine;

namespace AdventureMiner
{
	public class SimpleOreCollectedOnUI : MonoBehaviour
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
		private OreCollectedView oreView;

		private bool initialized;

		private int oreQuantity;
	}
}
