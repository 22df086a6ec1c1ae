/*
 * Drives the in-game HUD by reacting to static events raised by player, effect, zone, fossil,
 * tutorial and pickaxe code, turning each into a small UI change such as toggling a panel,
 * replaying the capacity pump animation or updating a label. Awake attaches every handler and
 * OnDestroy detaches the same set, so the two lists must be changed together or a destroyed canvas
 * keeps receiving callbacks. Fossil events are forwarded to the serialized MuseumUI, which adds
 * and checks the collection. The museum button is revealed by either of two events.
 */
using System;
using UnityEngine;
using TMPro;
using DG.Tweening;
using System.Text;
using UnityEngine.UI;

namespace AdventureMiner
{
    public class CanvasManager : MonoBehaviour
    {
        public static Action OnTutorial2Finished;
        public static Action OnMuseumOpened;

        [Header("Screen References")]
        [SerializeField] private GameObject joystickObj = null;
        [SerializeField] private GameObject gameScreenObj = null;
        [SerializeField] private GameObject buffsObj = null;
        [SerializeField] private GameObject oreIndicatorObj = null;
        [SerializeField] private GameObject tutorial2Obj = null;
        [SerializeField] private GameObject fossilCollectedUIObj = null;
        [SerializeField] private GameObject newZoneObj = null;
        [Header("Zone Completion Refs")]
        [SerializeField] private TMP_Text zoneCompletionText = null;
        [SerializeField] private TMP_Text zoneCompletionPct = null;
        [SerializeField] private Image zoneCompletionFillImg = null;
        [SerializeField] private float zoneTextShowTime = 0.0f;

        [Header("Museum Reference")]
        [SerializeField] private MuseumUI museum = null;
        [SerializeField] private Button museumButton = null;
        [SerializeField] private GameObject museumNotification = null;

        [Header("Pickaxe upgrade Ref")]
        [SerializeField] private TMP_Text pickaxeLevelTxt = null;

        [Header("Capacity Ref")]
        [SerializeField] private TMP_Text capacityTxt = null;
        [SerializeField] private Animator capacityAnimator = null;

        [Header("Keys Collected")]
        [SerializeField] private GameObject keyCollectedUIObj = null;


        #region Properties
        public static int FossilRewards { get; set; } = 15000;
        #endregion

        private static CanvasManager instance;

        /// <summary>
        /// Keeps the first CanvasManager as the shared instance; a later one destroys its whole
        /// GameObject and returns true so a caller can stop its own setup.
        /// </summary>
        private bool SingletonAwake()
        {
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return true;
            }
            else
            {
                instance = this;
            }

            return false;
        }

        public void Awake()
        {
            
            PlayerEvents.OnCapacityChanged += StackCapacityChanged;
            PlayerEvents.OnKeysCollectedChanged += CollectedKeyChange;
            SpecialEffects.OnMagnetBuffStarted += MagnetBuffStarted;
            SpecialEffects.OnMagnetBuffEnded += MagnetBuffEnded;
            PlayerEvents.OnMaxCapacityCrossedFirstTime += MaxCapacityReached;
            PlayerEvents.OnMaxCapacityLiberated += MaxCapacityLiberated;
            PlayerEvents.OnMaxCapacityChanged += StackCapacityChanged;
            JoystickPointer.onPointerDown += JoystickPointerDown;
            InGameManager.OnPlayerEnteredZone += PlayerEnteredZone;
            InGameManager.OnPercentageOfCompletionChange += PercentageOfCompletionChange;
            FossilStorageUI.OnFossilCollected += AddFossilToCollect;
            FossilBurnUI.OnFossilBurned += AddFossilToCollect;
            GoldenOre.OnAddFossilToMuseum += AddFossilToCollect;
            // A method of the serialized museum is attached directly, and OnDestroy detaches it
            // through the same field, so museum must still reference the same MuseumUI when this
            // object is destroyed.
            GoldenOre.OnFossilCollected += museum.UnlockFossil;
            TutorialMasterManager.OnActive2Stage += DeactivateTutorial2;
            PickaxeUIBar.OnPickaxeLevelChanged += PickaxeLevelChanged;
            PlayerEvents.OnCollectedFirstOreOfSouthZone += ShowMuseumButton;
            // The static SetMuseumAsOpened call runs before ShowMuseumButton is attached to
            // SetMuseumAsOpened.OnSetMuseumAsOpened, so only raises of that event after this line
            // reach the handler.
            InGameManager.SetMuseumAsOpened();
            SetMuseumAsOpened.OnSetMuseumAsOpened += ShowMuseumButton;

            // Hands EasyAds a callback that hides the museum button; when or whether it runs is
            // decided by EasyAds.
            EasyAds.Instance.RemoveAds(() => museumButton.gameObject.SetActive(false));
        }
        private void OnDestroy()
        {
            PlayerEvents.OnCapacityChanged -= StackCapacityChanged;
            PlayerEvents.OnKeysCollectedChanged -= CollectedKeyChange;
            SpecialEffects.OnMagnetBuffStarted -= MagnetBuffStarted;
            SpecialEffects.OnMagnetBuffEnded -= MagnetBuffEnded;
            JoystickPointer.onPointerDown -= JoystickPointerDown;
            PlayerEvents.OnMaxCapacityCrossedFirstTime -= MaxCapacityReached;
            PlayerEvents.OnMaxCapacityLiberated -= MaxCapacityLiberated;
            PlayerEvents.OnMaxCapacityChanged -= StackCapacityChanged;
            InGameManager.OnPlayerEnteredZone -= PlayerEnteredZone;
            InGameManager.OnPercentageOfCompletionChange -= PercentageOfCompletionChange;
            FossilStorageUI.OnFossilCollected -= AddFossilToCollect;
            FossilBurnUI.OnFossilBurned -= AddFossilToCollect;
            GoldenOre.OnAddFossilToMuseum -= AddFossilToCollect;
            GoldenOre.OnFossilCollected -= museum.UnlockFossil;
            TutorialMasterManager.OnActive2Stage -= DeactivateTutorial2;
            PickaxeUIBar.OnPickaxeLevelChanged -= PickaxeLevelChanged;
            PlayerEvents.OnCollectedFirstOreOfSouthZone -= ShowMuseumButton;
            SetMuseumAsOpened.OnSetMuseumAsOpened -= ShowMuseumButton;
        }

        /// <summary>
        /// The capacity value is ignored and only the PumpCapacity state is replayed, which lets
        /// one handler serve both OnCapacityChanged and OnMaxCapacityChanged.
        /// </summary>
        private void StackCapacityChanged(int capacity) =>
            capacityAnimator.Play("PumpCapacity");

        private void CollectedKeyChange(int numberCollected, int totalOfKeys)
        {
            // The key panel shows only while at least one key is held, so 0 of 3 hides it and 1 of
            // 3 shows it; totalOfKeys plays no part in the display.
            keyCollectedUIObj.SetActive(numberCollected != 0);
            capacityAnimator.Play("PumpCapacity");
        }
           

        #region Magnet Buff

        /// <summary>
        /// The joystick is hidden for the length of a magnet buff and shown again when it ends; the
        /// duration and effect type passed in are ignored.
        /// </summary>
        private void MagnetBuffStarted(int time) => joystickObj.SetActive(false);

        private void MagnetBuffEnded(SpecialEffectType type) => joystickObj.SetActive(true);

        #endregion

        #region Stack Capacity

        /// <summary>
        /// The ore indicator appears when capacity is first exceeded and goes away when space is
        /// freed.
        /// </summary>
        private void MaxCapacityReached() => oreIndicatorObj.SetActive(true);

        private void MaxCapacityLiberated() => oreIndicatorObj.SetActive(false);

        #endregion

        #region Pickaxe LevelChanged

        /// <summary>
        /// Levels are shown one-based and padded by D3, so data.level 4 becomes 5 and the label
        /// reads NV. 005; levels above 999 print all their digits.
        /// </summary>
        private void PickaxeLevelChanged(UpgradeData data) =>
            PickaxeLevelChanged(data.level + 1);

        private void PickaxeLevelChanged(int level)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("NV. ");
            sb.Append(level.ToString("D3"));

            pickaxeLevelTxt.text = sb.ToString();
        }

        #endregion

        #region Tutorials

        private void JoystickPointerDown()
        {
            // Moves the tutorial on to stage 2; tutorial2Obj is hidden separately, when
            // TutorialMasterManager raises OnActive2Stage.
            TutorialMasterManager.ActivateStage2();
        }

        private void DeactivateTutorial2() => tutorial2Obj.SetActive(false);

        #endregion

        private void PlayerEnteredZone(int zoneId, string zoneName)
        {
            // Only zone id 4 opens the new-zone panel; other ids and the zone name are ignored,
            // and nothing in this class hides the panel again.
            if (zoneId == 4)
                NewZoneDiscovered();
        }

        private void NewZoneDiscovered()
        {
            newZoneObj.SetActive(true);
        }

        private void PercentageOfCompletionChange(float percent)
        {
            // P2 formats a 0 to 1 fraction as a percentage with two decimals, so 0.4567 reads
            // Explored 45.67 % in the current culture's style.
            zoneCompletionText.text = "Explored " + percent.ToString("P2");

            // The fill image tweens to the same fraction over 0.4 seconds on an ease-out sine
            // curve.
            zoneCompletionFillImg.DOFillAmount(percent, .4f).SetEase(Ease.OutSine);
        }

        private void AddFossilToCollect()
        {
            // Storage, burn and golden ore fossil events all arrive here; the museum adds the
            // fossil first and the collection check runs after that add.
            museum.AddFossilToCollect();

            museum.CheckFossilCollection();
        }

        private void OpenMuseum()
        {
            // Sets timeScale back to 1 so the game runs at normal speed, and clears the museum
            // notification badge.
            Time.timeScale = 1f;
            museumNotification.SetActive(false);
        }

        private void ShowMuseumButton()
        {
            // Either the first south-zone ore or the museum-opened event reveals the button and
            // turns on the museum's direction arrow; a repeated call just sets the same state
            // again.
            museumButton.gameObject.SetActive(true);
            museum.ShowDirectionArrow = true;
        }
    }
}
