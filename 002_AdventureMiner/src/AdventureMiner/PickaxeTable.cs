/*
 * Holds pickaxe upgrade levels and derives each level's price and damage. Past the last listed
 * upgrade, both keep growing by repeated multipliers. An upgrade's cost is the next level's price,
 * and SetData overwrites one listed level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
	[CreateAssetMenu(menuName = "GameData/Tables/PickaxeTable", fileName = "PickaxeTable", order = 1)]
	public class PickaxeTable : ScriptableObject
	{
		public float priceInfiniteMultiplier;
		public float damageInfiniteMultiplier;
		public List<PickaxeUpgradeDefinition> upgrades;

		// By level, the price to upgrade from it and its damage
		public TableColumn<int> prices => new TableColumn<int>(upgrades.Count, level => (int)GetUpgradeCost(level));
		public TableColumn<double> values => new TableColumn<double>(upgrades.Count, GetLevelDamage);

		public double GetUpgradeCost(int currentLevel) => GetLevelPrice(currentLevel + 1);

		// The price to upgrade from the level just reached
		public double GetValue(int step, int currentLevel) => GetUpgradeCost(currentLevel);

		public double GetLevelPrice(int currentLevel)
		{
			// Level 0 costs nothing. From the last listed level on, the multiplier applies once
			// per level beyond it; for example, with 5 upgrades, level 7 costs upgrades[4].price
			// times the multiplier cubed.
			double price = currentLevel == 0 ? 0 : upgrades[Mathf.Min(currentLevel, upgrades.Count - 1)].price;

			if (currentLevel + 1 >= upgrades.Count)
			{
				int infiniteExtraLevels = currentLevel - upgrades.Count + 1;
				for (int i = 0; i < infiniteExtraLevels; i++)
				{
					price *= priceInfiniteMultiplier;
				}
			}

			return price;
		}

		public double GetLevelDamage(int currentLevel)
		{
			// Past the list, the last damage grows the same way: with 5 upgrades, level 6 gives
			// upgrades[4].damage times damageInfiniteMultiplier squared.
			int upgradeToGetDamageFrom = currentLevel >= upgrades.Count ? upgrades.Count - 1 : currentLevel;

			double upgradeDamage = upgrades[upgradeToGetDamageFrom].damage;

			if (currentLevel + 1 >= upgrades.Count)
			{
				int infiniteExtraLevels = currentLevel - upgrades.Count + 1;
				for (int i = 0; i < infiniteExtraLevels; i++)
				{
					upgradeDamage *= damageInfiniteMultiplier;
				}
			}

			return upgradeDamage;
		}
		
		public void SetData(int level, double price, double damage)
		{
			upgrades[level].price = price;
			upgrades[level].damage = damage;
		}
	}
}
