/*
 * Exercises the AlbeTro vibration helpers in a scene host, reading every played vibration from the
 * static MMVibrationManager.Played list and comparing it with expected strings. The constructor
 * runs before each test, because xUnit builds a new instance per test: it empties that list,
 * builds a two-entry database and wires it into a fresh vibrator. Each test calls Host.Play before
 * vibrating. The tests then check direct play, lookup by database name, where a rumble runs,
 * silencing, repeating patterns and the test screen's controls.
 */
using System.Collections.Generic;
using AlbeTro;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AlbeTroTests : SceneTest
    {
        readonly AlbeTroVibrator vibrator;

        public AlbeTroTests()
        {
            // Played is static and shared by every test, so it is emptied first; otherwise entries
            // left by an earlier test would break the exact sequence asserts.
            MMVibrationManager.Played.Clear();
            var db = ScriptableObject.CreateInstance<VibrationDataDB>();
            db.name = "DB";
            // These asset names are the keys VibrateWithDB looks up. Vibration_2 is a Transient at
            // intensity 0.5 and sharpness 0.25, which is expected to show as "Transient 0.5/0.25".
            db.VibrationDataAssets = new List<VibrationDataAsset>
            {
                Asset("Vibration_1", new VibrationData { type = VibrationType.Haptic, haptic = HapticTypes.Success }),
                Asset("Vibration_2", new VibrationData { type = VibrationType.Transient, intensity = 0.5f, sharpness = 0.25f }),
            };
            vibrator = Make("vibrator").AddComponent<AlbeTroVibrator>();
            // The database goes in through its field name, so this string must match the
            // vibrator's field.
            Host.Set(vibrator, "vibrationDataDB", db);
        }

        static VibrationDataAsset Asset(string name, VibrationData data)
        {
            var asset = ScriptableObject.CreateInstance<VibrationDataAsset>();
            asset.name = name;
            asset.data = data;
            return asset;
        }

        [Fact]
        public void VibratorPlaysEachTypeByDataOrDatabaseName()
        {
            Host.Play();
            AlbeTroVibrator.VibrateWithDB("Vibration_2", vibrator);
            AlbeTroVibrator.Vibrate(new VibrationData { type = VibrationType.Preset });
            AlbeTroVibrator.Vibrate(new VibrationData { type = VibrationType.PreLoaded, preLoadedID = 0 });
            AlbeTroVibrator.Vibrate(VibrationPatterns.Pattern1);

            // Expected order: the database entry, the Preset type recorded as a plain "Vibrate",
            // PreLoaded id 0 as a zero transient, and Pattern1 as "Haptic Success".
            Assert.Equal(new[] { "Transient 0.5/0.25", "Vibrate", "Transient 0/0", "Haptic Success" }, MMVibrationManager.Played);
        }

        [Fact]
        public void RumbleRunsOnTheGivenBehaviourAndSilencingStopsEverything()
        {
            // With rumble on, a haptic is expected to be recorded as "Rumble <type>" and to run on
            // the behaviour passed in. The vibrator is deactivated next, so only the other host is
            // active to run it.
            Host.Set(vibrator, "rumble", true);
            var other = Make("other").AddComponent<CoroutineHost>();
            Host.Play();
            vibrator.gameObject.SetActive(false);
            AlbeTroVibrator.Vibrate(new VibrationData { type = VibrationType.Haptic, haptic = HapticTypes.LightImpact }, other);
            // While vibration is off, the database call must record nothing. The flag is static,
            // so it is switched back on for later tests.
            AlbeTroVibrator.SetMustVibrate(false);
            AlbeTroVibrator.VibrateWithDB("Vibration_1", vibrator);
            AlbeTroVibrator.SetMustVibrate(true);

            Assert.Equal(new[] { "Rumble LightImpact" }, MMVibrationManager.Played);
        }

        [Fact]
        public void ANameTheDatabaseLacksIsAnError()
        {
            Host.Play();
            // An unknown name must throw KeyNotFoundException before anything plays.
            Assert.Throws<KeyNotFoundException>(() => AlbeTroVibrator.VibrateWithDB("Vibration_9", vibrator));
            Assert.Empty(MMVibrationManager.Played);
        }

        [Fact]
        public void ContinuousVibratesEveryIntervalUntilStoppedAndMultipleStopsAfterItsTaps()
        {
            Host.Play();
            var data = new VibrationData { type = VibrationType.Haptic, haptic = HapticTypes.Selection, continuousInterval = 2, multipleInterval = 1, multipleAmount = 3 };
            var continuous = new ContinuousVibration(data, vibrator).Start();
            Host.Run(0.1f);
            continuous.Stop();
            // The count is taken right after Stop. The second run must add nothing, which shows
            // that Stop ends the repetition, and the 2 to 4 range allows for frame timing.
            int played = MMVibrationManager.Played.Count;
            Host.Run(0.1f);
            Assert.InRange(played, 2, 4);
            Assert.Equal(played, MMVibrationManager.Played.Count);

            MMVibrationManager.Played.Clear();
            // The same data then drives a multiple run, which must give exactly multipleAmount, 3,
            // taps and then stop.
            new MultipleVibration(data, vibrator).Start();
            Host.Run(0.5f);
            Assert.Equal(new[] { "Haptic Selection", "Haptic Selection", "Haptic Selection" }, MMVibrationManager.Played);
        }

        [Fact]
        public void TestScreenControlsEditTheVibrationAndPlayItInItsMode()
        {
            var screen = Make("screen").AddComponent<VibrationTestManager>();
            var controls = new Dictionary<string, Component>();
            foreach (var name in new[] { "mode", "type", "hapticType" }) controls[name] = Make(name).AddComponent<Dropdown>();
            foreach (var name in new[] { "tapAmount", "tapInterval", "duration", "intensity", "sharpness" })
            {
                var slider = Make(name).AddComponent<Slider>();
                slider.maxValue = 10;
                controls[name] = slider;
            }
            // Each control is assigned to the screen field with the same name, so the dictionary
            // keys must match those fields.
            foreach (var c in controls) Host.Set(screen, c.Key, c.Value);
            Host.Play();

            ((Dropdown)controls["mode"]).value = (int)VibrationMode.Multiple;
            ((Dropdown)controls["type"]).value = (int)VibrationType.Transient;
            ((Slider)controls["tapAmount"]).value = 2;
            ((Slider)controls["intensity"]).value = 0.75f;
            // Setting a widget's value alone is not relied on. Each change handler is called so
            // that it reads its control into screen.vibration.
            screen.OnModeChanged();
            screen.OnTypeChanged();
            screen.OnAmountChanged();
            screen.OnIntensityChanged();
            screen.Vibrate();
            Host.Run(0.2f);

            Assert.Equal(VibrationMode.Multiple, screen.vibration.mode);
            // Multiple mode with tapAmount 2 gives two taps. Sharpness is never moved from 0,
            // hence "Transient 0.75/0".
            Assert.Equal(new[] { "Transient 0.75/0", "Transient 0.75/0" }, MMVibrationManager.Played);
        }
    }

    /// <summary>Any behaviour can host a rumble's coroutine.</summary>
    public class CoroutineHost : MonoBehaviour { }
}
