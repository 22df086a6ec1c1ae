/*
 * Doubles ores from every mining block through a shared static flag, equipping the ExtraGold bonus
 * and telling the miner.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;

namespace AdventureMiner
{
	public class Building_DoubleOresBoost : Building_Boost
	{
		[SerializeField] int buffTime = 300;
		
		/// <summary>
		/// Every hit spits two ores for the buff's time.
		/// </summary>
		public override void GiveBoost()
		{
			MMVibrationManager.Haptic(HapticTypes.Success);
			EquippedBonusesManager.Equip(SpecialEffectType.ExtraGold, buffTime);
			MiningBlock.DoubleOres = true;
			miner.ChangeDoubleOresForTime(buffTime);
			// Invoke counts seconds, so the default 300 ends the boost after five minutes.
			Invoke(nameof(EndBoost), buffTime);
		}

		private void EndBoost()
		{
			MiningBlock.DoubleOres = false;
		}
	}
}
