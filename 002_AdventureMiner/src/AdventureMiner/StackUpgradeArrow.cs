using UnityEngine;

namespace AdventureMiner
{
	public class StackUpgradeArrow : MonoBehaviour
	{
		[SerializeField] private GameObject arrow;

		private void Awake()
		{
			UpgradeManager.OnMaxCapacityReached += MaxCapacityReached;
			UpgradeManager.OnUpgradeBought += StackUpgraded;
		}

		private void OnDestroy()
		{
			UpgradeManager.OnMaxCapacityReached -= MaxCapacityReached;
			UpgradeManager.OnUpgradeBought -= StackUpgraded;
		}

		/// <summary>
		/// Disables the arrow
		/// </summary>
		private void MaxCapacityReached()
		{
			arrow.SetActive(false);
		}

		/// <summary>
		/// Deactivates the arrow if the player has bought a stack upgrade
		/// </summary>
		/// <param name="data"></param>
		private void StackUpgraded(UpgradeData data)
		{
			if (data.upgradeType == UpgradeType.Stack) arrow.SetActive(false);
		}
	}
}
