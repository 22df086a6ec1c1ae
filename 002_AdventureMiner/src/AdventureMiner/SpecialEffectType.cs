using System;
using UnityEngine;

namespace AdventureMiner
{
	/// <summary>
	/// Values are powers of two and combine by OR, so Strength|Speed equals 9.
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
		
		Random = 64
	}
}
