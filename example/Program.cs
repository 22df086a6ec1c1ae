// The start: Unity loads a scene and calls its scripts; here the engine is a stand-in, so this
// program does the host's part and no more. It builds one small scene in code from the game's real
// classes, runs frames with scripted input (the stick, the mining animation event, the root motion
// that walks the miner) and prints what the game logs.
using System;
using System.Collections.Generic;
using System.IO;
using AdventureMiner;
using AlbeTro;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Scales the animator's "move" value into units per second for the hand-made root motion
        /// in Walk. If move stayed at 1, a 0.45-second walk would cover about 1.8 units.
        /// </summary>
        const float WalkSpeed = 4f;

        /// <summary>
        /// Runs one scene, chosen by the single argument "miner" or "vibration". Returns 2 for a
        /// bad argument, 1 if Host recorded any exception, and 0 otherwise.
        /// </summary>
        public static int Main(string[] args)
        {
            // Any argument count other than one leaves scene null, which fails the check below.
            string scene = args.Length == 1 ? args[0] : null;
            if (scene != "miner" && scene != "vibration")
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- miner|vibration");
                return 2;
            }
            // A new game each run: the saves go to a fresh data folder.
            Host.Reset(Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N")));
            if (scene == "miner") Miner();
            else Vibration();
            // Exceptions are gathered by Host during the run and printed only after the scene
            // ends.
            foreach (var e in Host.Exceptions) Console.Error.WriteLine(e);
            return Host.Exceptions.Count == 0 ? 0 : 1;
        }

        static void Say(string what) => Console.WriteLine("> " + what);

        /// <summary>
        /// Builds the scene and starts the host with one frame. It then scripts the run: walk to
        /// the blocks, strike until they are gone, walk over the ores, sell them, and upgrade the
        /// pickaxe.
        /// </summary>
        static void Miner()
        {
            var table = MinerScene.OreTable();
            MinerScene.Pool(table);
            MinerScene.Block(table, "Stone", new Vector3(0, 0, -3));
            MinerScene.Block(table, "Gold", new Vector3(0, 0, -4));
            var miner = MinerScene.Miner(Vector3.zero);
            // The 180-degree turn makes forward point to -z, toward the Stone block at z -3 and
            // the Gold block behind it at z -4.
            miner.transform.rotation = Quaternion.Euler(0, 180, 0);
            // Both buildings stand at z -5.5, the buyer at x 4 and the upgrader 4 units further
            // along x.
            var buyer = MinerScene.OreBuyer(new Vector3(4, 0, -5.5f));
            var upgrader = MinerScene.Upgrader<Building_ToolUpgrade>(new Vector3(8, 0, -5.5f));
            upgrader.type = BuildingType.PickAxe;
            Host.Set(upgrader, "pickaxeTable", MinerScene.Pickaxes());
            Host.Set(upgrader, "upgradeText", new GameObject("UpgradeText").AddComponent<TextMeshProUGUI>());

            new GameObject("Currency").AddComponent<CurrencyManager>();
            var hud = new GameObject("Hud").AddComponent<CurrencyHUD>();
            var coins = new GameObject("CurrencyText").AddComponent<TextMeshProUGUI>();
            Host.Set(hud, "currencyText", coins);
            var visuals = new GameObject("Visuals").AddComponent<VisualUpdater>();
            // Two pickaxe objects with one level per pickaxe.
            var pickaxes = new[] { new GameObject("Pickaxe0"), new GameObject("Pickaxe1") };
            Host.Set(visuals, "levelPickaxes", pickaxes);
            Host.Set(visuals, "levelsPerPickaxe", 1);
            Host.Set(visuals, "animator", visuals.gameObject.AddComponent<Animator>());
            Host.Set(visuals, "stackFullOverlay", new GameObject("StackOverlay").transform);
            Host.Set(visuals, "pickaxeObjects", new List<SpecialEffectAndObject>());
            Host.Set(visuals, "buffObjects", new List<SpecialEffectAndObject>());

            var stick = new GameObject("Stick").AddComponent<FloatingJoystick>();
            var background = new GameObject("Background").AddComponent<RectTransform>();
            background.SetParent(stick.transform, false);
            Host.Set(stick, "background", background);
            Host.Set(new GameObject("Input").AddComponent<JoystickInputManager>(), "joystick", stick);
            new GameObject("Game").AddComponent<GameController>();
            var animator = miner.GetComponentInChildren<Animator>();
            var events = miner.GetComponentInChildren<MinerAnimationEvents>();
            // Play starts the host, and one Step runs a frame before any input is given.
            Host.Play();
            Host.Step();

            // Presses the stick, holds it for the given seconds one frame at a time, then releases
            // it and steps once more. The frame count is seconds divided by Time.deltaTime,
            // rounded up.
            void Walk(Vector2 direction, float seconds)
            {
                // The press lands 50 pixels from the background's position in the given direction.
                var pointer = new PointerEventData { position = (Vector2)background.position + direction * 50f };
                stick.OnPointerDown(pointer);
                for (float t = 0f; t < seconds; t += Time.deltaTime)
                {
                    Host.Step();
                    // Root motion: the walk animation carries the miner forward.
                    miner.transform.position += miner.transform.forward * animator.GetFloat("move") * WalkSpeed * Time.deltaTime;
                }
                // The extra Step after release lets the game see the released stick before the
                // position is printed.
                stick.OnPointerUp(pointer);
                Host.Step();
                Say($"the miner stands at {miner.transform.position}");
            }

            Say("the stick walks the miner to the blocks");
            Walk(Vector2.up, 0.45f);
            Say("the mining animation strikes");
            // At most 12 strikes, stopping early once no MiningBlock is left. Each strike is
            // followed by half a second of frames.
            for (int i = 0; i < 12 && UnityEngine.Object.FindObjectsOfType<MiningBlock>().Length > 0; i++)
            {
                // Calls by hand the handler the mining animation's event would reach.
                events.Mine();
                Host.Run(0.5f);
            }
            Say($"blocks left: {UnityEngine.Object.FindObjectsOfType<MiningBlock>().Length}, ores on the ground: {UnityEngine.Object.FindObjectsOfType<CollectableOre>().Length}");
            Say("the miner walks over the ores");
            Walk(Vector2.up, 0.8f);
            Say($"ores in the backpack: {MinerData.totalOreCollected}");
            Say("the miner walks to the ore buyer");
            Walk(Vector2.left, 1.1f);
            // Frames pass at the buyer after the walk: 1 second here, and 2 seconds at the
            // upgrader below.
            Host.Run(1f);
            Say($"ores in the backpack: {MinerData.totalOreCollected}, coins: {coins.text}");
            Say("the miner walks to the tool upgrader");
            Walk(Vector2.left, 1f);
            Host.Run(2f);
            // The closing summary is printed without the "> " prefix that Say adds.
            Console.WriteLine($"ores: {MinerData.totalOreCollected}, currency: {CurrencyManager.Currency}, pickaxe level: {upgrader.currentLevel}");
        }

        /// <summary>
        /// Fills a database with two named vibration assets and hands it to the vibrator. The test
        /// screen's controls are set in code to play a single tap, three taps, and a continuous
        /// pattern stopped by a second press.
        /// </summary>
        static void Vibration()
        {
            var db = ScriptableObject.CreateInstance<VibrationDataDB>();
            db.VibrationDataAssets = new List<VibrationDataAsset>
            {
                Asset("Vibration_1", new VibrationData { type = VibrationType.Haptic, haptic = HapticTypes.Success }),
                Asset("Vibration_2", new VibrationData { type = VibrationType.Transient, intensity = 0.5f, sharpness = 0.25f }),
            };
            var vibrator = new GameObject("Vibrator").AddComponent<AlbeTroVibrator>();
            Host.Set(vibrator, "vibrationDataDB", db);
            var screen = new GameObject("TestScreen").AddComponent<VibrationTestManager>();
            var mode = Dropdown(screen, "mode", screen.OnModeChanged);
            var type = Dropdown(screen, "type", screen.OnTypeChanged);
            var haptic = Dropdown(screen, "hapticType", screen.OnHapticChanged);
            var amount = Slider(screen, "tapAmount", screen.OnAmountChanged);
            var interval = Slider(screen, "tapInterval", screen.OnIntervalChanged);
            // The duration slider is only wired to its handler; no value is ever set on it.
            Slider(screen, "duration", screen.OnDurationChanged);
            var intensity = Slider(screen, "intensity", screen.OnIntensityChanged);
            var sharpness = Slider(screen, "sharpness", screen.OnSharpnessChanged);
            Host.Play();

            Say("the vibrator plays Vibration_2 from its database");
            // The asset is looked up by the same string that Asset gave as its name.
            AlbeTroVibrator.VibrateWithDB("Vibration_2", vibrator);
            Say("test screen: a Success haptic tap");
            haptic.value = (int)HapticTypes.Success;
            screen.Vibrate();
            Say("test screen: three transient taps, one every two frames");
            mode.value = (int)VibrationMode.Multiple;
            type.value = (int)VibrationType.Transient;
            // Both values stay within range because the Slider helper raises maxValue to 10.
            amount.value = 3;
            interval.value = 2;
            intensity.value = 0.8f;
            sharpness.value = 0.3f;
            screen.Vibrate();
            // The taps are spread over frames, so time must pass before the next setup.
            Host.Run(0.2f);
            Say("test screen: a continuous light impact every five frames, stopped by a second press");
            mode.value = (int)VibrationMode.Continuous;
            type.value = (int)VibrationType.Haptic;
            haptic.value = (int)HapticTypes.LightImpact;
            interval.value = 5;
            screen.Vibrate();
            Host.Run(0.25f);
            screen.Vibrate();
            Host.Run(0.25f);
            // Lists every vibration MMVibrationManager recorded across the whole run.
            Console.WriteLine($"played {MMVibrationManager.Played.Count}: {string.Join(", ", MMVibrationManager.Played)}");
        }

        static VibrationDataAsset Asset(string name, VibrationData data)
        {
            var asset = ScriptableObject.CreateInstance<VibrationDataAsset>();
            asset.name = name;
            asset.data = data;
            return asset;
        }

        // The screen's controls call its handlers on change, as the scene wires them.
        static Dropdown Dropdown(VibrationTestManager screen, string field, Action changed)
        {
            // The listener discards the new value and only calls the screen's handler.
            var dropdown = new GameObject(field).AddComponent<Dropdown>();
            dropdown.onValueChanged.AddListener(_ => changed());
            Host.Set(screen, field, dropdown);
            return dropdown;
        }

        static Slider Slider(VibrationTestManager screen, string field, Action changed)
        {
            var slider = new GameObject(field).AddComponent<Slider>();
            // With maxValue at 10, tap counts and intervals up to 10 can be set.
            slider.maxValue = 10;
            slider.onValueChanged.AddListener(_ => changed());
            Host.Set(screen, field, slider);
            return slider;
        }
    }
}
