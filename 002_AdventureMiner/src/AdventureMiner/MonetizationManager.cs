/*
 * Runs the game's ad pacing and its power-up pickaxes. An interstitial timer is reset to the
 * inspector minimum in Awake. It counts down in Update only while counting is switched on, and it
 * is saved every counted frame. An interstitial request succeeds only once that timer is at zero
 * and an interstitial is loaded, or when forced. SpawnSpecialPickaxe drops a pickaxe with a random
 * effect near the player and records its type; ReceiveSpecialPickaxe applies that type's buff,
 * schedules its end, and then sets the next spawn delay. Static members reach the component
 * through a lazily found instance.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Easy.Common;
using Random = UnityEngine.Random;

namespace AdventureMiner
{
    public partial class MonetizationManager : MonoBehaviour
    {
        public static Action OnNewPickaxeAppear;
        public static Action<string> OnInterstitialShowed;
        public static Action<string> OnInterstitialFailed;
        public static Action<SpecialEffectType, int> OnMustStartRVCallout;
        public static Action<SpecialEffectType> OnSpecialEffectGot;
        private static MonetizationManager _instance;

        /// <summary>
        /// Grows linearly with the zone. For example, with a factor of 2, zone 0 gives 1*2*5 = 10
        /// and zone 3 gives 4*2*5 = 40.
        /// </summary>
        public static double CurrentTreasureChestValue => (GameManager.Instance.Progression.CurrentZone + 1) * Config.TreasureChestUpgradeFactor * 5;

        private static MonetizationManager instance
        {
            get
            {
                // The result is cached after the first lookup, but while no MonetizationManager is
                // in the scene the search repeats on each access.
                if(_instance == null)
                    _instance = FindObjectOfType<MonetizationManager>();
                return _instance;
            }
        }

        /// <summary>
        /// An unset key reads as 0, so a new player counts as never having seen a special pickaxe
        /// until HandleSpecialGrabbed stores 1.
        /// </summary>
        public static bool IsFirstPowerup => PlayerPrefs.GetInt(Constants.SPECIAL_PICKAXE_SAW_KEY) == 0;
        public static SpecialEffectType CurrentSpecialType => instance.currentSpecialType;

        /// <summary>
        /// Seconds that must pass after ResetInterstitialTimer before another interstitial can
        /// show.
        /// </summary>
        [SerializeField] private float minTimeBetweenInterstitials;
        public float MinTimeBetweenInterstitials { get => minTimeBetweenInterstitials; }
        
        [SerializeField] private GameObject buttonads;
        [SerializeField] private GameObject triggersHalf;
        
        [SerializeField] [Header("Powerups")]
        private GameObject randomPowerUpPrefab;
        /// <summary>
        /// Fixed seconds added to every spawn delay that SetNextSpecialPickaxeTime computes.
        /// </summary>
        [SerializeField] private float timeMiningWallsToAppear;
        /// <summary>
        /// Width of the random window below the base delay; a larger value makes spawns come
        /// earlier, never later.
        /// </summary>
        [SerializeField] private float timeVariability;
        [SerializeField] private float spawnDistance;
        
        [SerializeField] private float strengthBuff;
        [SerializeField] private int strengthBuffTime;
        [SerializeField] private float reachBuff;
        [SerializeField] private int reachBuffTime;
        [SerializeField] private int oresForMagnetBuff;
        [SerializeField] private int magnetBuffTime;
        [SerializeField] private int doubleOresBuffTime;
        [SerializeField] private float speedBuff;
        [SerializeField] private int speedBuffTime;
        [SerializeField] private float coinMultiplier;
        /// <summary>
        /// From this zone on, a player who has never grabbed a special pickaxe gets a whole extra
        /// base delay before the next one.
        /// </summary>
        [SerializeField] private int minZoneForExtratime;

        [SerializeField] [Header("Callout")] 
        private int rvCalloutTime;

        [SerializeField] [Header("Inputs")]
        private float timeToNextPickaxe;
        // The time set in the inspector, which each schedule starts from
        private float baseTimeToNextPickaxe;
        /// <summary>
        /// Seconds left before an interstitial may show; it counts down to zero and is clamped
        /// there.
        /// </summary>
        [SerializeField] private float interstitialTimer;

        /// <summary>
        /// Set in the ad-removal callback and consumed once in LateUpdate, which hides the ads
        /// button and clears the flag.
        /// </summary>
        [SerializeField] private bool changeBanner;
        private bool specialActive;
        
        private GameObject lastSpawnedPowerup;

        private SpecialEffectType activePowerups;

        /// <summary>
        /// Gates the interstitial countdown; it starts false, so the timer holds at its full value
        /// until StartCountingTime runs.
        /// </summary>
        private bool mustCountTime;
        private Transform player;

        /// <summary>
        /// The effect the next grabbed pickaxe applies; SpawnSpecialPickaxe sets it to the spawned
        /// type and SetNextSpecialPickaxeTime resets it to Coins.
        /// </summary>
        private SpecialEffectType currentSpecialType;

        public static bool UseMonetization { get; set; }

        /// <summary>
        /// SetNextSpecialPickaxeTime always overwrites this, so a value stored by
        /// SetPowerupSpawnExtratime lasts only until the next schedule.
        /// </summary>
        private int powerupSpawnExtratime;

        /// <summary>
        /// Runs in the editor when inspector values change; it refreshes the saved interstitial
        /// values only if they already exist, so editing never creates the keys.
        /// </summary>
        private void OnValidate()
        {
            if (ES3.KeyExists("InterstitialTimeMax"))
                ES3.Save("InterstitialTimeMax", MinTimeBetweenInterstitials);
            if (ES3.KeyExists("InterstitialSecondsLeft"))
                ES3.Save("InterstitialSecondsLeft", interstitialTimer);
        }

        public static void LoadAndShowBannerAd()
        {
            if (!UseMonetization)
                return;
        }

        private static void CallInterstitialAd(string interstitialPlacementID, bool force = false)
        {
            Debug.Log("Trying to show Interstitial");
            
            // Force bypasses only the loaded check; the timer must still be at zero for the
            // interstitial to show.
            if (instance.interstitialTimer <= 0 && (Selrenor.MobileMonetization.AdvertisingSystem.IsInterstitialLoaded(GameSession.SelectedAdNetwork) || force))
            {
                Debug.Log("Interstitial showed");
                OnInterstitialShowed?.Invoke(interstitialPlacementID);
            }
            else
            {
                OnInterstitialFailed?.Invoke(interstitialPlacementID);
                Debug.Log("Failed to show the Interstitial, for not be loaded or the timer");
            }
        }

        private void HandleInterstitialClosed()
        {
            LoadAndShowBannerAd();
            AudioManager.Instance.ResumeMusicAfterAds();
        }

        public static void CallInterstitialDeliver()
        {
            CallInterstitialAd("Deliver");
        }
        
        /// <summary>
        /// Awake calls this, so the first interstitial also waits the full minimum once counting
        /// begins.
        /// </summary>
        public static void ResetInterstitialTimer()
        {
            instance.interstitialTimer = instance.MinTimeBetweenInterstitials;
        }

        public static void SetPowerupSpawnExtratime(int value)
        {
            instance.powerupSpawnExtratime = value;
        }

        /// <summary>
        /// Applies the effect at once and schedules BuffEnded for the same type after BuffTime,
        /// which undoes it. Reach, Strength and Speed set a static PickAxe multiplier and show an
        /// indicator, while Magnet and Coins switch their own systems on.
        /// </summary>
        public void ReceiveBuff(SpecialEffectType specialEffectType)
        {
            currentSpecialType = specialEffectType;
            OnSpecialEffectGot?.Invoke(specialEffectType);
            switch (specialEffectType)
            {
                case SpecialEffectType.Reach:
                    AmpliProxy.PowerUpStarted(reachBuff, reachBuffTime);
                    PickAxe.ReachMultiplier = reachBuff;
                    GameManager.Instance.ReachIndicator.Show();
                    break;
                
                case SpecialEffectType.Strength:
                    AmpliProxy.PowerUpStarted(strengthBuff, strengthBuffTime);
                    PickAxe.StrengthMultiplier = strengthBuff;
                    GameManager.Instance.StrengthIndicator.Show();
                    break;
                
                case SpecialEffectType.Magnet:
                    AmpliProxy.PowerUpStarted(oresForMagnetBuff, magnetBuffTime);
                    Main.Instance.PickaxeController.SetMagnet(true, magnetBuffTime, oresForMagnetBuff);
                    break;
                
                case SpecialEffectType.Speed:
                    AmpliProxy.PowerUpStarted(speedBuff, speedBuffTime);
                    PickAxe.SpeedMultiplier = speedBuff;
                    GameManager.Instance.SpeedIndicator.Show();
                    break;
                
                case SpecialEffectType.Coins:
                    AmpliProxy.PowerUpStarted(coinMultiplier, doubleOresBuffTime);
                    GameManager.Instance.UI.MineOres.MustMultiply = true;
                    break;
            }
            
            currentSpecialType = specialEffectType;
            // The lambda captures this call's type, so BuffEnded undoes exactly the effect applied
            // here.
            this.WaitForSeconds(BuffTime(specialEffectType), () => BuffEnded(specialEffectType));
        }
        
        /// <summary>
        /// The order matters: SetNextSpecialPickaxeTime resets currentSpecialType to Coins, so the
        /// buff must be applied first to use the type recorded at spawn.
        /// </summary>
        public void ReceiveSpecialPickaxe()
        {
            ReceiveBuff(currentSpecialType);
            SetNextSpecialPickaxeTime();
        }

        /// <summary>
        /// Removing ads is a purchase; once bought, the ads and their button go.
        /// </summary>
        public void RemoveAds()
        {
            // In the callback given to EasyAds, monetization is turned off and the ads button is
            // hidden on the next LateUpdate.
            EasyAds.Instance.RemoveAds(() =>
            {
                UseMonetization = false;
                changeBanner = true;
            });
        }

        private void Awake()
        {
            player = FindObjectOfType<PickAxe>().transform;
            // Each schedule overwrites timeToNextPickaxe, so the inspector value must be copied
            // before the first one.
            baseTimeToNextPickaxe = timeToNextPickaxe;
            
            ResetInterstitialTimer();

            // Passing true lets the search find the canvas while it is inactive, which is needed
            // in order to switch it on.
            FindObjectOfType<NativeAdCanvas>(true).gameObject.SetActive(true);

            // Seeds the saved values, so OnValidate's existence checks pass from then on.
            ES3.Save("InterstitialTimeMax", MinTimeBetweenInterstitials);
            ES3.Save("InterstitialSecondsLeft", interstitialTimer);
        }
        
        public float GetTimeToNextPickaxe()
        {
            return timeToNextPickaxe;
        }

        private void OnDestroy()
        {
            
        }

        private void Start()
        {
            // A stored value above 1 skips the first pickaxe drop and sets up the ship call
            // instead; an unset key defaults to 0, so a new player gets a pickaxe at once.
            if (PlayerPrefs.GetInt(Constants.BEFORE_USER_PICKED_PICKAXE_KEY,0) > 1)
            {
                EnsureShipCallOption();
                return;
            }

            SpawnSpecialPickaxe();
        }

        private void HandleSpecialGrabbed(bool isFree)
        {
            PlayerPrefs.SetInt(Constants.SPECIAL_PICKAXE_SAW_KEY, 1);
        }

        /// <summary>
        /// Counts down in scaled time, so it pauses while Time.timeScale is 0, as it is while a
        /// monetization screen is open.
        /// </summary>
        private void Update()
        {
            if (!mustCountTime)
                return;
            
            // One step can overshoot below zero, and the next frame clamps it. For example, 0.01
            // left and a 0.016 s frame gives -0.006, then 0.
            if (interstitialTimer > 0)
                interstitialTimer -= Time.deltaTime;
            else 
                interstitialTimer = 0;
            
            ES3.Save("InterstitialSecondsLeft", interstitialTimer); 
        }
        
        private void LateUpdate()
        {
            if (changeBanner)
            {
                DeactivateAdsButton();
                changeBanner = false;
            }
        }

        private void DeactivateAdsButton()
        {
            buttonads.SetActive(false);
        }

        public static Vector3 FindDestinationForDroppable()
        {
            // Casts down up to 100 units from the player on the dirt layer; only a hit on dirt
            // whose index is below Limestone's is used as the landing point.
            if (Physics.Raycast(origin: Main.Instance.Player.position, direction: Vector3.down, out RaycastHit hit, maxDistance: 100, layerMask: LayerMask.GetMask(Constants.DIRT_LAYER)))
            {
                Dirt dirt = hit.collider.GetComponent<Dirt>();
                
                if (dirt.GetIndex() < (int) Dirt.Types.Limestone)
                    return hit.point;
            }
            
            Vector3 playerPosition = Main.Instance.Player.position;
            // Fallback is 3 units above and 0.2 further along z from the player; for example, a
            // player at (0,5,0) gives (0,8,0.2).
            return new Vector3(x: playerPosition.x, y: playerPosition.y + 3, z: playerPosition.z + .2f);
        }
        
        /// <summary>
        /// A special pickaxe of a random effect comes down where the player can reach it.
        /// </summary>
        public static void SpawnSpecialPickaxe()
        {
            EventManager.OnPickaxeAppear?.Invoke();
            Vector3 destination = FindDestinationForDroppable();
            // Spawned 10 units above the landing point, which is then handed to Setup.
            GameObject spawned = Instantiate(instance.randomPowerUpPrefab, destination + Vector3.up * 10, Quaternion.identity);
            SpecialPickaxe pickaxe = spawned.GetComponent<SpecialPickaxe>();
            SpecialEffectType[] types = { SpecialEffectType.Strength, SpecialEffectType.Reach, SpecialEffectType.Speed, SpecialEffectType.Magnet, SpecialEffectType.Coins };
            // The int overload of Random.Range excludes the upper bound, so indices 0 to 4 pick
            // each of the five effects with equal chance.
            pickaxe.SetType(types[Random.Range(0, types.Length)]);
            // Read back from the pickaxe after SetType, so the manager records the type the
            // pickaxe actually holds.
            instance.currentSpecialType = pickaxe.Type;
            instance.lastSpawnedPowerup = spawned;
            pickaxe.Setup(destination);
            OnNewPickaxeAppear?.Invoke();
        }

        /// <summary>
        /// Returns each multiplier to 1 and hides the matching indicator, then reports the expiry.
        /// </summary>
        private void BuffEnded(SpecialEffectType type)
        {
            Debug.Log("Buff Ended " + type);
            switch (type)
            {
                case SpecialEffectType.Reach:
                    PickAxe.ReachMultiplier = 1;
                    GameManager.Instance.ReachIndicator.Hide();
                    break;
                case SpecialEffectType.Coins:
                    GameManager.Instance.UI.MineOres.MustMultiply = false;
                    break;
                case SpecialEffectType.Magnet:
                    Main.Instance.PickaxeController.SetMagnet(false);
                    break;
                case SpecialEffectType.Speed:
                    PickAxe.SpeedMultiplier = 1;
                    GameManager.Instance.SpeedIndicator.Hide();
                    break;
                case SpecialEffectType.Strength:
                    PickAxe.StrengthMultiplier = 1;
                    GameManager.Instance.StrengthIndicator.Hide();
                    break;
            }
            AmpliProxy.PowerUpExpired();
        }

        private void StartCountingTime()
        {
            mustCountTime = true;
        }

        private void StopCountingTime()
        {
            mustCountTime = false;
        }
        
        private void SetNextSpecialPickaxeTime()
        {
            // The extra delay equals the whole base, truncated to int, only for a player who has
            // never grabbed a special pickaxe and has reached minZoneForExtratime.
            if (PlayerPrefs.GetInt(Constants.SPECIAL_PICKAXE_SAW_KEY) == 0 && GameManager.Instance.Progression.CurrentZone >= minZoneForExtratime)
                powerupSpawnExtratime = (int)baseTimeToNextPickaxe;
            else
                powerupSpawnExtratime = 0;
            
            currentSpecialType = SpecialEffectType.Coins;
            
            // Delay is walls time + extra + a random value in [base - variability, base]. For
            // example, walls 30, base 60 and variability 20 give 70 to 90, or 130 to 150 with the
            // extra.
            timeToNextPickaxe = timeMiningWallsToAppear + powerupSpawnExtratime + Random.Range(baseTimeToNextPickaxe - timeVariability, baseTimeToNextPickaxe);
            
            ES3.Save("TimeToNextPickaxe", GetTimeToNextPickaxe());
            
            UIManager.OnUpgradeMenuClosed?.Invoke();
        }
    }
}
