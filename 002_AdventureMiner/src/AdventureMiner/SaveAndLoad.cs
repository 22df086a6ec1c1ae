/*
 * Holds the whole saved game as one SavedGame object. It is read from JSON in PlayerPrefs on first
 * access and written back only when Save is called. Every caller shares and changes that single
 * cached instance.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The saved game, kept as JSON in PlayerPrefs under "SavedGame".
    /// </summary>
    public static class SaveAndLoad
    {
        private const string Key = "SavedGame";
        private static SavedGame savedGame;

        public static SavedGame SavedGame
        {
            get
            {
                // With no saved key, a fresh SavedGame starts with every upgrade at -1 and the
                // other values at zero.
                if (savedGame == null)
                    savedGame = PlayerPrefs.HasKey(Key) ? JsonUtility.FromJson<SavedGame>(PlayerPrefs.GetString(Key)) : new SavedGame();
                return savedGame;
            }
        }

        public static void Save()
        {
            PlayerPrefs.SetString(Key, JsonUtility.ToJson(SavedGame));
            // Writes to disk right away instead of waiting for the application to quit.
            PlayerPrefs.Save();
        }
    }

    [Serializable]
    public class SavedGame
    {
        public Upgrades upgrades = new Upgrades();
        public BoughtIndexes boughtIndexes = new BoughtIndexes();
        public int unlockedIndexes;
        public double minerPower;
        public int minerHeight;
        public int minerWidth;
        public int minerLength;
        public float miningCooldown;
        public double minerFoods;
        public int blocksInEachSlot;
    }

    /// <summary>
    /// Level of each bought upgrade; -1 while not bought.
    /// </summary>
    [Serializable]
    public class Upgrades
    {
        /// <summary>
        /// JsonUtility matches these public fields by name, so renaming one stops its saved value
        /// from loading.
        /// </summary>
        public int minestone = -1, amuleto = -1, magnetismo = -1, gea = -1, xp = -1, felicidade = -1;
        public int inventario = -1, garantida = -1, ganancia = -1, bencao = -1, velocidade = -1, forca = -1;
    }

    [Serializable]
    public class BoughtIndexes
    {
        public int hast, goldFrenzy, miningReach, goldDush;
    }
}
