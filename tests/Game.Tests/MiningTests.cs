/*
 * Checks mining gameplay: blocks taking hits and spitting ores, the sensor that picks a target,
 * ore pickup into the backpack, the magnet and capacity, stack limits and selling, the mining
 * boost, boost buildings, barrels and obelisks. The constructor builds and pools an ore table
 * through MinerScene, subscribes to static Miner events that record collected and removed ore
 * names, and turns the static DoubleOres flag off. Dispose undoes the subscriptions before the
 * base cleanup. Tests place blocks and a miner with MinerScene helpers, deal hits through
 * MinerAnimationEvents.Mine or GetHit, and advance time with Host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdventureMiner;
using Example;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MiningTests : SceneTest
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own table and empty
        /// name lists.
        /// </summary>
        readonly OreTable table = MinerScene.OreTable();
        readonly List<string> collected = new List<string>(), removed = new List<string>();
        /// <summary>
        /// Kept so Dispose removes exactly the handlers the constructor added to the static events.
        /// </summary>
        readonly Action<string> onCollected, onRemoved;

        public MiningTests()
        {
            MinerScene.Pool(table);
            onCollected = collected.Add;
            onRemoved = removed.Add;
            Miner.OnOreCollected += onCollected;
            Miner.OnOreRemoved += onRemoved;
            // DoubleOres is static and a boost test turns it on, so every test starts with it off.
            MiningBlock.DoubleOres = false;
        }

        public override void Dispose()
        {
            Miner.OnOreCollected -= onCollected;
            Miner.OnOreRemoved -= onRemoved;
            base.Dispose();
        }

        /// <summary>
        /// Finds every active CollectableOre in the scene.
        /// </summary>
        static CollectableOre[] Ores() => UnityEngine.Object.FindObjectsOfType<CollectableOre>();

        [Fact]
        public void TheMiningAnimationEventHitsTheNearestBlockUntilItIsMined()
        {
            var stone = MinerScene.Block(table, "Stone", Vector3.zero);
            var gold = MinerScene.Block(table, "Gold", new Vector3(0, 0, 3));
            var miner = MinerScene.Miner(new Vector3(0, 0, -2));
            var animationEvents = miner.GetComponentInChildren<MinerAnimationEvents>();
            Host.Play();
            Host.Step();

            // The miner at z = -2 is 2 units from the stone and 5 from the gold, so the stone
            // takes the hit. Half its state is gone, meaning it has 2 HP, and one ore and a light
            // haptic follow.
            animationEvents.Mine();
            Assert.Equal(0.5f, stone.CurrentState);
            Assert.Equal(0f, gold.CurrentState);
            Assert.Single(Ores());
            Assert.Contains("Haptic LightImpact", MMVibrationManager.Played);

            animationEvents.Mine();
            // The second strike breaks the stone, which is gone after a step, and its second ore
            // appears. Both ores can be collected, and no exception was logged.
            Host.Step();
            Assert.False(stone);
            Assert.Equal(2, Ores().Length);
            Assert.All(Ores(), ore => Assert.True(ore.CanBeCollected));
            Assert.Empty(Host.Exceptions);
            // The gold lies beyond the pickaxe's reach
            Host.Run(2f);
            animationEvents.Mine();
            Assert.Equal(0f, gold.CurrentState);

            // GetMiningBlock builds a block by ore name at the given position with that ore's full
            // HP, 2 for stone.
            var made = MiningBlock.GetMiningBlock("Stone", new Vector3(4, 0, 0));
            Assert.Equal("Stone", made.OreName);
            Assert.Equal(new Vector3(4, 0, 0), made.transform.position);
            Assert.Equal(2, made.CurrentHP);
        }

        [Fact]
        public void BlocksGoThroughTheirStatesAndSpitNoMoreOresThanTheirWorth()
        {
            var gold = MinerScene.Block(table, "Gold", Vector3.zero);
            Host.Play();
            // One hit leaves gold at 1/3, so gold has 3 HP. The renderer switches to the
            // inside-rock material.
            gold.GetHit(1, Vector3.zero, Vector3.up);
            Assert.Equal(1f / 3f, gold.CurrentState, 3);
            Assert.Same(table.definitionsDictionary["Gold"].rockInsideMaterial, gold.BlockRenderer.sharedMaterial);
            Assert.False(gold.IsFullOfOres());

            // A made block starts at its state with its full HP: a hit that leaves HP spits nothing
            var made = MiningBlock.GetMiningBlock("Gold", new Vector3(3, 0, 0), 1f / 3f);
            // From 1/3 one hit moves it to 2/3, and the ore count stays at the single ore from
            // gold's first hit.
            made.GetHit(1, Vector3.zero, Vector3.up);
            Assert.Equal(2f / 3f, made.CurrentState, 3);
            Assert.Single(Ores());

            // A double-ores hit counts as two hits and spits two ores
            MiningBlock.DoubleOres = true;
            // Gold at 1/3 plus two counted hits reaches 1 and breaks, and the two new ores make 3
            // in all.
            gold.GetHit(1, Vector3.zero, Vector3.up);
            Assert.Equal(1f, gold.CurrentState, 3);
            Assert.True(gold.IsBroken);
            Assert.Equal(3, Ores().Length);
        }

        [Fact]
        public void TheSensorKeepsCloseBlocksAndPicksTheOneAhead()
        {
            var left = MinerScene.Block(table, "Stone", new Vector3(-1, 0, 0.5f));
            var ahead = MinerScene.Block(table, "Stone", new Vector3(0, 0, 1));
            var behind = MinerScene.Block(table, "Stone", new Vector3(0, 0, -0.9f));
            var sensorObject = new GameObject("Sensor");
            sensorObject.AddComponent<Rigidbody>().isKinematic = true;
            var range = sensorObject.AddComponent<SphereCollider>();
            // A 1.2 radius covers all three blocks: left at about 1.12, ahead at 1 and behind at
            // 0.9.
            range.radius = 1.2f;
            range.isTrigger = true;
            var sensor = sensorObject.AddComponent<MiningSensor>();
            Host.Play();
            // Initialize runs after Play and takes the mask for the block layer. The 0.1 s run
            // lets the trigger register the blocks.
            sensor.Initialize(1 << MinerScene.BlockLayer);
            Host.Run(0.1f);

            Assert.Equal(3, sensor.numberOfCloseBlocks);
            // The behind block is nearest, but the one ahead along forward is picked, so facing
            // counts as well as distance.
            Assert.Same(ahead, sensor.GetClosestBlock(Vector3.zero, Vector3.forward));
            ahead.GetHit(1, Vector3.zero, Vector3.up);
            ahead.GetHit(1, Vector3.zero, Vector3.up);
            // Mining the stone ahead with its 2 HP removes it from closeBlocks and leaves the
            // other two in their order.
            Assert.Equal(new[] { left, behind }, sensor.closeBlocks);
        }

        [Fact]
        public void TouchedOresGoIntoTheBackpackAndComeOutByValue()
        {
            var stone = MinerScene.Block(table, "Stone", Vector3.zero);
            var holder = MinerScene.Block(table, "Stone", new Vector3(5, 0, 0));
            var miner = MinerScene.Miner(new Vector3(0, 0, -2));
            Host.Play();
            stone.GetHit(1, Vector3.zero, Vector3.up);
            var ore = Ores().Single();
            // Standing on the ore for two steps collects it: the ore is destroyed and its name
            // goes to both OnOreCollected and blocksCollected.
            miner.transform.position = ore.transform.position;
            Host.Step();
            Host.Step();

            Assert.False(ore);
            Assert.Equal(new[] { "Stone" }, collected);
            Assert.Equal(new[] { "Stone" }, miner.blocksCollected);

            miner.blocksCollected.Add("Gold");
            miner.DecreaseOreQuantity(1);
            Assert.Equal(new[] { "Gold" }, miner.blocksCollected);
            // Removing 4 from a backpack holding only Gold reports Gold removed yet leaves a
            // Stone, so the argument is a quantity of value, not a count of items. 10 empties the
            // list.
            miner.DecreaseOreQuantity(4);
            Assert.Equal(new[] { "Stone", "Gold" }, removed);
            Assert.Equal(new[] { "Stone" }, miner.blocksCollected);
            miner.DecreaseOreQuantity(10);
            Assert.Empty(miner.blocksCollected);

            // An ore set in a block comes loose when the block is mined, and a gone ore stops listening
            var inside = CollectableOre.GetOre("Stone", holder.transform.position, Quaternion.identity, false);
            inside.transform.SetParent(holder.transform);
            holder.GetHit(1, Vector3.zero, Vector3.up);
            holder.GetHit(1, Vector3.zero, Vector3.up);
            Assert.Null(inside.transform.parent);
            Assert.False(inside.GetComponent<Rigidbody>().isKinematic);
            int listeners = MiningBlock.OnBlockMined.GetInvocationList().Length;
            // Destroy takes effect at the end of the frame, so a step runs before counting and
            // exactly one handler is gone from OnBlockMined.
            UnityEngine.Object.Destroy(inside.gameObject);
            Host.Step();
            Assert.Equal(listeners - 1, MiningBlock.OnBlockMined.GetInvocationList().Length);

            var kept = PoolManager.Instance.Spawn(AppConfig.COLLECTABLE_ORE, "Backpack", Vector3.zero, Quaternion.identity).GetComponent<CollectableOre>();
            miner.blocksInBackpack.Add(kept);
            // GetOres returns the transforms of the ores held, here fewer than asked for, and
            // empties blocksInBackpack.
            Assert.Equal(new[] { kept.transform }, miner.GetOres(3));
            Assert.Empty(miner.blocksInBackpack);
        }

        [Fact]
        public void TheMagnetPullsOresInAndTheBackpackFollowsItsCapacity()
        {
            var stone = MinerScene.Block(table, "Stone", Vector3.zero);
            var miner = MinerScene.Miner(new Vector3(0, 0, -2));
            Host.Play();
            Host.Step();
            Assert.False(miner.IsMagnetActive);
            // With the magnet on, the ore from the hit reaches the miner within 2 s without the
            // miner moving.
            miner.ApplyMagnetBuffForTime(10);
            Assert.True(miner.IsMagnetActive);
            stone.GetHit(1, Vector3.zero, Vector3.up);
            Host.Run(2f);
            Assert.Equal(new[] { "Stone" }, collected);
            // A magnet given again lasts its new time
            miner.ApplyMagnetBuffForTime(10);
            // The first buff would end near 10 s, but the check at about 11 s still sees the
            // magnet on.
            Host.Run(9f);
            Assert.True(miner.IsMagnetActive);

            BackpackMaster.SetCapacity(4);
            Assert.True(miner.IsFullCapacity);
            BackpackMaster.SetCapacity(1);
            Assert.False(miner.IsFullCapacity);
        }

        [Fact]
        public void AFullStackLeavesOresOnTheGroundUntilSellingFreesIt()
        {
            var stacks = ScriptableObject.CreateInstance<StackCapacityTable>();
            // Two upgrade levels with capacities 2 and 4. With the stored level set to 1 the
            // miner's stack holds 2 ores.
            stacks.upgrades = new List<StackUpgradeDefinition> { new StackUpgradeDefinition { capacity = 2 }, new StackUpgradeDefinition { capacity = 4, price = 30 } };
            var upgrader = MinerScene.Upgrader<Building_StackCapacity>(new Vector3(20, 0, 0));
            upgrader.type = BuildingType.Stack;
            Host.Set(upgrader, "stackTable", stacks);
            Host.Set(upgrader, "secondaryStackTable", stacks);
            Host.Set(upgrader, "upgradeText", new GameObject("UpgradeText").AddComponent<TMPro.TextMeshProUGUI>());
            PlayerPrefs.SetInt("StackUpgrader_L", 1);
            var gold = MinerScene.Block(table, "Gold", Vector3.zero);
            var miner = MinerScene.Miner(new Vector3(0, 0, -2));
            MinerScene.OreBuyer(new Vector3(-10, 0, 0));
            int full = 0, storage = 0, freed = 0;
            Action onFull = () => full++, onFreed = () => freed++;
            UnityEngine.Events.UnityAction onStorage = () => storage++;
            Miner.OnMaxCapacityReached += onFull;
            Miner.OnMaxCapacityLiberated += onFreed;
            OreHunter.onStorageLimitReachedEvent.AddListener(onStorage);
            try
            {
                Host.Play();
                Host.Step();
                for (int hit = 0; hit < 3; hit++)
                    gold.GetHit(1, Vector3.zero, Vector3.up);
                // Three hits on the 3 HP gold leave 3 ores. Two are taken, and the third stays on
                // the ground while the full and storage-limit events fire once each.
                WalkOverOres(miner);
                Assert.Equal(2, MinerData.totalOreCollected);
                var left = Assert.Single(Ores());
                Assert.Equal((1, 1, 0), (full, storage, freed));

                // Half a second at the ore buyer sells the stack to 0 and raises the freed event
                // once. After that the leftover ore can be picked up.
                miner.transform.position = new Vector3(-10, 0, 0);
                Host.Run(0.5f);
                Assert.Equal(0, MinerData.totalOreCollected);
                Assert.Equal(1, freed);
                miner.transform.position = left.transform.position;
                Host.Step();
                Host.Step();
                Assert.False(left);
                Assert.Equal(1, MinerData.totalOreCollected);
            }
            finally
            {
                Miner.OnMaxCapacityReached -= onFull;
                Miner.OnMaxCapacityLiberated -= onFreed;
                OreHunter.onStorageLimitReachedEvent.RemoveListener(onStorage);
            }
        }

        [Fact]
        public void MiningBoostFillsWithStrikesBoostsTheMinerAndDecays()
        {
            var boost = new GameObject("Boost").AddComponent<MiningBoost>();
            // Two hits fill the bar, at most 0.5 s may pass between hits, and the boost lasts 1 s
            // with the Speed power only.
            Host.Set(boost, "numberOfHitsToActivate", 2);
            Host.Set(boost, "decaySpeed", 1);
            Host.Set(boost, "maxTimeBetweenHits", 0.5f);
            Host.Set(boost, "boostTime", 1);
            Host.Set(boost, "boostPowers", SpecialEffectType.Speed);
            var ui = new GameObject("BoostUI").AddComponent<MiningBoostUI>();
            var fill = new GameObject("Fill").AddComponent<Image>();
            var active = new GameObject("Active");
            Host.Set(ui, "fillBar", fill);
            Host.Set(ui, "boostActiveObj", active);
            MinerScene.Block(table, "Gold", Vector3.zero);
            MinerScene.Block(table, "Gold", new Vector3(0, 0, 1));
            var miner = MinerScene.Miner(new Vector3(0, 0, -2));
            var strikes = miner.GetComponentInChildren<MinerAnimationEvents>();
            Host.Play();
            Host.Step();

            strikes.Mine();
            // One strike fills half the bar. After 1.6 s without strikes it has drained to empty.
            Assert.Equal(0.5f, fill.fillAmount);
            Host.Run(1.6f);
            Assert.Equal(0f, fill.fillAmount);
            // Three strikes one frame apart fill the bar and turn the boost on. The miner gets
            // Speed but not the magnet, and 1.2 s later the boost is off again.
            for (int strike = 0; strike < 3; strike++, Host.Step())
                strikes.Mine();
            Assert.Equal(1f, fill.fillAmount);
            Assert.True(active.activeSelf);
            Assert.Equal(SpecialEffectType.Speed, Host.Get(miner, "boostEffects"));
            Assert.False(miner.IsMagnetActive);
            Host.Run(1.2f);
            Assert.False(active.activeSelf);
        }

        [Fact]
        public void BoostBuildingsGiveTheirBoostsForTheirTime()
        {
            var miner = MinerScene.Miner(new Vector3(0, 0, -2));
            var speed = new GameObject("Speed").AddComponent<Building_SpeedBoost>();
            Host.Set(speed, "speedMultiplier", 2f);
            Host.Set(speed, "buffTime", 3);
            var doubleOres = new GameObject("Double").AddComponent<Building_DoubleOresBoost>();
            Host.Set(doubleOres, "buffTime", 2);
            var coins = new GameObject("Coins").AddComponent<Building_CoinBurst>();
            Host.Set(coins, "coinReward", 40d);
            Host.Set(coins, "coinBurstFX", coins.gameObject.AddComponent<ParticleSystem>());
            var oreBurst = new GameObject("OreBurst").AddComponent<Building_OreBurst>();
            oreBurst.transform.position = new Vector3(5, 0, 5);
            Host.Set(oreBurst, "oreType", "Gold");
            Host.Set(oreBurst, "quantity", 3d);
            var mystery = new GameObject("Mystery").AddComponent<Building_MysteryBoost>();
            Host.Set(mystery, "data", new Building_Boost.BoostData { amount = 25 });
            // These statics are set up front so the currency checks start from a known state.
            MinerData.isBoosted = 0;
            MinerData.useClassicMoneyTrail = true;
            var started = new List<int>();
            var ended = new List<SpecialEffectType>();
            Action<int> onStart = started.Add;
            Action<SpecialEffectType> onEnd = ended.Add;
            Miner.OnSpeedBoostStarted += onStart;
            Miner.OnBuffEnded += onEnd;
            try
            {
                Host.Play();
                Host.Step();
                // Events raised during start-up are dropped so that only the boosts below count.
                started.Clear();
                speed.GiveBoost();
                doubleOres.GiveBoost();
                coins.GiveBoost();
                oreBurst.GiveBoost();
                mystery.GiveBoost();
                mystery.GiveBoost();
                Assert.Equal(2f, Host.Get(miner, "speedMultiplier"));
                Assert.True(MiningBlock.DoubleOres);
                // The expected 65 is the coin burst's 40 plus one 25 from the mystery data.
                Assert.Equal(65d, CurrencyManager.Currency);
                // Three gold ores appear 2 units above the ore-burst building at (5, 0, 5).
                Assert.Equal(3, Ores().Count(ore => ore.Ores == OreCalculator.ValueForOre("Gold") && Vector3.Distance(ore.transform.position, new Vector3(5, 2, 5)) < 0.1f));

                // DoubleOres ends after its 2 s. By 3.1 s the speed multiplier is back to 1, and
                // the start event has received 3, the speed buffTime, and later 0.
                Host.Run(2.1f);
                Assert.False(MiningBlock.DoubleOres);
                Host.Run(1f);
                Assert.Equal(1f, Host.Get(miner, "speedMultiplier"));
                Assert.Equal(new[] { 3, 0 }, started);
                Assert.Contains(SpecialEffectType.Speed, ended);
            }
            finally
            {
                Miner.OnSpeedBoostStarted -= onStart;
                Miner.OnBuffEnded -= onEnd;
            }
        }

        [Fact]
        public void ABarrelExplodesAfterItsTimeOnTheBlocksInItsRadius()
        {
            // Block builds the barrel from the given object, which is why the result is cast back
            // to Barrel.
            var barrel = MinerScene.Block(table, "Stone", Vector3.zero, new GameObject("Barrel").AddComponent<Barrel>().gameObject) as Barrel;
            Host.Set(barrel, "explodingLayer", (LayerMask)(1 << MinerScene.BlockLayer));
            Host.Set(barrel, "radius", 1.5f);
            Host.Set(barrel, "explodingTime", 1f);
            var near = MinerScene.Block(table, "Gold", new Vector3(1, 0, 0));
            var far = MinerScene.Block(table, "Gold", new Vector3(3, 0, 0));
            Host.Play();

            barrel.GetHit(1, Vector3.zero, Vector3.up);
            // At 0.5 s of the 1 s fuse nothing has been damaged. By 1.1 s the barrel is gone, the
            // block 1 away inside the 1.5 radius has taken damage, and the block 3 away has not.
            Host.Run(0.5f);
            Assert.Equal(0f, near.CurrentState);
            Host.Run(0.6f);
            Assert.False(barrel);
            Assert.True(near.CurrentState > 0f);
            Assert.Equal(0f, far.CurrentState);
        }

        [Fact]
        public void AnObeliskBreaksItsPartsAndDespawnsAfterItsHitsAndTakesNoMore()
        {
            var obelisk = new GameObject("Obelisk") { layer = MinerScene.BlockLayer }.AddComponent<MiningStructure>();
            obelisk.gameObject.AddComponent<BoxCollider>();
            var destroyed = new UnityEngine.Events.UnityEvent();
            int destroyedEvents = 0;
            destroyed.AddListener(() => destroyedEvents++);
            Host.Set(obelisk, "onDestroyedEvent", destroyed);
            var strikes = MinerScene.Miner(new Vector3(0, 0, -2)).GetComponentInChildren<MinerAnimationEvents>();
            var parts = new GameObject("Parts");
            parts.transform.SetParent(obelisk.transform);
            var bodies = Enumerable.Range(0, 4).Select(i =>
            {
                var part = new GameObject("Part" + i);
                part.transform.SetParent(parts.transform);
                part.transform.localPosition = Vector3.up * i;
                var body = part.AddComponent<Rigidbody>();
                body.isKinematic = true;
                body.useGravity = false;
                return body;
            }).ToList();
            // Children without a Rigidbody also sit under the parts parent, and the obelisk must
            // get past them.
            for (int i = 0; i < 6; i++)
                Make("Trim" + i, parts.transform);
            Host.Set(obelisk, "partsParent", parts.transform);
            Host.Set(obelisk, "hitsToBreak", 2);
            Host.Set(obelisk, "timeAfterBreak", 1f);
            Host.Play();
            Host.Step();
            // Earlier ad and damage records are cleared or saved so the checks below see only this
            // obelisk's break.
            Selrenor.MobileMonetization.AdvertisingSystem.Shown.Clear();
            double damageBefore = Stats.DamageDealt;

            strikes.Mine();
            // No part is released after the first strike. After three strikes the first two bodies
            // fall, the third stays kinematic, and one ad is shown.
            Assert.All(bodies, b => Assert.True(b.isKinematic));
            strikes.Mine();
            strikes.Mine();
            Assert.False(bodies[0].isKinematic);
            Assert.False(bodies[1].isKinematic);
            Assert.True(bodies[2].isKinematic);
            Assert.Single(Selrenor.MobileMonetization.AdvertisingSystem.Shown);
            // After timeAfterBreak the obelisk is inactive. Damage dealt has grown by 2, the
            // hitsToBreak count, and the destroyed event fired once.
            Host.Run(1.1f);
            Assert.False(obelisk.gameObject.activeSelf);
            Assert.Equal(2d, Stats.DamageDealt - damageBefore);
            Assert.Equal(1, destroyedEvents);

            Host.Run(2f);
            // Vibrations are cleared so the empty check covers only the strike at the despawned
            // obelisk.
            MMVibrationManager.Played.Clear();
            strikes.Mine();
            Assert.Empty(MMVibrationManager.Played);
        }
    }
}
