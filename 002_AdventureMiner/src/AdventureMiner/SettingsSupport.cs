using System;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Whether debug is on: the saved "debug" flag that DebugOnAwake switches.
    /// </summary>
    public static class DebugUtils
    {
        public static bool debugActive
        {
            get => PlayerPrefs.GetInt("debug", 0) == 1;
            set => PlayerPrefs.SetInt("debug", value ? 1 : 0);
        }
    }

    /// <summary>
    /// The hacks the debug keys ask for.
    /// </summary>
    public static class HackLibrary
    {
        public const Hack SCENE_KEY = Hack.SkipLevel;
        public const Hack SPAWN_INFINITE_KEYS = Hack.SpawnInfiniteKeys;
        public const Hack SENSITIVITY_UP = Hack.SensitivityUp;
        public const Hack MONEY = Hack.MoreCurrency;
        public const Hack TIME_SCALE = Hack.TimeScale;
        public const Hack MULTIPLIER = Hack.Multiplier;
    }

    public static class Sound
    {
        public static bool Mute;
    }

    public static class PlayerPrefsManager
    {
        public static int GetBigJoystickEnabled() => PlayerPrefs.GetInt("BIG_JOYSTICK", 0);
    }

    /// <summary>
    /// A playable character and its stats: move speed first, then stack capacity.
    /// </summary>
    [Serializable]
    public class Character
    {
        [Serializable]
        public class Stat
        {
            public float value;
        }

        public Stat[] stat = { new Stat(), new Stat() };
    }

    /// <summary>
    /// The maps the player has, and the characters, kept as JSON in PlayerPrefs.
    /// </summary>
    public static class DataManager
    {
        public static bool HasMap(int map) => PlayerPrefs.HasKey("MAP_" + map);

        public static Character GetCharacter(int character)
        {
            string json = PlayerPrefs.GetString("CHARACTER_" + character, "");
            return json == "" ? new Character() : JsonUtility.FromJson<Character>(json);
        }
    }

    public class CharacterSettingsPage : MainScreen
    {
    }

    public class ModelSettings : MainScreen
    {
    }

    /// <summary>
    /// Scenery that a mountain's mesh places at a random spot, moved by its offset.
    /// </summary>
    public class RandomPlacedScenery : MonoBehaviour
    {
        public Vector2 RandomPosMesh;
    }

    public class Shrub : RandomPlacedScenery { }
    public class RockFormation : RandomPlacedScenery { }
    public class Tree : RandomPlacedScenery { }
    public class UprootablePanda : RandomPlacedScenery { }
    public class MountainProduct : RandomPlacedScenery { }

    /// <summary>
    /// Mountains appearing and being collected, under the names the scenery settings use.
    /// </summary>
    public static class EventOnCubeSpawn
    {
        public static Action<Mountain> OnCubeSpawn { get => Mountain.OnMountainCreated; set => Mountain.OnMountainCreated = value; }
    }

    public static class EventOnRewardCollect
    {
        public static Action<Mountain> OnRewardCollect { get => Mountain.OnMountainDestroyed; set => Mountain.OnMountainDestroyed = value; }
    }

    public static class Reward
    {
        public static Action<Ground> OnGroundDestroy { get => Ground.OnGroundDestroyed; set => Ground.OnGroundDestroyed = value; }
    }
}

namespace AdventureMiner.Keyboard
{
    /// <summary>
    /// Which keyboards a hack answers on.
    /// </summary>
    public enum HackCode
    {
        All
    }

    /// <summary>
    /// A key of the debug keyboard.
    /// </summary>
    public enum Key
    {
        None
    }
}

namespace AdventureMiner.IAP
{
    /// <summary>
    /// Marker: the in-app purchases live in the ad SDKs' stand-ins; scripts only import this namespace.
    /// </summary>
    public static class ImportedNamespace
    {
    }
}
