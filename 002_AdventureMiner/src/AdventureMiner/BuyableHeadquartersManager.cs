using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The player's headquarters access level and which headquarters are done, kept in PlayerPrefs.
    /// </summary>
    public class BuyableHeadquartersManager : MonoBehaviour
    {
        public static BuyableHeadquartersManager Instance { get; private set; }

        public int AccessLevel => PlayerPrefs.GetInt("HQ_ACCESS_LEVEL", 0);

        /// <summary>
        /// The saved headquarters state is kept by this manager.
        /// </summary>
        public BuyableHeadquartersManager HeadquartersSO => this;

        private void Awake()
        {
            Instance = this;
        }

        public void SetHQInactive(int index)
        {
            PlayerPrefs.SetInt("HQ_" + index + "_INACTIVE", 1);
        }

        [Serializable]
        public class Definition
        {
            public int AccessLevel;
        }

        [Serializable]
        public class Definitions
        {
            public List<Definition> BuyableHeadquartersDefinitionsList = new List<Definition>();
        }
    }

    /// <summary>
    /// The miners' game data: the headquarters of each access level.
    /// </summary>
    public class MinerManager : MonoBehaviour
    {
        public static MinerManager Instance { get; private set; }

        public BuyableHeadquartersManager.Definitions BuyableHeadquartersDefinitions;

        private void Awake()
        {
            Instance = this;
        }
    }
}
