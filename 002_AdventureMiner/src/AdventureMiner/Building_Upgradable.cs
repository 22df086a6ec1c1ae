/*
 * Base class for buildings that level up while the player stands in range and pays coin by coin.
 * Entering range shows the upgrade screen and starts paying. Update then takes a slice of the
 * price on a timer and flies a coin to the building, until the price is zero or the player is
 * short. Then it stops, and a zero price gives one level through FreeIncreaseLevel and Upgrade,
 * followed by OnUpgrade. Leaving range clears the static SideObject.playerIsIn flag, which ends
 * paying. Subclasses supply the data, the text, and loading and saving; Start loads.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace AdventureMiner {
    public abstract class Building_Upgradable : Building {
        public static Action<UpgradeData, Building_Upgradable> OnMustShowScreen;
        public static Action<BuildingType> OnMustShowFreeUpgradeScreen;
        public static Action OnMustHideFreeUpgradeScreen;
        public static Action<UpgradeData> OnUpgrade;
        public static Action<float> OnUpgradePctChange;

        [Header ("Building_Upgradable")]
        public BuildingType type;
        /// <summary>
        /// The pay time is timePerLevel times timePerLevelDecRate at the current level, e.g. 2 s ×
        /// 0.5 = 1 s.
        /// </summary>
        [SerializeField, Range (0.01f, 10f)] float timePerLevel;
        [SerializeField] AnimationCurve timePerLevelDecRate;
        [SerializeField] float timeBetweenCoins;
        [SerializeField] float coinMoveTime;

        [Space (15)]
        [SerializeField] Animator animator;

        [SerializeField] protected UnityEvent upgradeEvent;

        [HideInInspector] public int currentLevel;
        [HideInInspector] public double currentPrice;
        [HideInInspector] public double currentPriceFull;

        /// <summary>
        /// The level a free upgrade takes the building to.
        /// </summary>
        [HideInInspector] public int upgradeLevel;
        public int Level => currentLevel;
        public int LevelsToUpgrade => 1;

        /// <summary>
        /// The upgrade board's objects.
        /// </summary>
        [Serializable]
        public class Board {
            public GameObject ADUpgradeBtn;
        }

        public Board BoardTL = new Board ();

        Interactable interactable;
        protected Miner playerMiner;
        public Transform FootNode { get; private set; }
        bool isPaying;
        /// <summary>
        /// The amount taken per coin, fixed when paying starts.
        /// </summary>
        double currencyPerFrame;
        float coinTimer;
        float currentTimePerLevel;
        float payStartTime;

        /// <summary>
        /// One level up, saved.
        /// </summary>
        protected virtual void Upgrade () {
            // Pre-increment gives the data the new level, e.g. 4 becomes 5 and Set(5) is called.
            GetUpgradeData ().Set (++currentLevel);
            SaveGame ();
        }
        protected abstract void UpdateText ();
        protected abstract void LoadGame ();
        protected abstract void SaveGame ();
        protected abstract UpgradeData GetUpgradeData ();

        protected override void Awake () {
            base.Awake ();

            //CALCULATED VALUE
            currentTimePerLevel = timePerLevel * timePerLevelDecRate.Evaluate (currentLevel);

            interactable = gameObject.GetComponent<Interactable> ();
            // The flag is a shared static, so leaving any building's range clears it for all of
            // them.
            interactable.OnPlayerEnterRangeInstance += () => {
                SideObject.playerIsIn = true;
                PlayerEnter ();
                StartPaying ();
            };
            interactable.OnPlayerExitRangeInstance += () => {
                SideObject.playerIsIn = false;
                PlayerExit ();
            };
        }

        protected virtual void Start () {
            FootNode = transform.Find ("Node");
            playerMiner = Player.Instance.miner;
            LoadGame ();
        }

        protected virtual void Update () {
            if (SideObject.playerIsIn == false) {
                // Paying stops on the first frame after the player leaves.
                if (isPaying) EndPaying ();
            }
            if (isPaying == false) return;

            // "Payed" turns true once the time since paying started exceeds currentTimePerLevel.
            animator.SetBool ("Payed", Time.time - payStartTime > currentTimePerLevel);
            coinTimer -= Time.deltaTime;
            if (coinTimer > 0f) return;

            // Each coin pays up to what is left of the price; the level comes once it is all paid
            double payment = Math.Min (currencyPerFrame, currentPrice);
            // Paying stops when the player can't cover the slice or nothing is owed. Only a zero
            // price grants the level. Because each slice is capped at the remaining price, the
            // price reaches exactly zero.
            if (Player.Instance.inventory.currentCoins < payment || currentPrice == 0) {

                animator.SetBool ("Payed", true);
                animator.SetBool ("Pay", false);
                EndPaying ();

                if (currentPrice == 0) FreeIncreaseLevel (this);

            } else {
                var newCoin = CoinSpawner.Instance.GetCoin ();
                newCoin.position = playerMiner.transform.position;
                // Coins and price drop at once; the flying coin is only visual and is deactivated
                // when its tween ends.
                Player.Instance.inventory.AddCoins (-payment);
                currentPrice -= payment;

                newCoin.gameObject.SetActive (true);
                newCoin.DOMove (transform.position + Vector3.up * .25f, coinMoveTime).onComplete = () => {
                    newCoin.gameObject.SetActive (false);
                };
                // Adding to the timer instead of resetting it keeps the spacing even when a frame
                // overshoots.
                coinTimer += timeBetweenCoins;

            }
        }

        protected virtual void OnDestroy () {

        }

        void OnApplicationPause (bool pause) {
        }

        /// <summary>
        /// Upgrades at once, to the upgrade level if it is above the next one.
        /// </summary>
        public void UpgradeNow () {
            // The do-while upgrades at least once. From level 3 with upgradeLevel 6 it goes to 6;
            // with upgradeLevel 0 it goes to 4. OnUpgrade fires once after all of them.
            do Upgrade (); while (currentLevel < upgradeLevel);
            OnUpgrade?.Invoke (GetUpgradeData ());
        }

        protected virtual void FreeIncreaseLevel (Building_Upgradable upgradable) {
            Upgrade ();
            OnUpgrade?.Invoke (GetUpgradeData ());
        }

        protected virtual void PlayerEnter () {
            // GetMaxLevel is int.MaxValue, so this skips the screen only at that bound. Otherwise
            // the data gets the next level and the screen is shown.
            if (currentLevel + 1 >= GetUpgradeData ().GetMaxLevel ()) return;
            GetUpgradeData ().Set (currentLevel + 1);
            OnMustShowScreen?.Invoke (GetUpgradeData (), this);
        }
        protected virtual void PlayerExit () {
            // FootNode is found in Start, so this needs Start to have run.
            Tutorial_Upgradable.Instance.RecalculateState (FootNode.position, type);
        }

        protected void ActivateBase () {
            base.IsActive = true;
            // OnDeactivated reverses both the active flag and the layer, setting layer 9.
            gameObject.layer = 10;
        }
        protected override void OnActivated () {
            // Activation overrides the inspector time with 0.2 s, which every later recompute in
            // EndPaying then uses.
            timePerLevel = 0.2f;
            currentTimePerLevel = timePerLevel * timePerLevelDecRate.Evaluate (currentLevel);
        }

        protected override void OnDeactivated () {
            base.IsActive = false;
            gameObject.layer = 9;
        }

        void StartPaying () {
            isPaying = true;

            payStartTime = Time.time;

            // The price is split evenly over the coins that fit in the pay time, e.g. 500 over 2 s
            // with 0.25 s gaps gives 8 coins of 62.5.
            currencyPerFrame = currentPrice / (currentTimePerLevel / timeBetweenCoins);

            animator.SetBool ("Pay", true);
            animator.SetBool ("Payed", false);

            if (type == BuildingType.ATTRACTION_TOWER) {
                // Only the attraction tower shows the free-upgrade screen, and only after the
                // leaderboard callback returns.
                LeaderboardManager.Instance.GetLevels (true, (levels) => {
                    OnMustShowFreeUpgradeScreen?.Invoke (type);
                });
            }

            // The first coin waits 1 s whatever timeBetweenCoins is.
            coinTimer = 1f;

        }

        void EndPaying () {
            animator.SetBool ("Pay", false);
            isPaying = false;

            // The pay time is recomputed at the possibly new level for the next visit.
            currentTimePerLevel = timePerLevel * timePerLevelDecRate.Evaluate (currentLevel);
        }
    }
    [Serializable]
    public class UpgradeData {
        public int level;

        /// <summary>
        /// The tables go on past their last row, so no level is the last.
        /// </summary>
        public int GetMaxLevel () => int.MaxValue;

        /// <summary>
        /// The type is chosen from the runtime class: stack data, then pickaxe data, and anything
        /// else counts as IdleMiner.
        /// </summary>
        public UpgradeType upgradeType => this is StackUpgradeData ? UpgradeType.Stack : this is PickaxeUpgradeData ? UpgradeType.Pickaxe : UpgradeType.IdleMiner;

        public virtual void Set (int level) {
            this.level = level;
        }
    }
}
