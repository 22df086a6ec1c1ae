/*
 * Runs an idle conveyor that, once bought (level above zero), adds a batch of ore to the idle-ore
 * count kept in MinerData every fill period, capped at the level's capacity. When the player
 * touches its trigger, it pays the whole count out as coins. Level stats and prices come from a
 * table row chosen by the saved level. The timer, batch size, capacity, fill time and ore name are
 * static, so every instance shares them. Level variables must be set before the visual ore stack
 * is built, since the stack's size and ore come from them; upgrades redo both steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace AdventureMiner
{
    /// <summary>
    /// Data for the upgrade screen; Set fills level, mine-rate text and sprite but leaves both
    /// prices to SetVariablesFromLevel.
    /// </summary>
    public class IdleMinerUpgradeData : MineratorLevelData
    {
        public override string MineRate => mineRate;
        public string mineRate;
        public Sprite oreSprite;
        public double price;
        public double priceLevelUp;
        public void Set(int level, string mineRate, Sprite oreSprite){
            this.level = level;
            this.mineRate = mineRate;
            this.oreSprite = oreSprite;
        }
    }
    
    public class Building_IdleMiner : Building_Upgradable
    {
        /// <summary>
        /// Every Awake overwrites this, so it holds the list found by the last miner to wake.
        /// </summary>
        public static Building_IdleMiner[] Instances{
            get;
            private set;
        }
        
        /// <summary>
        /// The last miner to run Awake; only it advances the shared timer in Update.
        /// </summary>
        public static Building_IdleMiner Instance;
        private const string SaveIdle = "IDLE_MINER_LEVEL";

        public static int sharedCurrentLevel;
        public static double sharedCurrentPrice;
        public static double sharedCurrentPriceFull;
        
        // General variables.
        [Space]
        [SerializeField] private OreTable oreTable;
        [SerializeField] private IdleMinerTable idleMinerTable;
        
        // Rotation variables.
        [SerializeField] private float blockDistance;
        [SerializeField] private int width, length, height;

        // References.
        [SerializeField] private Transform rootVisualsPosition;
        [SerializeField] private List<CollectableOre> visualOres;
        [Space]
        [SerializeField] private TMP_Text capacityText;
        [SerializeField] private TMP_Text upgradeText;
        [SerializeField] private string upgradeAdditionalText;
        [SerializeField] private string costAdditionalText;
        [SerializeField] private TMP_Text rootText;
        [SerializeField] private TMP_Text oreNameText;
        [SerializeField] private TMP_Text priceText;

        // Internal variables.
        private static int numberOfOres;
        /// <summary>
        /// Shared by all miners: batch size, timer, ore name, capacity and seconds per batch, all
        /// read from the level table.
        /// </summary>
        private static float oreTick;
        private static float oreTimer;
        private static string miningOre;
        private static int maxCapacity;
        private static float timeToFillUp;

        // Local variables.
        private IdleMinerUpgradeData data = new IdleMinerUpgradeData();
        private int oreIndex;
        private double levelUpPrice;

        private int level => currentLevel;

        /// <summary>
        /// Resetting the static timers here starts the first fill from zero after a scene load.
        /// </summary>
        protected override void Awake(){
            base.Awake();
            Instances = FindObjectsOfType<Building_IdleMiner>();
            oreTimer = 0f;
            oreTick = 0f;
            Instance = this;
        }

        protected override void Start(){
            Cash.OnChange += ShowShine;
            SetVariablesFromLevel();
            SetupNumberOfVisualOres();
            base.Start();
        }

        protected override void Update(){
            base.Update();
            // The timer is shared, so one miner runs it
            if(level > 0 && Instance == this)
                oreTimer += Time.deltaTime;
            // Each fill of the conveyor adds its ores, up to the capacity.
            if(level > 0 && oreTimer >= timeToFillUp){
                // Every bought miner checks the shared timer, so the first to see it full resets
                // it and adds one batch; with capacity 20, idle ore 18 and batch 5, min(20, 23)
                // stores 20.
                oreTimer = 0f;
                MinerData.SetTotalIdleOre(Mathf.Min(maxCapacity, MinerData.idleOre + numberOfOres));
                // A conveyor emptied by a visit shows its ores again
                if(rootVisualsPosition.childCount == 0)
                    SetupNumberOfVisualOres();
                UpdateText();
            }
        }

        private void OnTriggerEnter(Collider other){
            if(other.CompareTag(AppConfig.PLAYER_TAG))
                CollectAll();
        }

        // Ore, level and prices of the level reached.
        private void Setup(int oreIndex, int level, double price, double levelUpPrice){
            this.oreIndex = oreIndex;
            this.currentPrice = price;
            this.levelUpPrice = levelUpPrice;
        }

        private double GetCurrentPrice(){
            return currentPrice;
        }

        private double GetLevelUpPrice(){
            return levelUpPrice;
        }

        // The coins changed: the price text shows again whether the upgrade is affordable.
        private void ShowShine(double oldValue, double newValue){
            if(level > 0)
                UpdateText();
        }

        // Getting data from local and save files.
        protected override void LoadGame(){
            data.level = SaveSystem.GetInt(SaveIdle);
            currentLevel = data.level;
            // With no saved level, SetVariablesFromLevel changes nothing, so idle ore starts at
            // the batch size the static field already holds.
            if (data.level <= 0){
                SetVariablesFromLevel();
                MinerData.SetTotalIdleOre(numberOfOres);
            }
            else
                SetVariablesFromLevel();
        }

        // Setting up save data.
        protected override void SaveGame(){
            SaveSystem.SetInt(SaveIdle, data.level);
        }

        // Setting local variables from current level data.
        private void SetVariablesFromLevel(){
            // Level n reads row n - 1; level 0 or less leaves every value untouched.
            int tempLevel = data.level - 1;
            if (tempLevel >= 0){
                // Levels past the table's end reuse its last row for stats.
                if (tempLevel >= idleMinerTable.data.Length-1){
                    miningOre = idleMinerTable.data[idleMinerTable.data.Length-1].miningOre;
                    timeToFillUp = idleMinerTable.data[idleMinerTable.data.Length-1].timeToFillUp; 
                    numberOfOres = idleMinerTable.data[idleMinerTable.data.Length-1].numberOfOre;
                    maxCapacity = idleMinerTable.data[idleMinerTable.data.Length-1].maxCapacity;
                }
                else{
                    miningOre = idleMinerTable.data[tempLevel].miningOre;
                    timeToFillUp = idleMinerTable.data[tempLevel].timeToFillUp; 
                    numberOfOres = idleMinerTable.data[tempLevel].numberOfOre;
                    maxCapacity = idleMinerTable.data[tempLevel].maxCapacity;
                }

                // From a level equal to the row count, prices grow linearly from the last row:
                // with 5 rows, level 5 pays 1 + (5 + 1 - 5) = 2 times and level 7 pays 4 times
                // that row's price and level-up price.
                if(data.level >= idleMinerTable.data.Length){
                    Setup((int)OreUtils.GetOreByName(miningOre), data.level - 1, idleMinerTable.data[idleMinerTable.data.Length-1].price * (1 + (data.level + 1 - idleMinerTable.data.Length)), 
                        idleMinerTable.data[idleMinerTable.data.Length-1].levelUpPrice * (1 + (data.level + 1 - idleMinerTable.data.Length)));
                }
                else{
                    Setup((int)OreUtils.GetOreByName(miningOre), data.level - 1, idleMinerTable.data[data.level - 1].price, idleMinerTable.data[data.level - 1].levelUpPrice);
                }

                data.price = GetCurrentPrice();
                data.priceLevelUp = GetLevelUpPrice();

                sharedCurrentLevel = data.level;
                // This holds Bank.FormatString's result, while sharedCurrentPriceFull keeps the
                // raw price.
                sharedCurrentPrice = Bank.FormatString(data.price);
                sharedCurrentPriceFull = data.price;
            }
        }

        // Updating text fields.
        protected override void UpdateText(){
            rootText.text = "Conveyor";
            // Capitalises the ore name and adds an s, so copper becomes Idle Mining Coppers.
            oreNameText.text = "Idle Mining " + miningOre.Substring(0,1).ToUpper() + miningOre.Substring(1) + "s";
            capacityText.text = "Capacity: " + MinerData.idleOre + "/" + maxCapacity;

            // If the player has enough money, set green and the upgrade text is upgrade instead of mystery.
            if (MinerData.Cash >= data.price || data.price == -1.0f){
                priceText.color = Color.green;
                upgradeText.text = upgradeAdditionalText;
                // A price of -1 counts as affordable and shows ???; otherwise prices of 1000 and
                // up use the short format and smaller ones two decimals, so 250 shows 250.00.
                if (data.price > -1.0f){
                    if(data.price >= 1000){
                        priceText.text = "Upgrade: " + ExtensionMethods.FormatString((float)data.price);
                    }else{
                        priceText.text = "Upgrade: " + data.price.ToString("F2");
                    }
                }else
                    priceText.text = "Upgrade: ???";
            }
            // Not enough money, set red and the mystery text.
            else{
                priceText.color = Color.red;
                upgradeText.text = "Mystery upgrade";
                if(data.price >= 1000){
                        priceText.text = ExtensionMethods.FormatString((float)data.price);
                    }else{
                        priceText.text = data.price.ToString("F2");
                    }
            }
        }

        protected override void PlayerEnter()
        {
            // The upgrade screen shows the next level's mining rate, from the table
            IdleMinerDefinition next = idleMinerTable.data[Mathf.Min(currentLevel, idleMinerTable.data.Length - 1)];
            // Row currentLevel is the next level's row, clamped to the last; a row of 3 copper
            // every 10 seconds reads 3 copper / 10s.
            data.Set(currentLevel, $"{next.numberOfOre} {next.miningOre} / {next.timeToFillUp}s", null);
            base.PlayerEnter();
            // An unbought conveyor has no ore name yet, so it borrows row 0's ore for its text and
            // points the popup's upgrade button at this miner, dropping any earlier listeners.
            if(data.level <= 0){
                miningOre = next.miningOre;
                UpdateText();

                Button upgradeButton = UpgradePopup.instance.GetUpgradeButton();
                upgradeButton.onClick.RemoveAllListeners();
                upgradeButton.onClick.AddListener(() => Upgrade());
                UpgradePopup.instance.ShowUpgradeButton();
            }
        }

        protected override UpgradeData GetUpgradeData(){
            return data;
        }

        // Actions to take when completing an upgrade.
        protected override void Upgrade(){
            base.Upgrade();
            // Recomputes stats and prices for the new level, then rebuilds the stack to match.
            SetVariablesFromLevel();
            SetupNumberOfVisualOres();
        }

        // Spawning visual ores to aesteticly show number of ores available.
        private void SetupNumberOfVisualOres(){
            // DestroyImmediate removes the child at once, so childCount falls each pass; a
            // deferred Destroy would leave the count unchanged within this loop.
            while(rootVisualsPosition.childCount > 0){
                DestroyImmediate(rootVisualsPosition.GetChild(0).gameObject);
            }

            int totalOres = numberOfOres;
            // The stack shows 5 to 8 ores, or 1 to maxCapacity when capacity is under 8: a batch
            // of 3 with capacity 20 shows 5, and a batch of 10 with capacity 4 shows 4.
            if (totalOres > 0){
                int minNumberOres = 5;
                int maxNumberOres = 8;

                if (maxCapacity < maxNumberOres){
                    minNumberOres = 1;
                    maxNumberOres = maxCapacity;
                }

                if (totalOres < minNumberOres){
                    totalOres = minNumberOres;
                }else if (totalOres > maxNumberOres){
                    totalOres = maxNumberOres;
                }

                // The visual prefab list is indexed by the ore's enum value minus one.
                int collectableOreIndex = (int) OreUtils.GetOreByName(miningOre) - 1;

                // Layers needed on a width by length grid: 5 ores on 2 by 2 give 2 layers, 4 below
                // and 1 on top.
                int height = Mathf.CeilToInt(totalOres / (float)(width * length));
                int ordem = 0;

                // Shifts the start corner back by half the grid so the stack is centred on the
                // root in x and z.
                Vector3 center = new Vector3 (rootVisualsPosition.position.x - ((width-1) * blockDistance / 2f),
                    rootVisualsPosition.position.y, 
                    rootVisualsPosition.position.z - ((length-1) * blockDistance / 2f));

                for (int j = 0; j < height; j++){
                    for (int z = 0; z < length; z++){
                        for (int i = 0; i < width; i++){
                            // The break leaves only the row loop; the same check then stops every
                            // later row and layer.
                            if(ordem >= totalOres){
                                break;
                            }
                            CollectableOre newOre = Instantiate(visualOres[collectableOreIndex], center + new Vector3(i * blockDistance, j * blockDistance, z * blockDistance), Quaternion.identity, rootVisualsPosition);
                            PositionOre(newOre.transform);
                            ordem++;
                        }
                    }
                }
            }                
        }
     
        // Collecting all ores the conveyor holds, paid at the mined ore's price, and its visual ores.
        private void CollectAll(){
            // Coins are paid only once the conveyor is bought, but the count and visuals are
            // cleared either way.
            if(level > 0)
                Cash.AddCoins(MinerData.idleOre * OreTable.GetOreTable(miningOre).definitionsDictionary[miningOre].price);
            MinerData.SetTotalIdleOre(0);
            while (rootVisualsPosition.childCount > 0)
            {
                DestroyImmediate(rootVisualsPosition.GetChild(0).gameObject);
            }                
        }
       
        /// <summary>
        /// Puts visual ores on layer 8 and makes them kinematic so physics leaves the stack where
        /// it was placed.
        /// </summary>
        private void PositionOre(Transform newOre){
            newOre.gameObject.layer = 8;
            newOre.GetComponent<Rigidbody>().isKinematic = true;  
        }
    }
}
