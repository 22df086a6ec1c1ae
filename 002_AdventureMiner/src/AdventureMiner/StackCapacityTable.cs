/*
 * Holds stack-capacity upgrade levels and derives each level's price and capacity, continuing past
 * the last listed upgrade with multipliers. Price grows by one multiplier per extra level.
 * Capacity also gets an inflation multiplier for every full group of stackThresholdForInflation
 * extra levels. It is then capped and floored to an int.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
	[CreateAssetMenu(menuName = "GameData/Tables/StackCapacityTable", fileName = "StackCapacityTable", order = 1)]
	public class StackCapacityTable : ScriptableObject
	{
		public float priceInfiniteMultiplier;
		public float capacityInfiniteMultiplier;
		public int stackThresholdForInflation;
		public float inflationMultiplier;
		public List<StackUpgradeDefinition> upgrades;

		// By level, the price to upgrade from it and its capacity
		public TableColumn<int> prices => new TableColumn<int>(upgrades.Count, level => (int)GetUpgradeCost(level));
		public TableColumn<int> values => new TableColumn<int>(upgrades.Count, GetLevelCapacity);

		public double GetUpgradeCost(int currentLevel) => GetLevelPrice(currentLevel + 1);

		// The price to upgrade from the level just reached
		public double GetValue(int step, int currentLevel) => GetUpgradeCost(currentLevel);

		public double GetLevelPrice(int currentLevel)
		{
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

		public int GetLevelCapacity(int currentLevel)
		{
			int upgradeToGetCapacityFrom = currentLevel >= upgrades.Count ? upgrades.Count - 1 : currentLevel;

			float upgradeCapacity = upgrades[upgradeToGetCapacityFrom].capacity;

			if (currentLevel + 1 >= upgrades.Count)
			{
				int infiniteExtraLevels = currentLevel - upgrades.Count + 1;
				// Each full group applies the capacity and inflation multipliers once, and each
				// leftover level applies the capacity multiplier alone. With a threshold of 5 and
				// 12 extra levels, that is 2 groups and 2 leftovers, so the result is capacity
				// times (capacity × inflation) squared times capacity squared. A threshold of 0
				// throws DivideByZeroException here.
				int stacks = infiniteExtraLevels / stackThresholdForInflation;
				int rest = (infiniteExtraLevels % stackThresholdForInflation);
				
				for (int i = 0; i < stacks; i++)
				{
					upgradeCapacity = upgradeCapacity * capacityInfiniteMultiplier * inflationMultiplier;
				}

				for (int i = 0; i < rest; i++)
				{
					upgradeCapacity *= capacityInfiniteMultiplier;
				}
			}

			// The cap of int.MaxValue / 10 keeps the floored float within int range however many
			// levels are added.
			upgradeCapacity = Mathf.Min(upgradeCapacity, (int.MaxValue / 10));
			
			return Mathf.FloorToInt(upgradeCapacity);
		}

		public void SetData(int level, double price, int capacity)
		{
			upgrades[level].price = price;
			upgrades[level].capacity = capacity;
		}

		public void SetABInitialCapacity(double price, int capacity)
		{
			// Rewrites the first entry, the one GetLevelCapacity reads for level 0.
			upgrades[0].price = price;
			upgrades[0].capacity = capacity;
		}
	}
}
