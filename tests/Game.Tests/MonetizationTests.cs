/*
 * Exercises the monetization flows end to end in a built scene: the timed special-pickaxe spawn
 * and interstitial cooldown, the reward screens for the pickaxe power-up, the free upgrades and
 * the ship call, and the buff HUD with its rewarded-ad callouts. The constructor builds a miner,
 * an ore pool and a deliver zone for every test, and resets the static ad and vibration state the
 * assertions read. Helper methods assemble components by filling their named fields through
 * Host.Set, then each test calls Host.Play before driving time with Host.Run or Host.Step. Static
 * events and the shop's mutation flag are restored in finally blocks, because they outlive a
 * single test.
 */
using System.Collections.Generic;
using AdventureMiner;
using Example;
using MoreMountains.NiceVibrations;
using Selrenor.MobileMonetization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own scene from the
    /// constructor.
    /// </summary>
    public class MonetizationTests : SceneTest
    {
        Miner miner;
        /// <summary>
        /// The same table feeds both the ore pool in the constructor and the gold blocks in the
        /// pickaxe test, so the ores that drop match the pooled ores.
        /// </summary>
        readonly OreTable table = MinerScene.OreTable();

        /// <summary>
        /// The miner starts at z -20, away from the buyer at z 5 and the test blocks at z -10, so
        /// nothing triggers until a test moves it.
        /// </summary>
        public MonetizationTests()
        {
            MinerScene.Pool(table);
            miner = MinerScene.Miner(new Vector3(0, 0, -20));
            // Rewarded ads succeed by default, and a test turns them off only to check an unready
            // ad. Shown and Played are static, so they are cleared to stop earlier tests leaking
            // into the asserts.
            AdvertisingSystem.RewardedAvailable = true;
            AdvertisingSystem.Shown.Clear();
            MMVibrationManager.Played.Clear();
            // The ship call test expects no active DeliverZone while its screen shows, so one has
            // to exist from the start.
            Make("DeliverZone").AddComponent<DeliverZone>();
        }

        /// <summary>
        /// Every screen here needs both button objects filled before it can show or hide.
        /// </summary>
        static T Screen<T>(string name) where T : Component
        {
            var screen = Make(name).AddComponent<T>();
            Host.Set(screen, "activeButton", Make("Active"));
            Host.Set(screen, "inactiveButton", Make("Inactive"));
            return screen;
        }

        /// <summary>
        /// These values drive later asserts: the 10 s interstitial gap, a reach buff of 1.5 and a
        /// coin multiplier of 2. The native ad canvas starts inactive.
        /// </summary>
        MonetizationManager Manager(GameObject powerUpPrefab)
        {
            Make("PickAxe").AddComponent<PickAxe>();
            var canvas = Make("NativeAd").AddComponent<NativeAdCanvas>();
            canvas.gameObject.SetActive(false);
            var manager = Make("Monetization").AddComponent<MonetizationManager>();
            Host.Set(manager, "randomPowerUpPrefab", powerUpPrefab);
            Host.Set(manager, "buttonads", Make("AdsButton"));
            Host.Set(manager, "minTimeBetweenInterstitials", 10f);
            Host.Set(manager, "reachBuff", 1.5f);
            Host.Set(manager, "reachBuffTime", 2);
            Host.Set(manager, "coinMultiplier", 2f);
            Host.Set(manager, "doubleOresBuffTime", 2);
            Make("Game").AddComponent<GameController>();
            return manager;
        }

        /// <summary>The gold block gives three ores, which the miner collects and sells at the buyer.</summary>
        void MineAndSell(MiningBlock gold)
        {
            // Three hits of damage 1 break the block into its three ores.
            for (int hit = 0; hit < 3; hit++)
                gold.GetHit(1, Vector3.zero, Vector3.up);
            WalkOverOres(miner);
            // Standing at the buyer for 0.5 s sells the carried ores. Walking back to z -20 and
            // waiting 0.1 s leaves the buyer's area, so the next call can enter it again.
            miner.transform.position = new Vector3(0, 0, 5);
            Host.Run(0.5f);
            miner.transform.position = new Vector3(0, 0, -20);
            Host.Run(0.1f);
        }

        GameObject PowerUpPrefab()
        {
            var prefab = Host.Prefab(Make("PowerUp"));
            // The power-up has to be a trigger so that a miner walking onto it is detected.
            prefab.AddComponent<BoxCollider>().isTrigger = true;
            prefab.AddComponent<SpecialPickaxe>();
            return prefab;
        }

        [Fact]
        public void TheManagerSpawnsTheSpecialPickaxeAndShowsAnInterstitialOnceItsTimerRunsOut()
        {
            var manager = Manager(PowerUpPrefab());
            Host.Set(manager, "timeToNextPickaxe", 30f);
            var shown = new List<string>();
            System.Action<string> onShown = shown.Add;
            MonetizationManager.OnInterstitialShowed += onShown;
            try
            {
                Host.Play();
                // With a 10 s gap and 1 s of play, the saved interstitial countdown is about 10 -
                // 1 = 9, hence the 8.9 to 9.1 range.
                Host.Run(1f);

                var pickaxe = Object.FindObjectOfType<SpecialPickaxe>();
                Assert.NotNull(pickaxe);
                Assert.Equal(MonetizationManager.CurrentSpecialType, pickaxe.Type);
                // Each schedule starts from the set time: a first power-up adds it once more
                manager.ReceiveSpecialPickaxe();
                manager.ReceiveSpecialPickaxe();
                Assert.Equal(60f, manager.GetTimeToNextPickaxe());
                Assert.InRange(ES3.Load("InterstitialSecondsLeft", 0f), 8.9f, 9.1f);

                // After the reset, 10.1 s passes the 10 s gap, so the deliver interstitial fires
                // once and reports its "Deliver" placement to the handler.
                MonetizationManager.ResetInterstitialTimer();
                Host.Run(10.1f);
                MonetizationManager.CallInterstitialDeliver();
                Assert.Equal(new[] { "Deliver" }, shown);
            }
            finally
            {
                // The event is static, so the handler is removed even if an assert fails.
                MonetizationManager.OnInterstitialShowed -= onShown;
            }
        }

        [Fact]
        public void TouchingTheSpecialPickaxeOpensItsScreenWhoseAdGivesThePowerUpForItsTime()
        {
            var manager = Manager(PowerUpPrefab());
            MinerScene.OreBuyer(new Vector3(0, 0, 5));
            var golds = new[] { MinerScene.Block(table, "Gold", new Vector3(0, 0, -10)), MinerScene.Block(table, "Gold", new Vector3(3, 0, -10)) };
            var screen = Screen<SpecialPickaxeScreen>("PickaxeScreen");
            Host.Set(screen, "txtReward", (TMP_Text)Make("Reward").AddComponent<TextMeshProUGUI>());
            Host.Set(screen, "missButton", Make("Miss").AddComponent<Button>());
            var icon = Make("Icon");
            Host.Set(screen, "pickaxeImages", new List<SpecialEffectAndObject> { new SpecialEffectAndObject { SpecialEffectType = SpecialEffectType.Coins, ReferencedObject = icon } });
            // The list is cleared before play and filled after it, so the pickaxe spawned during
            // the 1.2 s run is a Coins pickaxe at index 0.
            GameController.Instance?.StackedPickaxeIndexList.Clear();
            // The pickup is touched while the miner has this tag, and "Player" is restored before
            // mining.
            miner.tag = "Tag Character";
            Host.Play();
            GameController.Instance.StackedPickaxeIndexList.Add(0);
            GameController.Instance.PickaxeTypeShiftumbers.Add((int)SpecialEffectType.Coins);
            Host.Run(1.2f);
            var pickaxe = Object.FindObjectOfType<SpecialPickaxe>();
            // Forcing Coins makes the screen choose the Coins entry in pickaxeImages, whose icon
            // is asserted active.
            Host.Set(manager, "currentSpecialType", SpecialEffectType.Coins);

            miner.transform.position = pickaxe.transform.position;
            Host.Run(0.1f);
            Assert.False(pickaxe);
            Assert.True(screen.IsShowing);
            // The game stays paused (timeScale 0) while the screen is open.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(icon.activeSelf);

            // Missing does not close the screen at once. Only the watched ad closes it, plays the
            // success haptic and unpauses.
            screen.MissIt();
            Assert.True(screen.IsShowing);
            screen.WatchAd();
            Assert.Contains("Haptic Success", MMVibrationManager.Played);
            Assert.False(screen.IsShowing);
            Assert.Equal(1f, Time.timeScale);
            miner.tag = "Player";
            MineAndSell(golds[0]);
            // The buffed sale earns 60 and the later unbuffed sale adds 30 (90 - 60), so the coin
            // buff doubled a 30 sale by coinMultiplier 2. After 2 s more the buff has expired.
            Assert.Equal(60d, CurrencyManager.Currency);
            Host.Run(2f);
            MineAndSell(golds[1]);
            Assert.Equal(90d, CurrencyManager.Currency);
        }

        /// <summary>
        /// valueText is both the field name and the object name, so each screen subclass gets its
        /// own value text filled.
        /// </summary>
        T FreeScreen<T>(BuildingType type, string valueText) where T : FreeUpgradeScreen
        {
            var screen = Screen<T>(typeof(T).Name);
            screen.type = type;
            Host.Set(screen, "rvButtons", Make("RV"));
            Host.Set(screen, "upgradeProgressFillImg", Make("Fill").AddComponent<Image>());
            Host.Set(screen, "currentLevelText", Make("Level").AddComponent<TextMeshProUGUI>());
            Host.Set(screen, valueText, Make(valueText).AddComponent<TextMeshProUGUI>());
            return screen;
        }

        static string Text(Object screen, string field) => ((TMP_Text)Host.Get(screen, field)).text;

        [Fact]
        public void FreeUpgradeScreensShowTheNextLevelAndUpgradeAndCloseOnAWatchedAdButNotOnAnUnreadyOne()
        {
            var tool = MinerScene.Upgrader<Building_ToolUpgrade>(Vector3.zero);
            tool.type = BuildingType.PickAxe;
            Host.Set(tool, "pickaxeTable", MinerScene.Pickaxes());
            Host.Set(tool, "upgradeText", (TMP_Text)Make("Text").AddComponent<TextMeshProUGUI>());
            tool.BoardTL.ADUpgradeBtn = Make("AdButton");
            var stacks = ScriptableObject.CreateInstance<StackCapacityTable>();
            // The stack screen text is asserted to read capacity 7, which is the first entry's
            // capacity.
            stacks.upgrades = new List<StackUpgradeDefinition> { new StackUpgradeDefinition { capacity = 7 }, new StackUpgradeDefinition { capacity = 9, price = 30 } };
            var stack = MinerScene.Upgrader<Building_StackCapacity>(new Vector3(10, 0, 0));
            stack.type = BuildingType.Stack;
            Host.Set(stack, "stackTable", stacks);
            Host.Set(stack, "secondaryStackTable", stacks);
            Host.Set(stack, "upgradeText", (TMP_Text)Make("StackText").AddComponent<TextMeshProUGUI>());
            var screen = FreeScreen<FreePickaxeUpgradeScreen>(BuildingType.PickAxe, "attackPlusText");
            var stackScreen = FreeScreen<FreeStackUpgradeScreen>(BuildingType.Stack, "newCapacityText");
            Host.Play();
            Host.Step();

            miner.transform.position = tool.transform.position;
            Host.Run(0.1f);
            Assert.True(screen.IsShowing);
            Assert.Equal(("Pickaxe Level 1", "Mining Strength: 2"), (Text(screen, "currentLevelText"), Text(screen, "attackPlusText")));

            // An unready ad still closes the screen but gives no upgrade, so the level stays 0.
            AdvertisingSystem.RewardedAvailable = false;
            screen.WatchAd();
            Assert.False(screen.IsShowing);
            Assert.Equal(0, tool.currentLevel);

            AdvertisingSystem.RewardedAvailable = true;
            // Walking away and back makes the miner enter the upgrader again, which reopens the
            // screen.
            miner.transform.position = new Vector3(0, 0, -20);
            Host.Run(0.1f);
            miner.transform.position = tool.transform.position;
            Host.Run(0.1f);
            screen.WatchAd();
            Assert.Equal(1, tool.currentLevel);
            Assert.False(screen.IsShowing);

            miner.transform.position = stack.transform.position;
            Host.Run(0.1f);
            Assert.True(stackScreen.IsShowing);
            Assert.Equal(("Stack Level 1", "Max Capacity: 7"), (Text(stackScreen, "currentLevelText"), Text(stackScreen, "newCapacityText")));
        }

        [Fact]
        public void ShipCallScreenPausesWhileShownAndCallsTheShipOnAWatchedAd()
        {
            Manager(PowerUpPrefab());
            var screen = Screen<ShipCallScreen>("ShipCall");
            int calls = 0;
            System.Action onCall = () => calls++;
            ShipCallScreen.OnMustCallShip += onCall;
            try
            {
                Host.Play();
                screen.Show();
                Assert.Equal(0f, Time.timeScale);
                // While the ship call screen shows, no DeliverZone is active.
                Assert.False(Object.FindObjectOfType<DeliverZone>());
                screen.WatchAd();
                Assert.Equal(1, calls);
                Assert.False(screen.IsShowing);
                Assert.Equal(1f, Time.timeScale);
            }
            finally
            {
                ShipCallScreen.OnMustCallShip -= onCall;
            }
        }

        /// <summary>
        /// Builds the buff HUD with an icon prefab and a callout prefab that holds its own
        /// BuffIconHUD. Every sprite field gets a 1×1 sprite so none is null.
        /// </summary>
        BuffOnUI BuffHud()
        {
            var hud = Make("Buffs").AddComponent<BuffOnUI>();
            var prefab = Host.Prefab(Make("BuffIcon"));
            prefab.AddComponent<RectTransform>();
            var icon = prefab.AddComponent<BuffIconHUD>();
            IconParts(icon, prefab);
            var callout = Host.Prefab(Make("Callout"));
            callout.AddComponent<RectTransform>();
            var rv = callout.AddComponent<RVCalloutUI>();
            Host.Set(rv, "timerImage", Make("Timer", callout.transform).AddComponent<Image>());
            Host.Set(rv, "buffIcon", Make("Icon", callout.transform).AddComponent<Image>());
            Host.Set(rv, "rvButton", Make("Button", callout.transform).AddComponent<Button>());
            rv.rectBuff = Make("Rect", callout.transform).AddComponent<RectTransform>();
            var calloutIcon = Make("CalloutIcon", callout.transform);
            rv.buffIconHUD = calloutIcon.AddComponent<BuffIconHUD>();
            IconParts(rv.buffIconHUD, calloutIcon);
            Host.Set(hud, "boostPrefab", prefab);
            Host.Set(hud, "rvCalloutPrefab", callout);
            foreach (var sprite in new[] { "speedIcon", "strengthIcon", "reachIcon", "doubleOresIcon", "magnetIcon", "randomIcon" })
                Host.Set(hud, sprite, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
            foreach (var position in new[] { "buffsPosition", "calloutsPosition", "centerPosition" })
                Host.Set(hud, position, Make(position).AddComponent<RectTransform>());
            return hud;
        }

        /// <summary>
        /// Fills the parts a BuffIconHUD needs, both for the standalone icon and for the callout's
        /// icon.
        /// </summary>
        static void IconParts(BuffIconHUD icon, GameObject on)
        {
            Host.Set(icon, "animator", on.AddComponent<Animator>());
            Host.Set(icon, "mainIcon", Make("Main", on.transform).AddComponent<Image>());
            Host.Set(icon, "animationIcon", Make("Anim", on.transform).AddComponent<Image>());
            Host.Set(icon, "animationParent", Make("AnimParent", on.transform).transform);
            Host.Set(icon, "movingIcon", Make("Moving", on.transform).transform);
            icon.timerText = Make("Timer", on.transform).AddComponent<TextMeshProUGUI>();
            Host.Set(icon, "animationTime", 0.5f);
            Host.Set(icon, "moveTime", 0.2f);
        }

        [Fact]
        public void ABoostShowsItsIconWithATimerThatEndsOnTime()
        {
            BuffHud();
            var speed = Make("Speed").AddComponent<Building_SpeedBoost>();
            Host.Set(speed, "speedMultiplier", 2f);
            Host.Set(speed, "buffTime", 3);
            Host.Play();
            speed.GiveBoost();
            var icon = Object.FindObjectOfType<BuffIconHUD>();
            // With buffTime 3 the timer starts at 00:03. After 1.5 s, 1.5 s remain and it reads
            // 00:01, so the display drops the fraction.
            Assert.Equal("00:03", icon.timerText.text);
            Host.Run(1.5f);
            Assert.Equal("00:01", icon.timerText.text);
            var buffs = (List<BuffInfo>)Host.Get(Object.FindObjectOfType<BuffOnUI>(), "activeBuffs");
            // The reference is kept so the buff can be checked after it leaves the list. At 3.5 s
            // it has ended, been removed, and its icon destroyed.
            var buff = buffs[0];
            Assert.False(buff.ended);
            Host.Run(2f);
            Assert.True(buff.ended);
            Assert.Empty(buffs);
            Assert.False(icon);
        }

        [Fact]
        public void AMutatedBuffBecomesACalloutWhoseWatchedAdBuffsTheMinerAndWhoseUnreadyAdLeavesTheHudOn()
        {
            var hud = BuffHud();
            Manager(PowerUpPrefab());
            var boost = Make("ReachBoost").AddComponent<Building_ReachBoost>();
            Host.Set(boost, "reachMultiplier", 1.2f);
            Host.Set(boost, "buffTime", 60);
            // A mutated reach buff turns the boost into a rewarded-ad callout. The flag is on a
            // shared shop instance, so finally resets it.
            Shop.Instance.buffsShopReference.reachBuff.data.IsMutated = true;
            try
            {
                Host.Play();
                Host.Step();
                boost.GiveBoost();
                var callout = Object.FindObjectOfType<RVCalloutUI>();
                Assert.Equal(SpecialEffectType.Reach, callout.effectType);
                var buffs = (List<BuffInfo>)Host.Get(hud, "activeBuffs");

                // With no ad ready, the click leaves the HUD active, adds no Reach buff, and keeps
                // the miner at the boost's own 1.2 reach.
                AdvertisingSystem.RewardedAvailable = false;
                var button = (Button)Host.Get(callout, "rvButton");
                button.onClick.Invoke();
                Host.Run(1f);
                Assert.True(hud.gameObject.activeSelf);
                Assert.DoesNotContain(buffs, buff => buff.buffType == SpecialEffectType.Reach);
                Assert.Equal(1.2f, Host.Get(miner, "reachMultiplier"));

                // A watched ad applies the manager's reachBuff of 1.5 and adds a single Reach
                // buff, asserted with duration 300. A second later the callout's ready sound is
                // playing.
                AdvertisingSystem.RewardedAvailable = true;
                button.onClick.Invoke();
                Assert.Equal(1.5f, Host.Get(miner, "reachMultiplier"));
                Assert.Equal(300, Assert.Single(buffs, buff => buff.buffType == SpecialEffectType.Reach).duration);
                Host.Run(1f);
                Assert.Equal(AudioFX_Solo.Fx.Rv_Ready, AudioFX_Solo.Instance.Playing);
            }
            finally
            {
                Shop.Instance.buffsShopReference.reachBuff.data.IsMutated = false;
            }
        }
    }
}
