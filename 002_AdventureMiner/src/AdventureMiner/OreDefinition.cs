/*
 * Serializable per-ore data grouping the ore's prefab, price, HUD sprite and material with its
 * block's prefab, hit points, ore worth, materials and hit effect name.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
	[Serializable]
	public class OreDefinition
	{
		public string name;
		
		public GameObject orePrefab;
		
		public double price;

		public Sprite hudSprite;
		
		public Material oreMaterial;

		public GameObject blockPrefab;

		public double blockHp;
		
		public int blockOreWorth;
		
		public Material blockMaterial;

		public Material rockInsideMaterial;

		public string hitEffectName;
	}
}
