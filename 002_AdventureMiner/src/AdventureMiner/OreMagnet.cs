using UnityEngine;

namespace AdventureMiner
{
	public class OreMagnet : MonoBehaviour
	{
		private void OnTriggerEnter(Collider other)
		{
			if (!other.CompareTag("MagnetAttract")) return;

			OreCollector collector = other.GetComponentInParent<OreCollector>();
			
			if(collector)
				TopUpgradeManager.AbsorbOre(collector, 2f);
		}
	}
}
