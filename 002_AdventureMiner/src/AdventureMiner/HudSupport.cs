using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Easy.Common;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The museum opens with the first fossil found, and stays open.
    /// </summary>
    public static class SetMuseumAsOpened
    {
        public static Action OnSetMuseumAsOpened;

        public static bool IsOpened => PlayerPrefs.GetInt("MUSEUM_OPENED", 0) == 1;

        public static void Open()
        {
            PlayerPrefs.SetInt("MUSEUM_OPENED", 1);
            OnSetMuseumAsOpened?.Invoke();
        }
    }

    /// <summary>
    /// The fossil events of the HUD, under the names of the fossil screens that raise them.
    /// </summary>
    public static class GoldenOre
    {
        public static Action OnAddFossilToMuseum;

        /// <summary>
        /// The same event as GroundFossil.OnFossilRevealed.
        /// </summary>
        public static Action<string, Sprite, Transform> OnFossilCollected
        {
            get => GroundFossil.OnFossilRevealed;
            set => GroundFossil.OnFossilRevealed = value;
        }
    }

    public static class FossilStorageUI
    {
        /// <summary>
        /// The same event as FossilCollectedUI.OnFossilCollected.
        /// </summary>
        public static Action OnFossilCollected
        {
            get => FossilCollectedUI.OnFossilCollected;
            set => FossilCollectedUI.OnFossilCollected = value;
        }
    }

    public static class FossilBurnUI
    {
        public static Action OnFossilBurned;
    }

    public static class JoystickPointer
    {
        /// <summary>
        /// The same event as JoystickInputManager.onPointerDown.
        /// </summary>
        public static Action onPointerDown
        {
            get => JoystickInputManager.onPointerDown;
            set => JoystickInputManager.onPointerDown = value;
        }
    }

    /// <summary>
    /// The onboarding's second stage starts with the first touch of the joystick.
    /// </summary>
    public static class TutorialMasterManager
    {
        public static Action OnActive2Stage;

        public static void ActivateStage2()
        {
            OnActive2Stage?.Invoke();
        }
    }

    public static class PickaxeUIBar
    {
        /// <summary>
        /// The same event as Building_ToolUpgrade.OnLevelSet.
        /// </summary>
        public static Action<int> OnPickaxeLevelChanged
        {
            get => Building_ToolUpgrade.OnLevelSet;
            set => Building_ToolUpgrade.OnLevelSet = value;
        }
    }

    public static class UnityAnalyticsHandler
    {
        public static class Fossils
        {
            public static void CollectFossil(string collection, int zone, int level)
            {
                GameAnalyticsLogs.LogCustomEvent("Fossil:" + collection + ":Zone" + zone + ":Level" + level);
            }
        }
    }

    public enum CameraShakeType
    {
        light,
        heavy
    }

    public enum StateOfAnimation
    {
        Idle,
        Walk,
        Mine,
        Dance
    }

    public enum CollectableType
    {
        Backpack,
        Player
    }

    /// <summary>
    /// What kind of collector an object is.
    /// </summary>
    public class CollectableItem : MonoBehaviour
    {
        public CollectableType CollectableType;
    }

    /// <summary>
    /// Turns the named virtual cameras on and off.
    /// </summary>
    public class CameraController
    {
        public static CameraController Instance { get; } = new CameraController();

        private static GameObject Camera(string name) =>
            UnityEngine.Object.FindObjectsOfType<CinemachineVirtualCamera>(true).FirstOrDefault(c => c.name == name)?.gameObject;

        public void ActivateCamera(string name) => Camera(name)?.SetActive(true);

        public void DeactivateCamera(string name) => Camera(name)?.SetActive(false);
    }

    public class AudioLayerHandler
    {
        public static AudioLayerHandler Instance { get; } = new AudioLayerHandler();
        public bool MusicMuted { get; private set; }
        public void MuteMusic(bool mute) => MusicMuted = mute;
    }

    /// <summary>
    /// The player's control of the miner.
    /// </summary>
    public class PlayerInput
    {
        public static PlayerInput Instance { get; } = new PlayerInput();
        public bool IsActive { get; private set; } = true;
        public void Activate() => IsActive = true;
        public void Deactivate() => IsActive = false;
    }

    /// <summary>
    /// The UI screens that show, the cursor, and the canvases taken off the screen.
    /// </summary>
    public class UIController
    {
        public static UIController Instance { get; } = new UIController();

        public bool ActiveCursor;

        public List<ScreenUI> ActiveScreenUIs => UnityEngine.Object.FindObjectsOfType<ScreenUI>().ToList();

        public void RemoveCanvas(Canvas canvas) => canvas.enabled = false;
    }

    /// <summary>
    /// The game's main HUD screen.
    /// </summary>
    public class GameScreen : ScreenUI
    {
        public new void Hide() => base.Hide();
    }

    public enum BarkBox
    {
        LetterPopup
    }

    /// <summary>
    /// A line a character says, by its box and number.
    /// </summary>
    public class Bark
    {
        public BarkBox Box;
        public int Index;
    }

    public static class BarkDatabase
    {
        public static Bark GetBark(BarkBox box, int index) => new Bark { Box = box, Index = index };
    }

    public class BarkSystem
    {
        public static BarkSystem Instance { get; } = new BarkSystem();
        public Bark LastBark { get; private set; }
        public void Bark(Bark bark) => LastBark = bark;
    }

    /// <summary>
    /// The miner's walking and the guide miners that walk with it.
    /// </summary>
    public class Movements : MonoBehaviour
    {
        public static Movements Instance { get; private set; }

        public Animator MinerAnimator;
        public GameObject MinerPrefab;
        public bool currentlyGuiding;
        public GameObject SelectedMinerGuide;
        public GameObject ActiveMinerGuide;
        public float PathAnimationSpeed { get; private set; }

        private void Awake() => Instance = this;

        public float CalculateMovementSpeed(float north, float south) => Mathf.Abs(north - south);

        public void UpdatePathAnimationSpeed(float speed, GameObject objP, int num) => PathAnimationSpeed = speed * num;

        public Transform CalculateMovementMarkersGuide() => transform;

        public void SetMovementMarkers(Vector3 localPosition, GameObject guide, float north, float south) => guide.transform.localPosition = localPosition;
    }

    /// <summary>
    /// The miners the player can have: one model for all here.
    /// </summary>
    public class UpgradesManager
    {
        public GameObject GetMiner(string name) => Movements.Instance.MinerPrefab;
    }

    /// <summary>
    /// The fossil quest and the inventory screen that finishes it.
    /// </summary>
    public class QuestSaver
    {
        public object Quest;
    }

    public class UIInventory
    {
        private readonly List<Action> completionActions = new List<Action>();
        public bool IsOpen { get; private set; }

        public void AddQuestCompletionAction(Action action) => completionActions.Add(action);

        public void Open() => IsOpen = true;

        /// <summary>
        /// Closing the inventory completes the quest.
        /// </summary>
        public void Close()
        {
            IsOpen = false;
            completionActions.ForEach(action => action());
            completionActions.Clear();
        }
    }

    /// <summary>
    /// The ore-hunt camera values, each by the name of its input field or slider.
    /// </summary>
    public static class CameraValues
    {
        public static Action OnCameraValuesUpdated;
        public static Dictionary<string, float> CloseCameraValues = new Dictionary<string, float> { ["FieldOfView"] = 40 };
        public static Dictionary<string, float> FarCameraValues = new Dictionary<string, float> { ["FieldOfView"] = 60 };

        public static void UpdateCloseCameraValue(string name, float value)
        {
            CloseCameraValues[name] = value;
            OnCameraValuesUpdated?.Invoke();
        }

        public static void UpdateFarCameraValue(string name, float value)
        {
            FarCameraValues[name] = value;
            OnCameraValuesUpdated?.Invoke();
        }
    }

    public static class GameState
    {
        /// <summary>
        /// The same events as MiningTerrainTrigger's.
        /// </summary>
        public static Action OnPlayerEnter { get => MiningTerrainTrigger.OnPlayerEnter; set => MiningTerrainTrigger.OnPlayerEnter = value; }
        public static Action OnPlayerExit { get => MiningTerrainTrigger.OnPlayerExit; set => MiningTerrainTrigger.OnPlayerExit = value; }
    }

    /// <summary>
    /// Slows the game for a moment when the camera changes.
    /// </summary>
    public static class MiningScene
    {
        public const float SlowTimeScale = 0.5f;

        public static void SlowdownTimeForAWhile(float seconds)
        {
            if (seconds <= 0f)
                return;
            Time.timeScale = SlowTimeScale;
            Timer.Instance.StartCoroutine(Restore(seconds));
        }

        private static IEnumerator Restore(float seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
            Time.timeScale = 1f;
        }
    }
}
