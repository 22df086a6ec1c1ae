using System;
using UnityEngine;

namespace AdventureMiner
{
	[Serializable]
	public class SpecialEffectAndObject
	{
		/// <summary>
		/// SpecialEffectType is a flags enum, so one entry can hold combined effects.
		/// </summary>
		public SpecialEffectType SpecialEffectType;
		
		public GameObject ReferencedObject;

		/// <summary>
		/// The pickaxe the entry shows is the entry itself, by its effect.
		/// </summary>
		public SpecialEffectAndObject Pickaxe => this;
	}
}
