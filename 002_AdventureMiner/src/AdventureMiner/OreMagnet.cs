/*
 * Pulls ores in: when a collider tagged MagnetAttract enters this trigger, the OreCollector on it
 * or a parent goes to TopUpgradeManager.AbsorbOre.
 */
using UnityEngine;

namespace AdventureMiner
{
	public class OreMagnet : MonoBehaviour
	{
		// Share of ores the magnet brings in.
		public double Foods = 1;

		public bool MagnetActive => gameObject.activeInHierarchy;

		private void OnTriggerEnter(Collider other)
		{
			if (!other.CompareTag("MagnetAttract")) return;

			OreCollector collector = other.GetComponentInParent<OreCollector>();
			
			// Tagged colliders with no OreCollector above them are ignored.
			if(collector)
				TopUpgradeManager.AbsorbOre(collector, 2f);
		}
	}
}
