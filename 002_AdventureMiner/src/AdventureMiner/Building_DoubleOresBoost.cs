using UnityEngine;
using MoreMountains.NiceVibrations;

namespace AdventureMiner
{
	public class Building_DoubleOresBoost : Building_Boost
	{
		[SerializeField] int buffTime = 300;
		
		public override void GiveBoost()
		{
		}
	}
}
