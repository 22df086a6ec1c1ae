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
    public class MonetizationTests : SceneTest
    {
        Miner miner;

        public MonetizationTests()
        {
            MinerScene.Pool(MinerScene.OreTable());
            miner = MinerScene.Miner(new Vector3(0, 0, -20));
            AdvertisingSystem.RewardedAvailable = true;
            AdvertisingSystem.Shown.Clear();
            MMVibrationManager.Played.Clear();
            Make("DeliverZone").AddComponent<DeliverZone>();
        }

        static T Screen<T>(string name) where T : Component
        {
            var screen = Make(name).AddComponent<T>();
            Host.Set(screen, "activeButton", Make("Active"));
            Host.Set(screen, "inactiveButton", Make("Inactive"));
            return screen;
        }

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
            Make("Game").AddComponent<GameController>();
            return manager;
        }

        GameObject PowerUpPrefab()
        {
            var prefab = Host.Prefab(Make("PowerUp"));
            prefab.AddComponent<BoxCollider>().isTrigger = true;
            prefab.AddComponent<SpecialPickaxe>();
            return prefab;
        }

        [Fact]
        public void TheManagerSpawnsTheSpecialPickaxeCountsTheInterstitialTimerAndTimesPowerUps()
        {
            var manager = Manager(PowerUpPrefab());
            Host.Play();
            Host.Run(1f);

            var pickaxe = Object.FindObjectOfType<SpecialPickaxe>();
            Assert.NotNull(pickaxe);
            Assert.Equal(MonetizationManager.CurrentSpecialType, pickaxe.Type);
            Assert.InRange(ES3.Load("InterstitialSecondsLeft", 0f), 8.9f, 9.1f);

            manager.ReceiveBuff(SpecialEffectType.Reach);
            Assert.Equal(1.5f, PickAxe.ReachMultiplier);
            Assert.True(GameManager.Instance.ReachIndicator.IsShown);
            Host.Run(2.1f);
            Assert.Equal(1f, PickAxe.ReachMultiplier);
            Assert.False(GameManager.Instance.ReachIndicator.IsShown);
        }

        [Fact]
        public void TouchingTheSpecialPickaxeOpensItsScreenWhoseAdGivesThePowerUp()
        {
            var manager = Manager(PowerUpPrefab());
            var screen = Screen<SpecialPickaxeScreen>("PickaxeScreen");
            Host.Set(screen, "txtReward", (TMP_Text)Make("Reward").AddComponent<TextMeshProUGUI>());
            Host.Set(screen, "missButton", Make("Miss").AddComponent<Button>());
            var icon = Make("Icon");
            Host.Set(screen, "pickaxeImages", new List<SpecialEffectAndObject> { new SpecialEffectAndObject { SpecialEffectType = SpecialEffectType.Reach, ReferencedObject = icon } });
            GameController.Instance?.StackedPickaxeIndexList.Clear();
            miner.tag = "Tag Character";
            Host.Play();
            GameController.Instance.StackedPickaxeIndexList.Add(0);
            GameController.Instance.PickaxeTypeShiftumbers.Add((int)SpecialEffectType.Reach);
            Host.Run(1.2f);
            var pickaxe = Object.FindObjectOfType<SpecialPickaxe>();
            Host.Set(manager, "currentSpecialType", SpecialEffectType.Reach);

            miner.transform.position = pickaxe.transform.position;
            Host.Run(0.1f);
            Assert.False(pickaxe);
            Assert.True(screen.IsShowing);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(icon.activeSelf);

            screen.MissIt();
            Assert.True(screen.IsShowing);
            screen.WatchAd();
            Assert.Contains("Haptic Success", MMVibrationManager.Played);
            Assert.Equal(1.5f, PickAxe.ReachMultiplier);
            Assert.False(screen.IsShowing);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TheFreeUpgradeScreenShowsTheLevelAndUpgradesOnAWatchedAdButNotOnAnUnreadyOne()
        {
            var pickaxes = ScriptableObject.CreateInstance<PickaxeTable>();
            pickaxes.upgrades = new List<PickaxeUpgradeDefinition> { new PickaxeUpgradeDefinition { damage = 2 }, new PickaxeUpgradeDefinition { damage = 5, price = 100 } };
            var upgrader = Make("Tool").AddComponent<BoxCollider>().gameObject;
            upgrader.GetComponent<BoxCollider>().isTrigger = true;
            upgrader.AddComponent<Interactable>();
            Make("Node", upgrader.transform);
            var tool = upgrader.AddComponent<Building_ToolUpgrade>();
            tool.type = BuildingType.PickAxe;
            Host.Set(tool, "pickaxeTable", pickaxes);
            Host.Set(tool, "upgradeText", (TMP_Text)Make("Text").AddComponent<TextMeshProUGUI>());
            Host.Set(tool, "animator", upgrader.AddComponent<Animator>());
            Host.Set(tool, "timePerLevelDecRate", AnimationCurve.Constant(0, 1, 1));
            tool.BoardTL.ADUpgradeBtn = Make("AdButton");
            var screen = Screen<FreePickaxeUpgradeScreen>("FreePickaxe");
            screen.type = BuildingType.PickAxe;
            Host.Set(screen, "rvButtons", Make("RV"));
            Host.Set(screen, "upgradeProgressFillImg", Make("Fill").AddComponent<Image>());
            var level = (TextMeshProUGUI)Make("Level").AddComponent<TextMeshProUGUI>();
            Host.Set(screen, "currentLevelText", level);
            Host.Set(screen, "attackPlusText", Make("Attack").AddComponent<TextMeshProUGUI>());
            Host.Play();
            Host.Step();

            miner.transform.position = upgrader.transform.position;
            Host.Run(0.1f);
            Assert.True(screen.IsShowing);
            Assert.Equal("Pickaxe Level 1", level.text);

            AdvertisingSystem.RewardedAvailable = false;
            screen.WatchAd();
            Assert.False(screen.IsShowing);
            Assert.Equal(0, tool.currentLevel);

            AdvertisingSystem.RewardedAvailable = true;
            screen.Show();
            screen.WatchAd();
            Assert.Equal(1, tool.currentLevel);
            Assert.False(tool.BoardTL.ADUpgradeBtn.activeSelf);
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
            Host.Play();
            Miner.OnSpeedBoostStarted(3);
            var icon = Object.FindObjectOfType<BuffIconHUD>();
            Assert.Equal("00:03", icon.timerText.text);
            Host.Run(1.5f);
            Assert.Equal("00:01", icon.timerText.text);
            var buff = ((List<BuffInfo>)Host.Get(Object.FindObjectOfType<BuffOnUI>(), "activeBuffs"))[0];
            Assert.False(buff.ended);
            Host.Run(2f);
            Assert.True(buff.ended);
        }

        [Fact]
        public void AMutatedBuffBecomesACalloutWhoseAdStartsTheBuff()
        {
            var hud = BuffHud();
            Shop.Instance.buffsShopReference.reachBuff.data.IsMutated = true;
            try
            {
                Host.Play();
                Miner.OnReachBoostStarted(60);
                var callout = Object.FindObjectOfType<RVCalloutUI>();
                Assert.Equal(SpecialEffectType.Reach, callout.buffType);
                Assert.Empty((List<BuffInfo>)Host.Get(hud, "activeBuffs"));

                callout.ButtonClicked();
                var buffs = (List<BuffInfo>)Host.Get(hud, "activeBuffs");
                Assert.Single(buffs);
                Assert.Equal(300, buffs[0].duration);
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
