/*
 * Xunit tests that drive a small miner scene through its economy: selling ores, the pickaxe, stack
 * and idle-miner upgraders, a secret building, headquarters, currency display and saving, and
 * spreadsheet-fed animal stats. Each test builds its objects with MinerScene helpers, starts the
 * scene with Host.Play, advances it with Host.Step and Host.Run, and then checks currency, levels,
 * texts and saved values. AddMiner stores the miner that Walk later moves, so it has to be called
 * first. Some tests call Host.Reset and rebuild the scene to check what survived in PlayerPrefs or
 * SaveSystem. Static switches such as the ad flag and the earning multiplier are put back before
 * the test ends.
 */
using System.Collections.Generic;
using AdventureMiner;
using Example;
using GoogleSheetsToUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EconomyTests : SceneTest
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own ore table,
        /// which the constructor passes to MinerScene.Pool.
        /// </summary>
        readonly OreTable table = MinerScene.OreTable();
        /// <summary>
        /// Stays null until AddMiner runs; Walk and the tests that read miner fields use it.
        /// </summary>
        Miner miner;

        public EconomyTests()
        {
            MinerScene.Pool(table);
            // playerIsIn is static and outlives a test instance, so it is cleared here before each
            // test runs.
            SideObject.playerIsIn = false;
        }

        Miner AddMiner()
        {
            // The spawn point at z = -20 is away from the buildings the tests place at the origin
            // and at (10, 0, 0); tests also walk back here to leave a building.
            miner = MinerScene.Miner(new Vector3(0, 0, -20));
            return miner;
        }

        void Walk(Vector3 to)
        {
            // Sets the position directly instead of moving, then runs 0.1 s so the scene can react
            // to the new spot before the next assertion.
            miner.transform.position = to;
            Host.Run(0.1f);
        }

        /// <summary>
        /// Returns a bare TextMeshProUGUI on its own object, used to fill the private text fields
        /// that buildings write into.
        /// </summary>
        static TMP_Text Text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

        [Fact]
        public void ThePlayerSellsTheCollectedOresAtTheOreBuyerHeStandsAt()
        {
            AddMiner();
            var buyer = MinerScene.OreBuyer(Vector3.zero);
            // The second buyer sits 10 units away; only the first is expected to end up with
            // "Activated" set.
            MinerScene.OreBuyer(new Vector3(10, 0, 0));
            var gold = MinerScene.Block(table, "Gold", new Vector3(0, 0, 5));
            Host.Play();
            Host.Step();
            // Three hits of damage 1 on the gold block; once the ores are walked over, the
            // collected count is 3.
            for (int hit = 0; hit < 3; hit++)
                gold.GetHit(1, Vector3.zero, Vector3.up);
            WalkOverOres(miner);
            Assert.Equal(3, MinerData.totalOreCollected);
            // Ads on selling is a static switch. It is turned on only for this sale and turned off
            // again after the sale, and the Shown list is cleared first so only this sale's ad is
            // counted.
            Building_OreBuyer.SetShowAdsOnOreSelling(true);
            Selrenor.MobileMonetization.AdvertisingSystem.Shown.Clear();

            Walk(Vector3.zero);
            // Extra half second so the sale can finish while the miner stands on the buyer.
            Host.Run(0.5f);
            Building_OreBuyer.SetShowAdsOnOreSelling(false);

            // Three gold ores sold for 30, so each gold ore is worth 10 in this table; the
            // idle-miner test relies on the same value.
            Assert.Equal(30d, CurrencyManager.Currency);
            Assert.Equal(0, MinerData.totalOreCollected);
            Assert.Equal(new[] { "Interstitial" }, Selrenor.MobileMonetization.AdvertisingSystem.Shown);
            Assert.True(buyer.GetComponent<Animator>().GetBool("Activated"));
        }

        [Fact]
        public void TheToolUpgraderTakesItsPriceLevelsThePickaxeAndKeepsTheLevelAndTheMiner()
        {
            AddMiner();
            var upgrader = MinerScene.Upgrader<Building_ToolUpgrade>(Vector3.zero);
            upgrader.type = BuildingType.PickAxe;
            Host.Set(upgrader, "pickaxeTable", MinerScene.Pickaxes());
            var text = Text("UpgradeText");
            Host.Set(upgrader, "upgradeText", text);
            Host.Play();
            Host.Step();
            CurrencyManager.Currency = 30;
            // With 30 coins and a price of 10 at level 0.
            Assert.Equal(10d, upgrader.currentPrice);

            // A coin a quarter second pays a quarter of the price
            Walk(Vector3.zero);
            Host.Run(1.6f);
            // After 1.6 s three quarter-payments of 2.5 have gone, leaving 22.5; the fourth one by
            // 2.1 s brings the total paid to 10.
            Assert.Equal(30d - 7.5, CurrencyManager.Currency);
            Host.Run(0.5f);
            Assert.Equal(20d, CurrencyManager.Currency);
            Assert.Equal(1, upgrader.currentLevel);
            // The level-1 pickaxe gives the miner damage 2.
            Assert.Equal(2d, Host.Get(miner, "damage"));
            Assert.Equal(" 40\n 4 -> 8", text.text);
            // The reached level is written to PlayerPrefs under the upgrader's key, and the
            // restart below reads it back.
            Assert.Equal(1, PlayerPrefs.GetInt("PickaxeUpgrader_L"));
            // Walks away and back to start a second visit, with exactly 20 coins against the new
            // price of 20.
            Walk(new Vector3(0, 0, -20));
            Walk(Vector3.zero);
            Host.Run(1.6f);
            Assert.Equal((1, 0d, 20d), (upgrader.currentLevel, CurrencyManager.Currency, upgrader.currentPrice));

            // The static helpers double the current pickaxe damage from 2 to 4 and halve it back.
            Building_ToolUpgrade.IncreaseDamageStatic();
            Assert.Equal(4d, Player.Instance.pickaxeHand.CurrentPickaxe.data.damage);
            Building_ToolUpgrade.DecreaseDamageStatic();
            Assert.Equal(2d, Player.Instance.pickaxeHand.CurrentPickaxe.data.damage);

            // A restart keeping the data path; the saved game's minerPower is 2, since the
            // doubling was undone before it.
            Host.Reset(Host.DataPath);
            Assert.Equal(2d, JsonUtility.FromJson<SavedGame>(PlayerPrefs.GetString("SavedGame")).minerPower);
            // Rebuilds the same scene from scratch; level 1 and damage 2 have to come from saved
            // data, since nothing sets them here.
            AddMiner();
            upgrader = MinerScene.Upgrader<Building_ToolUpgrade>(Vector3.zero);
            upgrader.type = BuildingType.PickAxe;
            Host.Set(upgrader, "pickaxeTable", MinerScene.Pickaxes());
            Host.Set(upgrader, "upgradeText", Text("UpgradeText"));
            Host.Play();
            Host.Step();
            Assert.Equal(1, upgrader.currentLevel);
            Assert.Equal(2d, Host.Get(miner, "damage"));
        }

        [Fact]
        public void TablesAnswerEveryLevelPastTheirLastRow()
        {
            // Pickaxe rows from MinerScene, queried by level and also through the values and
            // prices lists.
            var pickaxes = MinerScene.Pickaxes();
            Assert.Equal(0d, pickaxes.GetLevelPrice(0));
            Assert.Equal(40d, pickaxes.GetLevelPrice(2));
            Assert.Equal(160d, pickaxes.GetLevelPrice(4));
            Assert.Equal(18d, pickaxes.GetLevelDamage(4));
            Assert.Equal(18d, pickaxes.values[4]);
            Assert.Equal(80, pickaxes.prices[2]);

            var stacks = ScriptableObject.CreateInstance<StackCapacityTable>();
            // With only two rows, levels 2 and up are computed from these multipliers. The test
            // expects capacity 30 at level 3 and an upgrade cost of 40 at level 1, where the row's
            // price is 20.
            stacks.priceInfiniteMultiplier = 2;
            stacks.capacityInfiniteMultiplier = 2;
            stacks.stackThresholdForInflation = 2;
            stacks.inflationMultiplier = 1.5f;
            stacks.upgrades = new List<StackUpgradeDefinition> { new StackUpgradeDefinition { capacity = 5 }, new StackUpgradeDefinition { capacity = 10, price = 20 } };
            Assert.Equal(10, stacks.GetLevelCapacity(1));
            Assert.Equal(30, stacks.values[3]);
            Assert.Equal(40d, stacks.GetUpgradeCost(1));

            var idle = ScriptableObject.CreateInstance<IdleMinerTable>();
            // data mirrors idleMinerDefinitions, and with a single row level 0 already counts as
            // the maximum.
            idle.idleMinerDefinitions = new List<IdleMinerDefinition> { new IdleMinerDefinition { numberOfOre = 2, maxCapacity = 4 } };
            Assert.Equal(2, idle.data[0].numberOfOre);
            Assert.True(idle.IsMaxLevel(0));
        }

        [Fact]
        public void TheStackUpgraderRaisesTheCapacityAndTheArrowHides()
        {
            AddMiner();
            var stacks = ScriptableObject.CreateInstance<StackCapacityTable>();
            // Row 0 costs 0 and row 1 costs 30, which is exactly the 30 coins given below.
            stacks.upgrades = new List<StackUpgradeDefinition> { new StackUpgradeDefinition { capacity = 7, price = 0 }, new StackUpgradeDefinition { capacity = 9, price = 30 } };
            var upgrader = MinerScene.Upgrader<Building_StackCapacity>(Vector3.zero);
            upgrader.type = BuildingType.Stack;
            Host.Set(upgrader, "stackTable", stacks);
            // The same table fills both the main and the secondary slot.
            Host.Set(upgrader, "secondaryStackTable", stacks);
            Host.Set(upgrader, "upgradeText", Text("UpgradeText"));
            var arrow = new GameObject("Arrow");
            // The arrow is held by a separate StackUpgradeArrow object; buying the upgrade is
            // expected to hide it.
            Host.Set(new GameObject("ArrowHolder").AddComponent<StackUpgradeArrow>(), "arrow", arrow);
            Host.Play();
            Host.Step();
            // Damage is set to 3 before buying so the check after the purchase shows the stack
            // upgrade left pickaxe damage alone.
            Host.Set(miner, "damage", 3d);
            CurrencyManager.Currency = 30;

            Walk(Vector3.zero);
            // 2.1 s spends all 30 coins and reaches level 1.
            Host.Run(2.1f);
            Assert.Equal((1, 0d), (upgrader.currentLevel, CurrencyManager.Currency));
            Assert.Equal(7, Player.Instance.inventory.StackCapacity);
            Assert.Equal(2, BackpackMaster.CurrentCapacity);
            Assert.Equal(3d, Host.Get(miner, "damage"));
            Assert.False(arrow.activeSelf);
        }

        [Fact]
        public void TheIdleMinerLevelsUpFillsItsConveyorPaysForWhatItHoldsAndChargesItsPrice()
        {
            AddMiner();
            var idleTable = ScriptableObject.CreateInstance<IdleMinerTable>();
            idleTable.idleMinerDefinitions = new List<IdleMinerDefinition>
            {
                new IdleMinerDefinition { miningOre = "Gold", price = 50, levelUpPrice = 80, maxCapacity = 6, timeToFillUp = 1, numberOfOre = 2 },
            };
            var idle = MinerScene.Upgrader<Building_IdleMiner>(new Vector3(10, 0, 0));
            idle.type = BuildingType.Generator;
            Host.Set(idle, "idleMinerTable", idleTable);
            Host.Set(idle, "rootVisualsPosition", new GameObject("Conveyor").transform);
            // The first pooled prefab is renamed to "Gold" and used twice as the conveyor's visual
            // ores.
            var pool = (List<GameObject>)Host.Get(UnityEngine.Object.FindObjectOfType<PoolManager>(), "prefabs");
            Host.Set(pool[0].GetComponent<CollectableOre>(), "oreName", "Gold");
            Host.Set(idle, "visualOres", new List<CollectableOre> { pool[0].GetComponent<CollectableOre>(), pool[0].GetComponent<CollectableOre>() });
            // A 2 by 2 conveyor grid for the visual ores.
            Host.Set(idle, "width", 2);
            Host.Set(idle, "length", 2);
            // Each named text field gets its own text object so capacityText can be read back
            // below.
            foreach (var t in new[] { "capacityText", "upgradeText", "rootText", "oreNameText", "priceText" }) Host.Set(idle, t, Text(t));
            var popup = new GameObject("Popup").AddComponent<UpgradePopup>();
            Host.Set(popup, "upgradeButton", new GameObject("Button").AddComponent<Button>());
            Host.Play();
            Host.Step();

            Walk(new Vector3(10, 0, 0));
            Host.Run(1.5f);
            Assert.Equal(1, Building_IdleMiner.sharedCurrentLevel);
            // After the first level the shared price is expected to be 100.
            Assert.Equal(100d, Building_IdleMiner.sharedCurrentPrice);
            var conveyor = (Transform)Host.Get(idle, "rootVisualsPosition");
            Assert.Equal(2, conveyor.childCount);
            Walk(new Vector3(0, 0, -20));
            // Away from the building for 3.2 s the store fills to its cap of 6 and stops there.
            Host.Run(3.2f);
            Assert.Equal(6, MinerData.idleOre);
            Assert.Equal("Capacity: 6/6", ((TMP_Text)Host.Get(idle, "capacityText")).text.Trim());

            CurrencyManager.Currency = 150;
            Walk(new Vector3(10, 0, 0));
            // Stepping on the building clears the conveyor and the ore store at once.
            Assert.Equal((0, 0), (conveyor.childCount, MinerData.idleOre));
            // The six stored gold ores pay 6 × 10 = 60, taking 150 to 210.
            Assert.Equal(210d, CurrencyManager.Currency);
            Host.Run(2.1f);
            // Staying 2.1 s buys level 2 at the shared price of 100, leaving 110.
            Assert.Equal((2, 110d), (idle.currentLevel, CurrencyManager.Currency));
        }

        [Fact]
        public void TheSecretBuildingShowsOnceUncoveredAndIsBuiltForItsPrice()
        {
            AddMiner();
            var secret = new GameObject("Secret").AddComponent<Building_Secret>();
            // A kinematic rigidbody with a trigger collider lets the building receive trigger
            // events without physics moving it.
            secret.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            secret.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            var circle = new GameObject("Circle");
            circle.transform.SetParent(secret.transform, false);
            circle.AddComponent<BoxCollider>().isTrigger = true;
            circle.AddComponent<Interactable>();
            // Only blocks on the block layer count as cover; the Stone block at the same spot
            // hides the circle until it is destroyed.
            Host.Set(secret, "revealingMask", (LayerMask)(1 << MinerScene.BlockLayer));
            // Price 15 against 20 coins, so building it leaves 5.
            Host.Set(secret, "blockPrice", 15);
            Host.Set(secret, "priceHud", Text("Price"));
            foreach (var o in new[] { "unfinishedObj", "finishedObj", "interactableCircle" }) Host.Set(secret, o, new GameObject(o));
            Host.Set(secret, "buildingFX", secret.gameObject.AddComponent<ParticleSystem>());
            var cover = MinerScene.Block(table, "Stone", Vector3.zero);
            Host.Play();
            CurrencyManager.Currency = 20;
            Host.Run(0.1f);
            var interactableCircle = (GameObject)Host.Get(secret, "interactableCircle");
            Assert.False(interactableCircle.activeSelf);

            UnityEngine.Object.Destroy(cover.gameObject);
            Host.Run(0.1f);
            Assert.True(interactableCircle.activeSelf);
            Walk(Vector3.zero);
            Assert.True(((GameObject)Host.Get(secret, "finishedObj")).activeSelf);
            Assert.Equal(5d, CurrencyManager.Currency);
        }

        [Fact]
        public void HeadquartersShowTheirLevelCallTheShipAndOpenTheirScreen()
        {
            AddMiner();
            BuyableHeadquarters.ShowStackBoat = true;
            // Access level 1 picks the second of the three definitions, with levels 0, 1 and 2.
            PlayerPrefs.SetInt("HQ_ACCESS_LEVEL", 1);
            var minerManager = new GameObject("MinerManager").AddComponent<MinerManager>();
            minerManager.BuyableHeadquartersDefinitions = new BuyableHeadquartersManager.Definitions();
            foreach (var level in new[] { 0, 1, 2 })
                minerManager.BuyableHeadquartersDefinitions.BuyableHeadquartersDefinitionsList.Add(new BuyableHeadquartersManager.Definition { AccessLevel = level });
            new GameObject("HQManager").AddComponent<BuyableHeadquartersManager>();
            var boat = new GameObject("Boat").AddComponent<BoatScreen>();
            new GameObject("Settings").AddComponent<SettingsScreen>().gameObject.SetActive(false);
            var screen = new GameObject("HQScreen").AddComponent<BuyableHeadquartersScreen>();
            boat.gameObject.SetActive(false);
            screen.gameObject.SetActive(false);
            var hq = new GameObject("HQ").AddComponent<BuyableHeadquarters>();
            hq.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            var buildings = new[] { new GameObject("Tent"), new GameObject("House"), new GameObject("Tower") };
            // Before play only the tent is shown; after play only the building at the access
            // level, the house, should be.
            buildings[1].SetActive(false);
            buildings[2].SetActive(false);
            Host.Set(hq, "headquartersBuildings", buildings);
            Host.Set(hq, "interactionCircle", new GameObject("Circle"));
            var interact = new GameObject("Interact").AddComponent<Button>();
            // The button calls the controller's Interact, standing in for the player's interact
            // press.
            interact.onClick.AddListener(miner.GetComponent<PlayerCharacterController>().Interact);
            Host.Play();
            Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(buildings, b => b.activeSelf));

            Walk(Vector3.zero);
            Assert.True(boat.gameObject.activeSelf);
            interact.onClick.Invoke();
            Assert.True(screen.gameObject.activeSelf);
            Assert.Same(hq, screen.Headquarters);
            Assert.Equal(1, screen.HeadquartersId);
            BuyableHeadquarters.OnMustShowShipCall();
            Assert.False(hq.gameObject.activeSelf);
            // Sending the headquarters away with the ship hides it and stores a 1 under its
            // PlayerPrefs key.
            Assert.Equal(1, PlayerPrefs.GetInt("HQ_0_INACTIVE"));
            // A headquarters gone with the ship opens no screen
            screen.gameObject.SetActive(false);
            interact.onClick.Invoke();
            Assert.False(screen.gameObject.activeSelf);
        }

        [Fact]
        public void CurrencyIsKeptAcrossRunsAndTheHudShowsItsChanges()
        {
            var hudObject = new GameObject("Hud");
            var hud = hudObject.AddComponent<CurrencyHUD>();
            var text = (TextMeshProUGUI)Text("Currency");
            Host.Set(hud, "currencyText", text);
            var coins = hudObject.AddComponent<CoinCollectedOnUI>();
            var holder = new GameObject("Holder");
            holder.AddComponent<Animator>();
            Host.Set(coins, "holder", holder);
            var valueText = (TextMeshProUGUI)Text("Value");
            Host.Set(coins, "valueText", valueText);
            new GameObject("Currency").AddComponent<CurrencyManager>();
            Host.Play();

            Cash.AddCoins(1500);
            // 1500 is shown in short form as 1.5K.
            Assert.Equal("1.5K", text.text);
            coins.Show(25);
            Assert.Equal("+25", valueText.text);
            Assert.Equal("CoinCollected", holder.GetComponent<Animator>().CurrentState);
            // Show hides the HUD object while the pop-up plays its "CoinCollected" state.
            Assert.False(hudObject.activeSelf);
            // A plain SaveSystem entry used after the restart to check that values survive.
            SaveSystem.SetInt("kept", 7);

            // An animated change counts up to the multiplied value shown at once
            coins.Hide();
            Host.Step();
            Host.Set(hud, "animateChange", true);
            Host.Set(hud, "animationTime", 0.5f);
            // The multiplier is set back to 1 in finally, so a failed assertion cannot leave later
            // tests earning double.
            InGameManager.instance.EarningMultiplier = 2;
            try
            {
                Cash.AddCoins(100);
                Host.Run(0.25f);
                Assert.Equal("3.1K", text.text);
                Host.Run(0.5f);
                Assert.Equal("3.2K", text.text);
            }
            finally { InGameManager.instance.EarningMultiplier = 1; }

            Host.Reset(Host.DataPath);
            // The stored currency is 1600: the 1500 plus the 100 passed to AddCoins.
            Assert.Equal(1600d, CurrencyManager.Currency);
            Assert.Equal(7, SaveSystem.GetInt("kept"));
            // A missing key returns the supplied default.
            Assert.Equal(3, SaveSystem.GetInt("missing", 3));
        }

        [Fact]
        public void AnAnimalTakesItsStatsFromARowAColumnOrACellList()
        {
            var animal = ScriptableObject.CreateInstance<Animal>();
            var sheet = new GstuSpreadSheet();
            // Row 1 holds health, attack, defence and items in columns B, D, F and H; column B
            // holds the same stats down rows 1 to 4.
            foreach (var (cell, value) in new[] { ("B1", "5"), ("D1", "3"), ("F1", "x"), ("H1", "axe,bow"), ("B2", "8"), ("B3", "9"), ("B4", "net") })
                sheet.Cells[cell] = new GSTU_Cell(value);
            // False reads the row: F1 holds "x", which gives defence 0, and "axe,bow" is split on
            // the comma.
            animal.UpdateStats(sheet, false);
            Assert.Equal((5, 3, 0), (animal.health, animal.attack, animal.defence));
            Assert.Equal(new[] { "axe", "bow" }, animal.items);
            // True reads column B: B1 = 5, B2 = 8, B3 = 9.
            animal.UpdateStats(sheet, true);
            Assert.Equal((5, 8, 9), (animal.health, animal.attack, animal.defence));
            animal.UpdateStats(new List<GSTU_Cell> { new GSTU_Cell("1"), new GSTU_Cell("2"), new GSTU_Cell("3"), new GSTU_Cell("a") });
            Assert.Equal((1, 2, 3), (animal.health, animal.attack, animal.defence));
            // The cell-list form parses strictly: "?" throws FormatException, while the sheet form
            // turned "x" into 0.
            Assert.Throws<System.FormatException>(() => animal.UpdateStats(new List<GSTU_Cell> { new GSTU_Cell("?"), new GSTU_Cell("2"), new GSTU_Cell("3"), new GSTU_Cell("a") }));
        }
    }
}
