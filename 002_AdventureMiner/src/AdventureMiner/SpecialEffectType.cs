/*
 * Names special effects as bit flags, so several can be held in one value.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
	/// <summary>
	/// Each base member is its own power of two, so Strength | Speed gives 9, and None (0) means no
	/// effect.
	/// </summary>
	[Flags]
	public enum SpecialEffectType
	{
		None = 0,
		
		Strength = 1,
		
		Reach = 2,
		
		DoubleOres = 4,
		
		Speed = 8,
		
		Magnet = 16,
		
		Money = 32,
		
		Random = 64,

		/// <summary>
		/// Other names of the same effects.
		/// </summary>
		Damage = Strength,
		StrengthBoost = Strength,
		ReachBoost = Reach,
		ExtraGold = DoubleOres,
		DoubleOresBoost = DoubleOres,
		Velocity = Speed,
		SpeedBoost = Speed,
		MagnetBoost = Magnet,
		Coins = Money,
		RandomBoost = Random
	}
}
