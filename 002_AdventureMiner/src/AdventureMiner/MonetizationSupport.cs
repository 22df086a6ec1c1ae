using System;
using System.Collections.Generic;
using System.Linq;
using Easy.Common;
using UnityEngine;

namespace AdventureMiner
{
    public static class Constants
    {
        public const string BEFORE_USER_PICKED_PICKAXE_KEY = "BEFORE_USER_PICKED_PICKAXE";
        public const string SPECIAL_PICKAXE_SAW_KEY = "SPECIAL_PICKAXE_SAW";
        public const string DIRT_LAYER = "Dirt";
    }

    public static class Config
    {
        public const double TreasureChestUpgradeFactor = 100;
    }

    public static class GameSession
    {
        public static string SelectedAdNetwork = "default";
    }

    /// <summary>
    /// Sends the power-ups' start and end to analytics.
    /// </summary>
    public static class AmpliProxy
    {
        public static void PowerUpStarted(float value, int time)
        {
            GameAnalyticsLogs.LogCustomEvent("PowerUp:Started", value);
        }

        public static void PowerUpExpired()
        {
            GameAnalyticsLogs.LogCustomEvent("PowerUp:Expired");
        }
    }

    /// <summary>
    /// The music and sound effects the game asks for, remembered; the sound itself is the device's.
    /// </summary>
    public class AudioManager
    {
        public static AudioManager Instance { get; } = new AudioManager();
        public static string LastSfx { get; private set; }
        public bool MusicPausedForAds { get; private set; }

        public static void PlaySFX(string sound)
        {
            if (!Sound.Mute)
                LastSfx = sound;
        }
        public void StopMusicCommittedForAds() => MusicPausedForAds = true;
        public void ResumeMusicAfterAds() => MusicPausedForAds = false;
    }

    public class AudioFX_Solo
    {
        public enum Fx
        {
            Rv_Ready
        }

        public static AudioFX_Solo Instance { get; } = new AudioFX_Solo();
        public Fx? Playing { get; private set; }

        public void StopAllSoloSounds() => Playing = null;
        public void PlaySoloSound(Fx fx) => Playing = fx;
    }

    /// <summary>
    /// The pickaxe's power-up multipliers, which are the player's miner's.
    /// </summary>
    public class PickAxe : MonoBehaviour
    {
        public static float ReachMultiplier { get => Miner.Instance.ReachMultiplier; set => Miner.Instance.ReachMultiplier = value; }
        public static float StrengthMultiplier { get => Miner.Instance.StrengthMultiplier; set => Miner.Instance.StrengthMultiplier = value; }
        public static float SpeedMultiplier { get => Miner.Instance.SpeedMultiplier; set => Miner.Instance.SpeedMultiplier = value; }
    }

    /// <summary>
    /// The player and its pickaxe's magnet.
    /// </summary>
    public class Main
    {
        public static Main Instance { get; } = new Main();

        public Transform Player => Miner.Instance.transform;

        /// <summary>
        /// The pickaxe's controls are the player's miner's.
        /// </summary>
        public Main PickaxeController => this;

        public void SetMagnet(bool on, int time = 0, int ores = 0)
        {
            if (on)
                Miner.Instance.ApplyMagnetBuffForTime(time);
        }
    }

    /// <summary>
    /// Diggable ground, by how hard it is.
    /// </summary>
    public class Dirt : MonoBehaviour
    {
        public enum Types
        {
            Sand,
            Soil,
            Limestone,
            Granite
        }

        [SerializeField] private Types type;

        public int GetIndex() => (int)type;
    }

    public class DeliverZone : MonoBehaviour
    {
    }

    public class NativeAdCanvas : MonoBehaviour
    {
    }

    public class UIManager
    {
        public static Action OnUpgradeMenuClosed;

        public UIInventory uiInventory = new UIInventory();
    }

    /// <summary>
    /// Plays rewarded videos through the ad SDK for the screen that asked; they count as watched.
    /// </summary>
    public static class RewardedVideoAdManager
    {
        public static bool IsReady() => Selrenor.MobileMonetization.AdvertisingSystem.IsRewardedLoaded(GameSession.SelectedAdNetwork);

        public static void Display()
        {
            MonetizationScreen screen = MonetizationScreen.RewardRequested;
            Selrenor.MobileMonetization.AdvertisingSystem.ShowRewarded(screen ? screen.GetType().Name : "", watched => { if (screen) screen.AdFinished(watched); });
        }
    }

    /// <summary>
    /// Gives an enum type's values the attributes mapped to them, once per enum type.
    /// </summary>
    public static class EnumAttributesMap
    {
        private static readonly HashSet<Type> mapped = new HashSet<Type>();

        public static bool Exists<TEnum>() => mapped.Contains(typeof(TEnum));

        /// <summary>
        /// Adds a value for each attribute and lets the relationship fill it in; an attribute the
        /// relationship has no entry for gets no value.
        /// </summary>
        public static void AddRelationships<TEnum, TAttribute>(Func<TEnum, TAttribute, TEnum> relationship, List<TEnum> values) where TEnum : new()
        {
            foreach (TAttribute attribute in Enum.GetValues(typeof(TAttribute)).Cast<TAttribute>().Distinct())
            {
                try
                {
                    values.Add(relationship(new TEnum(), attribute));
                }
                catch (KeyNotFoundException)
                {
                }
            }
            mapped.Add(typeof(TEnum));
        }
    }

    /// <summary>
    /// Hands out copies of prefabs where asked.
    /// </summary>
    public class ObjectPoolManager
    {
        public static ObjectPoolManager Instance { get; } = new ObjectPoolManager();

        public GameObject Get(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject copy = UnityEngine.Object.Instantiate(prefab, position, rotation, parent);
            copy.SetActive(true);
            return copy;
        }
    }
}

/// <summary>
/// Calls back after a delay, on the game's timer.
/// </summary>
public static class _ScriptsLoader
{
    public static void TimerCallback(float delay, Action callback) => AdventureMiner.Timer.Instance.WaitForSeconds(delay, callback);
}
