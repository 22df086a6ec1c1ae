/*
 * Handles the player's mining. Mine casts a ray forward from the mining object, hits the nearest
 * MiningBlock with the current damage, and sets two timers that Update counts down, scaled by
 * speedMultiplier. Collected ores are kept as names in blocksCollected and as CollectableOre
 * objects in blocksInBackpack; the CollectBlock overloads raise the ore events, and
 * MoveBlockCoroutine moves visual blocks through waypoints into the backpack. CapacityChanged is
 * driven by BackpackMaster and resizes the backpack; its capacity 0 case also rebuilds damage,
 * slot size, magnet foods and cooldown from saved upgrades. Timed boosts set multipliers,
 * broadcast through the static events and restart timers that undo them, while SetBuff tracks the
 * active effects in boostEffects to drive the boost particles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using Easy.Common;
using MagneticScrollView;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = System.Object;
using Random = UnityEngine.Random;

namespace AdventureMiner {
    [RequireComponent (typeof (RainbowManager))]
    public partial class Miner : MonoBehaviour {
        #region Properties

        /// <summary>
        /// Awake assigns this with no check, so Instance returns whichever Miner woke last.
        /// </summary>
        private static Miner instance = null;
        public static Miner Instance => instance;

        #endregion

        /// <summary>
        /// The events are static so listeners need no reference to the Miner. Most are raised with
        /// ?. but UpdateStackSize and the *BoostEnded methods call some directly, so those need a
        /// subscriber before they run.
        /// </summary>
        public static Action<string> OnNewTypeOfOreCollected;
        public static Action<string> OnOreCollected;
        public static Action<string> OnOreRemoved;
        public static Action<int> OnSpeedBoostStarted;
        public static Action<int> OnStrengthBoostStarted;
        public static Action<int> OnReachBoostStarted;
        public static Action<int> OnDoubleOreBoostStarted;
        public static Action<int> OnMagnetBoostStarted;
        public static Action<SpecialEffectType> OnPickaxeMustChange;
        public static Action<SpecialEffectType> OnBuffMustChangeState;
        public static Action<SpecialEffectType> OnBuffEnded;
        public static Action<Vector3> OnStackSizeChanged;
        public static Action OnMaxCapacityReached;
        public static Action OnMaxCapacityLiberated;
        public static Action<float, float> OnMinerWalk;
        public static Action OnMine;
        public static Action OnStartMining;
        public static Action OnStopMining;

        /// <summary>
        /// Holds ore names made by OreCalculator.OreForValue. The public CollectBlock adds a name
        /// only if it is not already there, and DecreaseOreQuantity removes or replaces entries.
        /// </summary>
        [HideInInspector] public List<string> blocksCollected;
        /// <summary>
        /// GetOres takes objects from the end of this list. MoveBlockCoroutine reads it by computed
        /// index, so it must hold enough entries for those indices.
        /// </summary>
        [HideInInspector] public List<CollectableOre> blocksInBackpack;

        /// <summary>
        /// Its y position, doubled and less 0.8, is the height above the magnet at which collected
        /// visual blocks spawn. It also anchors the gizmo.
        /// </summary>
        [SerializeField] private Transform miningPosition = null;
        [SerializeField] private LayerMask miningLayer;
        [SerializeField] private float rotationSpeed;
        /// <summary>
        /// miningCooldown is copied into miningTimer after each successful hit. The capacity 0 case
        /// of CapacityChanged can overwrite it from the saved upgrades.
        /// </summary>
        [Space]
        [SerializeField] private float miningCooldown = 1;
        /// <summary>
        /// The ray length is miningRadius times reachMultiplier. For example, 1 with a reach boost
        /// of 2 gives 2 units.
        /// </summary>
        [SerializeField] private float miningRadius = 1;
        /// <summary>
        /// Passed to MiningBlock.Hit and used to derive hitTimer as 1 / damage / 5. CapacityChanged
        /// case 0 resets it to 1 and then may replace it with an upgrade formula.
        /// </summary>
        [SerializeField] private double damage = 0;
        [SerializeField] private float miningDelayAfterAnimation = 0.1f;
        /// <summary>
        /// When CollectBlock is given a negative time, it uses collectOreTime while the controller
        /// is mining and magnetCollectOreTime otherwise.
        /// </summary>
        [SerializeField] private float collectOreTime = 0.3f;
        [SerializeField] private float magnetCollectOreTime = 0.2f;
        [SerializeField] [Range (0.01f, 1)] private float miningForward = 0.5f;
        [SerializeField] private float loadingBlocksDistance = 15;
        /// <summary>
        /// backpackTopObj and backpackRootObj are toggled per capacity level in CapacityChanged,
        /// and SetBackpack can replace them.
        /// </summary>
        [Space]
        [SerializeField] private Transform backpackTopObj;
        [SerializeField] private Transform backpackRootObj;
        /// <summary>
        /// Used as the index stride between passes in MoveBlockCoroutine. CapacityChanged case 0
        /// rebuilds it from upgrades.
        /// </summary>
        [SerializeField] private int blocksForEachBackpackSlot = 5;
        /// <summary>
        /// blockDistance, blockDistanceOffset, backpackWidth and backpackLength set the grid
        /// spacing and size in GetOreBackpackPosition. Width and length also go out through
        /// OnStackSizeChanged.
        /// </summary>
        [SerializeField] private float blockDistance = 0.5f;
        [SerializeField] private Vector3 blockDistanceOffset;
        [SerializeField] private int minHeight = 3;
        [SerializeField] private int backpackWidth = 3;
        [SerializeField] private int backpackLength = 4;
        [SerializeField] private OreMagnet oreMagnet = null;
        [SerializeField] private GameObject pickaxeObj;
        [SerializeField] private GameObject sellOresBalloon;
        [SerializeField] private GameObject upgradeBalloon;
        [Space]
        [SerializeField] private int oresForSellOresBalloon;
        [SerializeField] [Range (0.01f, 1)] private float ratioForUpgradeBaloon;
        [SerializeField] private int balloonTime;
        [Space]
        [SerializeField] private GameObject boostFXObj;

        private PlayerCharacterController controller;
        private MiningSensor sensor;
        /// <summary>
        /// Fixed buffer for Physics.RaycastNonAlloc, which stores at most 10 hits per Mine call.
        /// </summary>
        private RaycastHit[] hitInfo;

        /// <summary>
        /// Both timers only count down while they are at or above zero, so they settle just below
        /// zero rather than at it.
        /// </summary>
        private float miningTimer = 0;
        /// <summary>
        /// All three multipliers default to 1, and the boost timers set them back to 1 when they
        /// expire.
        /// </summary>
        private float speedMultiplier = 1;
        private float strengthMultiplier = 1;
        private float reachMultiplier = 1;
        private float hitTimer;
        /// <summary>
        /// Name of the last ore added by the public CollectBlock.
        /// </summary>
        private string typeOfMinedOres;
        private bool stackSizeInitialized;
        private bool sellOresBalloonShown;
        private bool upgradeBalloonShown;

        private Coroutine sellOresBalloonCoroutine;
        private Coroutine upgradeBalloonCoroutine;
        private Coroutine speedCoroutine;
        private Coroutine strengthCoroutine;
        private Coroutine reachCoroutine;
        private Coroutine doubleOresCoroutine;
        private Coroutine magnetCoroutine;
        private Coroutine boostCoroutine;

        /// <summary>
        /// Holds 0, 1, 2 or 4. The capacity 3 case stores 4, so IsFullCapacity is true only after
        /// that case.
        /// </summary>
        private int currentCapacity;
        /// <summary>
        /// SetBuff and PlayFX treat a value equal to exactly SpecialEffectType.Damage as the idle
        /// state. In that state the boost particles are hidden.
        /// </summary>
        private SpecialEffectType boostEffects;

        /// <summary>
        /// Sums the entries of blocksCollected parsed as integers. An empty list gives 0, and
        /// int.Parse throws FormatException on any entry that is not an integer string.
        /// </summary>
        public int BlocksCollected {
            get {
                int c = 0;
                foreach (var item in blocksCollected) {
                    c += int.Parse (item);
                }
                return c;
            }
        }

        public bool IsMagnetActive => oreMagnet.MagnetActive;

        /// <summary>
        /// True only when capacity case 3 ran, since that is the only case that stores 4.
        /// </summary>
        public bool IsFullCapacity => currentCapacity == 4;

        /// <summary>
        /// Sets up references and buffers and hides both balloons. The SellOresPanel subscription
        /// made here is removed in OnDestroy.
        /// </summary>
        private void Awake () {
            controller = GetComponent<PlayerCharacterController> ();
            sensor = GetComponentInChildren<MiningSensor> ();
            instance = this;
            hitInfo = new RaycastHit[10];
            blocksCollected = new List<string> ();
            blocksInBackpack = new List<CollectableOre> ();
            stackSizeInitialized = false;
            sellOresBalloonShown = false;
            upgradeBalloonShown = false;
            sellOresBalloon.SetActive (false);
            upgradeBalloon.SetActive (false);
            SellOresPanel.OnConfirmPanelSelected += SellOresConfirmed;
        }

        /// <summary>
        /// SetBuff(Damage, false) raises OnStrengthBoostStarted and clears that flag before
        /// anything else reads boostEffects. CapacityChanged gets BackpackMaster.CurrentCapacity
        /// minus one, so a stored capacity of 1 selects case 0. UpdateStackSize then broadcasts the
        /// width and length that call just set.
        /// </summary>
        private void Start () {
            sensor.Initialize (miningLayer);
            BackpackMaster.OnCapacityChanged += CapacityChanged;
            EquippedBonusesManager.OnBoostChanged += BoostChanged;
            SetBuff (SpecialEffectType.Damage, false);
            CapacityChanged (BackpackMaster.CurrentCapacity - 1);
            UpdateStackSize ();
        }

        /// <summary>
        /// Removes the static subscriptions so the events do not keep calling a destroyed
        /// component.
        /// </summary>
        private void OnDestroy () {
            BackpackMaster.OnCapacityChanged -= CapacityChanged;
            EquippedBonusesManager.OnBoostChanged -= BoostChanged;
            SellOresPanel.OnConfirmPanelSelected -= SellOresConfirmed;
        }

        /// <summary>
        /// Clearing the flag lets the sell balloon be shown again after a sale.
        /// </summary>
        private void SellOresConfirmed () => sellOresBalloonShown = false;

        private void OnApplicationPause (bool pause) { }

        /// <summary>
        /// Dividing time by the multiplier shortens the waits. With miningCooldown 1 and
        /// speedMultiplier 2, the cooldown ends after 0.5 seconds.
        /// </summary>
        private void Update () {
            if (miningTimer >= 0)
                miningTimer -= Time.deltaTime * speedMultiplier;
            if (hitTimer >= 0)
                hitTimer -= Time.deltaTime * speedMultiplier;
        }

        /// <summary>
        /// Draws a line along world X that is twice miningRadius wide, centred on miningPosition.
        /// It ignores reachMultiplier and the facing direction.
        /// </summary>
        private void OnDrawGizmos () {
            if (miningPosition == null)
                return;
            Gizmos.color = Color.cyan;
            var halfWidth = new Vector3 (miningRadius, 0);
            Gizmos.DrawLine (miningPosition.position - halfWidth, miningPosition.position + halfWidth);
        }

        /// <summary>
        /// Both backpack objects are hidden first, and each case then turns on what it needs. A
        /// value outside 0 to 3 leaves them hidden and changes nothing else.
        /// </summary>
        private void CapacityChanged (int newCapacity) {
            backpackTopObj.gameObject.SetActive (false);
            backpackRootObj.gameObject.SetActive (false);
            switch (newCapacity) {
                case 0:
                    backpackTopObj.gameObject.SetActive (false);
                    backpackRootObj.gameObject.SetActive (false);
                    // Starts at child 1, so child 0 keeps its own active state, although its
                    // hidden parent still hides it.
                    for (int i = 1; i < backpackTopObj.childCount; i++) {
                        backpackTopObj.GetChild (i).gameObject.SetActive (false);
                    }
                    // fix null index
                    if (oreMagnet == null) {
                        var magnetObj = ObjectController.Instance.PlayerObj.GetComponentInChildren<OreMagnetAuraProperty> (true);
                        oreMagnet = magnetObj.GetComponent<OreMagnet> ();
                        magnetObj.gameObject.SetActive (false);
                        boostFXObj = magnetObj.transform.GetComponentInChildren<ParticleSystem> (true).transform.parent.gameObject;
                    }
                    // Only the reference is dropped, which lets the next SetBuff start a fresh
                    // particle timer.
                    boostCoroutine = null;
                    // Base values are reset here before the saved upgrades are added on top.
                    backpackLength = 4;
                    backpackWidth = 3;
                    damage = 1;
                    oreMagnet.Foods = 1;
                    blocksForEachBackpackSlot = 5;
                    currentCapacity = 0;
                    // Every check below treats a saved level of -1 as absent.
                    int minestones = SaveAndLoad.SavedGame.upgrades.minestone;
                    int amulet = SaveAndLoad.SavedGame.upgrades.amuleto;
                    int magnetism = SaveAndLoad.SavedGame.upgrades.magnetismo;
                    int gea = SaveAndLoad.SavedGame.upgrades.gea;
                    int xp = SaveAndLoad.SavedGame.upgrades.xp;
                    int felicidade = SaveAndLoad.SavedGame.upgrades.felicidade;
                    int inventario = SaveAndLoad.SavedGame.upgrades.inventario;
                    int garantida = SaveAndLoad.SavedGame.upgrades.garantida;
                    int ganancia = SaveAndLoad.SavedGame.upgrades.ganancia;
                    int bencao = SaveAndLoad.SavedGame.upgrades.bencao;
                    int velocidade = SaveAndLoad.SavedGame.upgrades.velocidade;
                    int forca = SaveAndLoad.SavedGame.upgrades.forca;
                    // This replaces the base damage of 1 rather than adding to it, and a level of
                    // 3 adds nothing. Example: minestone 400, amuleto 2 and the rest -1 gives 400
                    // / 200.0 + 2 * 50 / 100.0 = 2 + 1 = 3.
                    if (forca != -1) { // damage
                        damage = minestones / 200.0 +
                            (amulet == -1 || amulet == 3 ? 0 : amulet * 50 / 100.0) +
                            (gea == -1 || gea == 3 ? 0 : gea * 50 / 100.0) +
                            (xp == -1 || xp == 3 ? 0 : xp * 50 / 100.0) +
                            (felicidade == -1 || felicidade == 3 ? 0 : felicidade * 50 / 100.0);
                    }
                    // The division is integer division. With magnetismo -1, 64700 / 6500 = 9,
                    // giving 14 per slot. With magnetismo 10, 65400 / 6500 = 10, giving 15.
                    if (inventario != -1) { // blocoForEachSlot
                        blocksForEachBackpackSlot += (64700 + (magnetism == -1 ? 0 : (magnetism) * 70)) / 6500;
                    }
                    // Example: ganancia 3, garantida -1, bencao 1 gives 5 / 10.0 + 0 + 2 / 10.0 =
                    // 0.7, so Foods becomes 1.7. A bencao level of 5 adds nothing.
                    if (ganancia != -1) { // foods
                        oreMagnet.Foods += (ganancia + 2) / 10.0 +
                            (garantida == -1 ? 0 : (garantida + 1) / 5.0) +
                            (bencao == -1 || bencao == 5 ? 0 : bencao * 2 / 10.0);
                    }
                    // velocidade / 6 is integer division. Levels 0 to 5 give 1.05, and 6 to 11
                    // give 2.05.
                    if (velocidade != -1) { // miningSpeed
                        miningCooldown = 1.05f + (velocidade / 6);
                    }
                    // Resets to the idle value so no boost particles stay active.
                    boostEffects = SpecialEffectType.Damage;
                    break;
                // Shows top children 0 and 1 on a 4 by 4 grid. Unity's bool check on oreMagnet
                // skips Foods when the magnet is unassigned or destroyed.
                case 1:
                    backpackTopObj.gameObject.SetActive (true);
                    backpackRootObj.gameObject.SetActive (false);
                    for (int i = 0; i < backpackTopObj.childCount; i++) {
                        backpackTopObj.GetChild (i).gameObject.SetActive (i <= 1);
                    }
                    backpackLength = 4;
                    backpackWidth = 4;
                    currentCapacity = 1;
                    if (oreMagnet) {
                        oreMagnet.Foods = 1.1f;
                    }
                    break;
                // Shows top children 0 to 2 on a 5 by 3 grid.
                case 2:
                    backpackTopObj.gameObject.SetActive (true);
                    backpackRootObj.gameObject.SetActive (false);
                    for (int i = 0; i < backpackTopObj.childCount; i++) {
                        backpackTopObj.GetChild (i).gameObject.SetActive (i <= 2);
                    }
                    backpackLength = 5;
                    backpackWidth = 3;
                    currentCapacity = 2;
                    if (oreMagnet) {
                        oreMagnet.Foods = 1.3f;
                    }
                    break;
                // Only this case turns on the root object. It shows top children 0 to 3 on a 5 by
                // 4 grid.
                case 3:
                    backpackTopObj.gameObject.SetActive (true);
                    backpackRootObj.gameObject.SetActive (true);
                    for (int i = 0; i < backpackTopObj.childCount; i++) {
                        backpackTopObj.GetChild (i).gameObject.SetActive (i <= 3);
                    }
                    backpackLength = 5;
                    backpackWidth = 4;
                    currentCapacity = 4;
                    if (oreMagnet) {
                        oreMagnet.Foods = 1.3f;
                    }
                    break;
            }
        }

        /// <summary>
        /// isActive is not read, and each flag comes from powers. ExtraGold is not forwarded. A set
        /// Magnet flag makes SetBuff start a 60 second magnet.
        /// </summary>
        private void BoostChanged (bool isActive, SpecialEffectType powers) {
            SetBuff (SpecialEffectType.Velocity, powers.HasFlag (SpecialEffectType.Velocity));
            SetBuff (SpecialEffectType.Damage, powers.HasFlag (SpecialEffectType.Damage));
            SetBuff (SpecialEffectType.Reach, powers.HasFlag (SpecialEffectType.Reach));
            SetBuff (SpecialEffectType.Magnet, powers.HasFlag (SpecialEffectType.Magnet));
        }
        /// <summary>
        /// Raises the matching started event with the current equipped value whether the buff turns
        /// on or off, then updates its flag in boostEffects. Any type not listed throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void SetBuff (SpecialEffectType effectType, bool active) {
            switch (effectType) {
                case SpecialEffectType.Velocity:
                    OnSpeedBoostStarted?.Invoke (EquippedBonusesManager.ActualValueFor (SpecialEffectType.Velocity));
                    boostEffects.SetFlag (SpecialEffectType.Velocity, active);
                    break;
                case SpecialEffectType.Damage:
                    OnStrengthBoostStarted?.Invoke (EquippedBonusesManager.ActualValueFor (SpecialEffectType.Damage));
                    boostEffects.SetFlag (SpecialEffectType.Damage, active);
                    break;
                case SpecialEffectType.Reach:
                    OnReachBoostStarted?.Invoke (EquippedBonusesManager.ActualValueFor (SpecialEffectType.Reach));
                    boostEffects.SetFlag (SpecialEffectType.Reach, active);
                    break;
                case SpecialEffectType.ExtraGold:
                    OnDoubleOreBoostStarted?.Invoke (EquippedBonusesManager.ActualValueFor (SpecialEffectType.ExtraGold));
                    boostEffects.SetFlag (SpecialEffectType.ExtraGold, active);
                    break;
                case SpecialEffectType.Magnet:
                    OnMagnetBoostStarted?.Invoke (EquippedBonusesManager.ActualValueFor (SpecialEffectType.Magnet));
                    boostEffects.SetFlag (SpecialEffectType.Magnet, active);
                    if (active)
                        ApplyMagnetBuffForTime (60);
                    break;
                default:
                    throw new ArgumentOutOfRangeException (nameof (effectType), effectType, null);
            }
            // In the idle state the particles are hidden and their timer stopped. Otherwise they
            // are shown, and a single timer is started if none is running. That timer runs for
            // DurationEffect seconds, fades the particles out over one second, and clears itself
            // 0.5 seconds later, so repeated calls do not stack timers.
            if (boostFXObj != null) {
                var fx = boostFXObj.MustGetComponentInChildren<ParticleSystem> ();
                if (boostEffects == SpecialEffectType.Damage) {
                    fx.gameObject.SetActive (false);
                    boostCoroutine.MustStop (this);
                    boostCoroutine = null;
                } else {
                    fx.gameObject.SetActive (true);
                    if (boostCoroutine == null) {
                        boostCoroutine = this.WaitForSeconds (boostEffects.DurationEffect (), () => {
                            StartCoroutine (fx.FadeTo (0, 1));
                            boostCoroutine = this.WaitForSeconds (0.5f, () => boostCoroutine = null);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The vector carries backpack width, minimum height and length in x, y and z.
        /// </summary>
        private void UpdateStackSize () {
            OnStackSizeChanged (new Vector3 (backpackWidth, minHeight, backpackLength));
        }

        private void UpgradeAnimationEnded () {
            StartCoroutine (WaitAndSave ());
        }

        private void UpgradeAnimationStarted () {
        }

        private void SetCurrentDamage (double newDamage) {
            damage = newDamage;
        }

        /// <summary>
        /// Returns 1 for a block straight ahead, 0 for one beside the miner and -1 for one behind.
        /// </summary>
        private float GetBlockDotDirection (Transform block) {
            Vector3 directionToTarget = (block.position - transform.position).normalized;
            return Vector3.Dot (transform.forward, directionToTarget);
        }

        /// <summary>
        /// Positive when the block lies to the miner's right and negative to its left.
        /// </summary>
        private float GetBlockDotSide (Transform block) {
            Vector3 directionToTarget = (block.position - transform.position).normalized;
            return Vector3.Dot (transform.right, directionToTarget);
        }

        /// <summary>
        /// Called everytime a ore block is collected by the Mining Sensor and is capable of putting it in the correct place in the backpack.
        /// </summary>
        /// <param name="newBlock">The ore collected</param>
        /// <param name="time">The time the animation must take, negative numbers mean use the default value</param>
        /// <param name="ore">The type of ore collected</param>
        private void CollectBlock (CollectableOre newBlock, float time, string ore = "") {
            // Each visual block starts its own MoveBlockCoroutine, and each coroutine makes Ores
            // passes. For example, Ores of 3 gives three coroutines of three passes each.
            var numberOfVisualBlocks = newBlock.Ores;
            // A non-empty ore name makes the coroutine hide and re-parent the backpack blocks it
            // moves.
            bool collectPower = ore.Length > 0;
            if (time < 0) {
                time = controller.IsMining ? collectOreTime : magnetCollectOreTime;
            }
            for (int i = 0; i < numberOfVisualBlocks; i++) {
                int rng = Random.Range (0, newBlock.visualBlocks.Length);
                GameObject newVisualObj = Instantiate (newBlock.visualBlocks[rng],
                    oreMagnet.transform.position + new Vector3 (0, miningPosition.position.y * 2 - 0.8f, 0),
                    Quaternion.identity);
                newVisualObj.SetActive (false);
                newVisualObj.isStatic = false;
                // The true argument also finds the aura when it is inactive, and activeSelf then
                // decides. Without an active aura the new visual block is destroyed unused.
                if (this.GetComponentInChildren<OreMagnetBonusAura> (true).gameObject.activeSelf) {
                    StartCoroutine (MoveBlockCoroutine (newVisualObj.transform,
                        time,
                        numberOfVisualBlocks,
                        collectPower));
                } else {
                    Destroy (newVisualObj);
                }
            }
        }

        /// <summary>
        /// Child 0 of the ore holds waypoint children, and every waypoint except the last pulls one
        /// backpack block. Passes alternate between counting from the end and from the start of
        /// blocksInBackpack. With 5 per slot and 20 blocks, pass 0, waypoint 0 takes index 19, and
        /// pass 1, waypoint 0 takes index 5.
        /// </summary>
        private IEnumerator MoveBlockCoroutine (Transform newOre, float time, int numberOfVisualBlocks,
            bool deactivate) {
            Transform movingPositions = newOre.transform.GetChild (0);
            var c = 0;
            var changeList = false;
            for (int i = 0; i < movingPositions.childCount; i++) {
                // The waypoint markers are hidden; only their positions are used.
                movingPositions.GetChild (i).gameObject.SetActive (false);
            }
            while (c < numberOfVisualBlocks) {
                newOre.gameObject.SetActive (true);
                // Each pass respawns the ore at the aura within a 0.5 radius random offset, so
                // passes do not start from the same point.
                newOre.position =
                    ObjectController.Instance.PlayerObj.GetComponentInChildren<OreMagnetAuraProperty> (true).transform
                                    .position +
                    new Vector3 (0, miningPosition.position.y * 2 - 0.8f, 0) + Random.insideUnitSphere * 0.5f;
                newOre.transform.rotation = Quaternion.identity;
                Vector3 newPos;
                for (int i = 0; i < movingPositions.childCount - 1; i++) {
                    newPos = movingPositions.GetChild (i).position;
                    Transform block = null;
                    if (changeList) {
                        block = blocksInBackpack[blocksForEachBackpackSlot * c + i].transform;
                    } else {
                        block = blocksInBackpack[blocksInBackpack.Count - (blocksForEachBackpackSlot * c + 1 + i)].transform;
                    }
                    // The ore halves its distance each frame until it is within 0.1. The block
                    // eases at 5 * deltaTime, then both snap to the waypoint.
                    while (Vector3.Distance (newOre.position, newPos) > 0.1f) {
                        newOre.position = Vector3.Lerp (newOre.position, newPos, 0.5f);
                        block.position = Vector3.Lerp (block.position, newPos, 5 * Time.deltaTime);
                        block.rotation = Quaternion.Lerp (block.rotation, Quaternion.identity, 7 * Time.deltaTime);
                        yield return null;
                    }
                    block.position = newPos;
                    block.rotation = Quaternion.identity;
                    // The first waypoint's block stays visible. Later ones are hidden and parented
                    // to the miner when deactivate is set.
                    if (deactivate && i >= 1) {
                        block.gameObject.SetActive (false);
                        block.parent = transform;
                    }
                }
                changeList = !changeList;
                // OnMine fires once per coroutine, after its first pass.
                if (c == 0) {
                    OnMine?.Invoke ();
                }
                c++;
                if (c == numberOfVisualBlocks)
                    Destroy (newOre.gameObject);
                // Passes are spaced time minus 0.25 seconds apart. With collectOreTime 0.3, that
                // is 0.05 seconds.
                yield return new WaitForSeconds (time - 0.25f);
            }
        }

        /// <summary>
        /// Fills layers of width times length. Within a layer, the column is index % width, and the
        /// row, index / width, raises both y and z. Example with width 3, length 4, spacing 0.5,
        /// zero offset and index 14: layer 1 adds 0.5 height, the remainder 2 gives x 1.0, y 0.5
        /// and z -1.0, plus jitter below 0.05 on x and z.
        /// </summary>
        private Vector3 GetOreBackpackPosition (int numberOfVisualBlocks) {
            var stackSize = backpackWidth * backpackLength;
            var additionalHeight = ((int) (numberOfVisualBlocks / (float) stackSize)) * blockDistance;
            numberOfVisualBlocks %= stackSize;
            var rng = Random.Range (0, 0.05f);
            var position =
                new Vector3 (blockDistance * (1 + blockDistanceOffset.x) * (numberOfVisualBlocks % backpackWidth),
                    blockDistance * (1 + blockDistanceOffset.y) * (numberOfVisualBlocks / backpackWidth) +
                    additionalHeight,
                    blockDistance * (1 + blockDistanceOffset.z) * (numberOfVisualBlocks / backpackWidth)
                    -
                    blockDistance / 2 * backpackLength) + new Vector3 (rng, 0, rng);
            return position;
        }

        /// <summary>
        /// The current stats are copied into SavedGame before Save so the write includes them.
        /// </summary>
        private void SaveMiner () {
            SaveAndLoad.SavedGame.minerPower = damage;
            SaveAndLoad.SavedGame.minerHeight = minHeight;
            SaveAndLoad.SavedGame.minerWidth = backpackWidth;
            SaveAndLoad.SavedGame.minerLength = backpackLength;
            SaveAndLoad.SavedGame.miningCooldown = miningCooldown;
            SaveAndLoad.SavedGame.minerFoods = oreMagnet.Foods;
            SaveAndLoad.SavedGame.blocksInEachSlot = blocksForEachBackpackSlot;
            GameStateMaster.Instance.Save ();
        }

        /// <summary>
        /// While a boost panel entry is selected, this re-broadcasts the equipped value. Otherwise
        /// it broadcasts 0 only if any were bought. OnBuffEnded fires in every case.
        /// </summary>
        private void SpeedBoostEnded () {
            var selected = UIMaster.Instance.BoostSelectionPanel.CurrentSelected;
            int boughtCount = SaveAndLoad.SavedGame.boughtIndexes.hast;
            if (selected != null) {
                OnSpeedBoostStarted (EquippedBonusesManager.ActualValueFor (SpecialEffectType.Velocity));
            } else if (boughtCount > 0) {
                OnSpeedBoostStarted (0);
            }
            OnBuffEnded?.Invoke (SpecialEffectType.Velocity);
        }

        /// <summary>
        /// Same flow as SpeedBoostEnded, using goldFrenzy and the Damage value.
        /// </summary>
        private void StrengthBoostEnded () {
            var selected = UIMaster.Instance.BoostSelectionPanel.CurrentSelected;
            int boughtCount = SaveAndLoad.SavedGame.boughtIndexes.goldFrenzy;
            if (selected != null) {
                OnStrengthBoostStarted (EquippedBonusesManager.ActualValueFor (SpecialEffectType.Damage));
            } else if (boughtCount > 0) {
                OnStrengthBoostStarted (0);
            }
            OnBuffEnded?.Invoke (SpecialEffectType.Damage);
        }

        /// <summary>
        /// Same flow, using miningReach and the Reach value.
        /// </summary>
        private void ReachBoostEnded () {
            var selected = UIMaster.Instance.BoostSelectionPanel.CurrentSelected;
            int boughtCount = SaveAndLoad.SavedGame.boughtIndexes.miningReach;
            if (selected != null) {
                OnReachBoostStarted (EquippedBonusesManager.ActualValueFor (SpecialEffectType.Reach));
            } else if (boughtCount > 0) {
                OnReachBoostStarted (0);
            }
            OnBuffEnded?.Invoke (SpecialEffectType.Reach);
        }

        /// <summary>
        /// Same flow, using goldDush and the ExtraGold value.
        /// </summary>
        private void DoubleOresBoostEnded () {
            var selected = UIMaster.Instance.BoostSelectionPanel.CurrentSelected;
            int boughtCount = SaveAndLoad.SavedGame.boughtIndexes.goldDush;
            if (selected != null) {
                OnDoubleOreBoostStarted (EquippedBonusesManager.ActualValueFor (SpecialEffectType.ExtraGold));
            } else if (boughtCount > 0) {
                OnDoubleOreBoostStarted (0);
            }
            OnBuffEnded?.Invoke (SpecialEffectType.ExtraGold);
        }

        /// <summary>
        /// Broadcasts zero, hides the object that holds the magnet, and then reports the end.
        /// </summary>
        private void MagnetBuffEnded () {
            OnMagnetBoostStarted (0);
            oreMagnet.transform.parent.gameObject.SetActive (false);
            OnBuffEnded?.Invoke (SpecialEffectType.Magnet);
        }

        /// <summary>
        /// True only when both the Magnet and ExtraGold equipped values are zero or below.
        /// </summary>
        private bool HasNoAuraBuff () {
            return EquippedBonusesManager.ActualValueFor (SpecialEffectType.Magnet) <= 0 &&
                EquippedBonusesManager.ActualValueFor (SpecialEffectType.ExtraGold) <= 0;
        }

        /// <summary>
        /// True only when the Velocity, Damage and Reach values are all zero or below.
        /// </summary>
        private bool HasNoPickaxeBuff () {
            return EquippedBonusesManager.ActualValueFor (SpecialEffectType.Velocity) <= 0 &&
                EquippedBonusesManager.ActualValueFor (SpecialEffectType.Damage) <= 0 &&
                EquippedBonusesManager.ActualValueFor (SpecialEffectType.Reach) <= 0;
        }
        /// <summary>
        /// Magnet and ExtraGold raise OnPickaxeMustChange both before and after the fade. A type
        /// with no colour pair returns after showing the particles, with no fade. After the 0.5
        /// second fade-in, the particles fade back and hide over one second only if boostEffects is
        /// idle, so they stay lit while another boost is flagged.
        /// </summary>
        private void PlayFX (SpecialEffectType type) {
            OnBuffMustChangeState?.Invoke (type);
            if (type == SpecialEffectType.Magnet) {
                OnPickaxeMustChange?.Invoke (SpecialEffectType.Magnet);
            } else if (type == SpecialEffectType.ExtraGold) {
                OnPickaxeMustChange?.Invoke (SpecialEffectType.ExtraGold);
            }
            var effectObj = boostFXObj.MustGetComponentInChildren<ParticleSystem> ();
            effectObj.gameObject.SetActive (true);
            effectObj.gameObject.isStatic = false;
            Color originalColor;
            Color destinationColor;
            switch (type) {
                case SpecialEffectType.Velocity:
                    originalColor = new Color32 (0x86, 0x49, 0x17, 0xff);
                    destinationColor = new Color32 (0xf0, 0x7c, 0x14, 0xff);
                    break;
                case SpecialEffectType.Damage:
                    originalColor = new Color32 (0xfd, 0xe0, 0x78, 0);
                    destinationColor = new Color32 (0xfd, 0xe0, 0x78, 0xff);
                    break;
                case SpecialEffectType.Reach:
                    originalColor = new Color32 (0x42, 0x10, 0x86, 0xff);
                    destinationColor = new Color32 (0x6c, 0x0d, 0xdb, 0xff);
                    break;
                case SpecialEffectType.ExtraGold:
                    originalColor = new Color32 (0x36, 0x6a, 0x31, 0xff);
                    destinationColor = new Color32 (0x56, 0xaa, 0x4e, 0xff);
                    break;
                case SpecialEffectType.Magnet:
                    originalColor = new Color32 (0x17, 0x32, 0x30, 0xff);
                    destinationColor = new Color32 (0x34, 0x5a, 0x57, 0xff);
                    break;
                default:
                    return;
            }
            effectObj.FadeToColors (originalColor, destinationColor, 0.5f, () => {
                if (type == SpecialEffectType.Magnet) {
                    OnPickaxeMustChange?.Invoke (SpecialEffectType.Magnet);
                } else if (type == SpecialEffectType.ExtraGold) {
                    OnPickaxeMustChange?.Invoke (SpecialEffectType.ExtraGold);
                }
                if (boostEffects == SpecialEffectType.Damage) {
                    effectObj.FadeToColors (destinationColor, originalColor, 1, () => {
                        effectObj.gameObject.SetActive (false);
                    });
                }
            });
        }

        /// <summary>
        /// The message depends on whether unlockedIndexes exceeds 6. The coroutine handle is kept
        /// so the timed hide can be tracked.
        /// </summary>
        private void ActivateSellOresBalloon () {
            sellOresBalloon.SetActive (true);
            var text = sellOresBalloon.GetComponentInChildren<TextMeshProUGUI> (true);
            text.text = SaveAndLoad.SavedGame.unlockedIndexes > 6
                ? "TOUCH TO SELL YOUR MINERALS"
                : "TOUCH HERE TO COLLECT YOUR MINERALS";
            var collider = sellOresBalloon.GetComponent<BoxCollider> ();
            collider.size = new Vector3 (360, 50, 0);
            sellOresBalloonCoroutine = StartCoroutine (WaitAndDeactivateSellOresBalloon ());
        }

        /// <summary>
        /// Keeps the coroutine handle for the upgrade balloon's timed hide.
        /// </summary>
        private void ActivateUpgradeBalloon () {
            upgradeBalloon.SetActive (true);
            upgradeBalloonCoroutine = StartCoroutine (WaitAndDeactivateUpgradeBalloon ());
        }

        public void SetSpeed (float speed) {
            controller.SetSpeed (speed);
        }

        /// <summary>
        /// Called every time the mining input is pressed, it does the mining or animation process.
        /// </summary>
        public void Mine () {
            // Returns while the cooldown still runs and hitTimer has reached zero. A call
            // therefore goes on once miningTimer drops below zero, or while hitTimer is still
            // positive.
            if (miningTimer >= 0 && hitTimer <= 0)
                return;

            // The distance limit is radius times reachMultiplier. Hits come back unsorted, so the
            // loop below picks the nearest block itself.
            int count = Physics.RaycastNonAlloc (
                ObjectController.Instance.Mining.transform.position,
                controller.transform.forward * miningRadius * reachMultiplier,
                hitInfo, miningRadius * reachMultiplier, miningLayer
            );
            Debug.DrawRay (
                ObjectController.Instance.Mining.transform.position,
                controller.transform.forward * miningRadius * reachMultiplier,
                Color.cyan
            );

            if (count <= 0 && hitInfo.Length <= 0) {
                return;
            }

            MiningBlock nearestBlock = null;
            var lowestDistance = Mathf.Infinity;

            // The segment limits the loop to this call's count entries, so stale hits left in the
            // buffer from earlier calls are ignored.
            foreach (var hit in new ArraySegment<RaycastHit> (hitInfo, 0, count)) {
                if (hit.collider == null)
                    continue;
                var hitBlock = hit.collider.GetComponent<MiningBlock> ();
                if (hitBlock == null)
                    continue;
                // Distance is measured from the miner's transform, not the ray origin, and
                // colliders without a MiningBlock are skipped.
                var blockDistance = Vector3.Distance (hit.transform.position, transform.position);
                if (nearestBlock == null) {
                    nearestBlock = hitBlock;
                    lowestDistance = blockDistance;
                } else if (blockDistance < lowestDistance) {
                    nearestBlock = hitBlock;
                    lowestDistance = blockDistance;
                }
            }

            if (nearestBlock == null) {
                return;
            }
            // A refused hit leaves both timers and the sensor unchanged.
            var hitSuccessful = nearestBlock.Hit (damage);
            if (!hitSuccessful) {
                return;
            }
            // Example: damage 1 gives 0.2 and damage 4 gives 0.05. An open block with a value
            // under 100 gets 30 times that, so damage 1 gives 6 seconds.
            hitTimer = (float) (1 / damage / 5);
            if (nearestBlock.IsOpen () && hitTimer < 100) {
                hitTimer *= 30;
            }

            // The cooldown is the default. When the animator is not already in "Mining Animation",
            // it is replaced by the clip's remaining time plus hitTimer plus the after-animation
            // delay. For example, length 1 at 0.4 normalised gives 0.6 + 0.2 + 0.1 = 0.9.
            miningTimer = miningCooldown;
            if (!ObjectController.Instance.Mining.GetAnimatorState (
                "Mining Animation",
                out var miningTag,
                out var miningEnded)) {
                miningTimer = miningTag.length - miningEnded.NormalizedTime * miningTag.length;
                miningTimer += hitTimer;
                miningTimer += miningDelayAfterAnimation;
                controller.StartMiningAnimation ();
                OnStartMining?.Invoke ();
                // HitOreBlock runs 0.15 seconds later through Invoke. nameof keeps the string tied
                // to the method name.
                Invoke (nameof (HitOreBlock), 0.15f);
                Common.MaterialMaster.PlayVibration (HapticTypes.LightImpact);
            }

            // Runs after every successful hit, whether or not a new animation started.
            sensor.Clear ();
        }

        /// <summary>
        /// CapacityChanged toggles these transforms, so this must be called before the next
        /// capacity change for it to take effect.
        /// </summary>
        public void SetBackpack (Transform backpackTopObj, Transform backpackRootObj) {
            this.backpackTopObj = backpackTopObj;
            this.backpackRootObj = backpackRootObj;
        }

        /// <summary>
        /// Decreases the ore count in the backpack if it is capable of removing.
        /// </summary>
        /// <param name="decreaseQuantity">The amount of ores to reduce, use negative values to add instead of subtraction.</param>
        public void DecreaseOreQuantity (int decreaseQuantity) {
            // Takes the lowest-valued ore each round. It removes the whole ore when the quantity
            // covers its value; otherwise it swaps the ore for the name of its remaining value and
            // stops. With values 3 and 8 and a quantity of 5, the 3 is removed and the 8 becomes
            // the name for 6. A quantity of zero or less changes nothing.
            if (blocksCollected.Count <= 0) return;
            while (decreaseQuantity > 0 && blocksCollected.Count > 0) {
                var leastValue = OreCalculator.LeastValueOre (blocksCollected);
                var leastName = OreCalculator.ExtractOre (leastValue);
                if (decreaseQuantity >= leastValue && blocksCollected.IsEmpty () == false) {
                    OnOreRemoved?.Invoke (leastName);
                    decreaseQuantity -= leastValue;
                    blocksCollected.Remove (leastName);
                } else {
                    var newValue = leastValue - decreaseQuantity;
                    var newName = OreCalculator.ExtractOre (newValue);
                    decreaseQuantity = 0;
                    var value = blocksCollected[blocksCollected.IndexOf (leastName)];
                    var oldName = OreCalculator.ExtractOre (value);
                    OnOreRemoved?.Invoke (oldName);
                    blocksCollected[blocksCollected.IndexOf (leastName)] = newName;
                    OnOreCollected?.Invoke (newName);
                }
            }
        }

        /// <summary>
        /// Start the speed boost for the duration provided.
        /// </summary>
        /// <param name="speedMultiplier">The speed multiplier requested</param>
        /// <param name="time">The duration of the speed boost.</param>
        public void ChangeSpeedForTime (float speedMultiplier, int time) {
            // The multiplier applies at once. A time of zero or less leaves it with no timer until
            // the next call. Stopping the previous timer first means a new boost restarts the
            // countdown instead of being cut short by an older one.
            this.speedMultiplier = speedMultiplier;
            OnSpeedBoostStarted?.Invoke (
                EquippedBonusesManager.ActualValueFor (SpecialEffectType.Velocity));
            PlayFX (SpecialEffectType.Velocity);
            if (time <= 0) return;
            speedCoroutine.MustStop (this);
            speedCoroutine = this.WaitForSeconds (time, () => {
                this.speedMultiplier = 1;
                OnSpeedBoostStarted?.Invoke (0);
                OnBuffEnded?.Invoke (SpecialEffectType.Velocity);
            });
        }

        /// <summary>
        /// Start the strength boost for the duration provided.
        /// </summary>
        /// <param name="strengthMultiplier">The strength multiplier requested</param>
        /// <param name="time">The duration of the strength boost.</param>
        public void ChangeStrengthForTime (float strengthMultiplier, int time) {
            // Same timing rules as ChangeSpeedForTime, applied to strengthMultiplier and the
            // Damage events.
            this.strengthMultiplier = strengthMultiplier;
            OnStrengthBoostStarted?.Invoke (
                EquippedBonusesManager.ActualValueFor (SpecialEffectType.Damage));
            PlayFX (SpecialEffectType.Damage);
            if (time <= 0) return;
            strengthCoroutine.MustStop (this);
            strengthCoroutine = this.WaitForSeconds (time, () => {
                this.strengthMultiplier = 1;
                OnStrengthBoostStarted?.Invoke (0);
                OnBuffEnded?.Invoke (SpecialEffectType.Damage);
            });
        }

        /// <summary>
        /// Start the reach boost for the duration provided.
        /// </summary>
        /// <param name="reachMultiplier">The reach multiplier requested</param>
        /// <param name="time">The duration of the reach boost.</param>
        public void ChangeReachForTime (float reachMultiplier, int time) {
            // Same timing rules, applied to reachMultiplier, which lengthens the ray in Mine.
            this.reachMultiplier = reachMultiplier;
            OnReachBoostStarted?.Invoke (
                EquippedBonusesManager.ActualValueFor (SpecialEffectType.Reach));
            PlayFX (SpecialEffectType.Reach);
            if (time <= 0) return;
            reachCoroutine.MustStop (this);
            reachCoroutine = this.WaitForSeconds (time, () => {
                this.reachMultiplier = 1;
                OnReachBoostStarted?.Invoke (0);
                OnBuffEnded?.Invoke (SpecialEffectType.Reach);
            });
        }

        /// <summary>
        /// Changes no multiplier; it only raises the ExtraGold events and particles, with the same
        /// restartable timer.
        /// </summary>
        public void ChangeDoubleOresForTime (int time) {
            OnDoubleOreBoostStarted?.Invoke (
                EquippedBonusesManager.ActualValueFor (SpecialEffectType.ExtraGold));
            PlayFX (SpecialEffectType.ExtraGold);
            if (time <= 0) return;
            doubleOresCoroutine.MustStop (this);
            doubleOresCoroutine = this.WaitForSeconds (time, () => {
                OnDoubleOreBoostStarted?.Invoke (0);
                OnBuffEnded?.Invoke (SpecialEffectType.ExtraGold);
            });
        }

        /// <summary>
        /// Shows the object that holds the magnet. When the timer expires it is only hidden again,
        /// without the events that MagnetBuffEnded raises.
        /// </summary>
        public void ApplyMagnetBuffForTime (int time) {
            OnMagnetBoostStarted?.Invoke (
                EquippedBonusesManager.ActualValueFor (SpecialEffectType.Magnet));
            PlayFX (SpecialEffectType.Magnet);
            oreMagnet.transform.parent.gameObject.SetActive (true);
            if (time <= 0) return;
            magnetCoroutine.MustStop (this);
            magnetCoroutine = this.WaitForSeconds (time, () => {
                oreMagnet.transform.parent.gameObject.SetActive (false);
            });
        }

        /// <summary>
        /// Adds a block in the backpack for animation purposes. This one updates the power value if a power up is found.
        /// </summary>
        public void CollectBlock (CollectableOre newBlock) {
            // Random.Range with integer bounds returns 0 or 1, so each power-up resumes one of the
            // first two effect values. Only power-ups trigger the visual animation, with a
            // non-empty name. After that the ore's name is recorded once in blocksCollected, and
            // OnOreCollected fires on every call.
            for (int i = 0; i < newBlock.PowerUps; i++) {
                var option = Random.Range (0, 2);
                var power = (SpecialEffectType) option;
                power.MustResume (EquippedBonusesManager.ActualValueFor (power), this);
                CollectBlock (newBlock, -1, power.ToString ());
            }
            string name = OreCalculator.OreForValue (newBlock.Ores);
            typeOfMinedOres = name;
            if (blocksCollected.Contains (name) == false) {
                blocksCollected.Add (name);
                OnNewTypeOfOreCollected?.Invoke (name);
            }
            OnOreCollected?.Invoke (name);
        }

        /// <summary>
        /// Called everytime a ore block is collected by the Mining Sensor.
        /// </summary>
        /// <param name="time">The time the animation must take, negative numbers mean use the default value</param>
        public void CollectBlock (string oreName, float time = -1f) {
            // The value is doubled, and on a coin flip (rng 0) the equipped ExtraGold amount is
            // added. An ore worth 3 with an amount of 2 reports 6 or 8. blocksCollected is not
            // touched here.
            int additionalAmount = EquippedBonusesManager.ActualValueFor (SpecialEffectType.ExtraGold);
            var rng = Random.Range (0, 2);
            PlayFX (SpecialEffectType.ExtraGold);
            var value = OreCalculator.ValueForOre (oreName) * 2;
            if (rng < 1) {
                value += additionalAmount;
            }
            OnOreCollected?.Invoke (OreCalculator.OreForValue (value));
        }

        /// <summary>
        /// Takes up to the given quantity of ores out of the backpack, the last put in first.
        /// </summary>
        public Transform[] GetOres (int quantity) {
            // The count is clamped to the list size. With 7 stored and a request for 10, all 7
            // come back in stored order, newest last, and the list is emptied. A negative quantity
            // makes GetRange throw ArgumentOutOfRangeException.
            int count = Mathf.Min (quantity, blocksInBackpack.Count);
            var ores = blocksInBackpack.GetRange (blocksInBackpack.Count - count, count);
            blocksInBackpack.RemoveRange (blocksInBackpack.Count - count, count);
            return ores.ConvertAll (ore => ore.transform).ToArray ();
        }
    }
}
