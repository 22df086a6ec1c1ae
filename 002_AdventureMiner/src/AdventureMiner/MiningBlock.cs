/*
 * Mines one terrain block. Each hit takes HP and moves CurrentState toward 1 by 1/HitsToBeMined. A
 * hit spits collectable ores when a part's HP runs out or the block breaks, and meshes, materials
 * and a random decoration change with the state, all taken from the block's OreTable. GetHit
 * drives the flow and ends in SetState, which destroys the object at state 1; the mined events
 * then fire. All blocks share one static ore container, the DoubleOres flag and the static
 * OnBlockHit and OnBlockMined events that other components subscribe to. GetMiningBlock makes new
 * blocks by cloning one already in the scene, and SetAsBlock retypes the clone.
 */
using MoreMountains.NiceVibrations;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace AdventureMiner
{
    [SelectionBase]
    public class MiningBlock : GamePiece
    {
        public static Action<MiningBlock> OnBlockHit, OnBlockMined;
        public static bool DoubleOres = false;
        private static GameObject oresContainer;
        public static GameObject OresContainer => oresContainer;
        /// <summary>
        /// Counts ores saved as uncollected plus Ore-tagged objects still in the scene.
        /// FindGameObjectsWithTag sees only active objects and scans the scene on every read.
        /// </summary>
        public static int OresNotCollected => Prefs.IntOresNotCollected + GameObject.FindGameObjectsWithTag(Tags.Ore).Length;

        [SerializeField] private OreTable oreTable;
        [SerializeField] private double startingHP;
        [SerializeField] private int oreWorth;
        [SerializeField, Space] private string oreName = "";
        [SerializeField] private string fossilID = "";
        [SerializeField] protected string hitEffectName;
        [SerializeField, Space] private Transform blockObject;
        [SerializeField] private Transform topObject;
        [SerializeField] private MeshFilter topObjMeshFilter;
        [SerializeField] private Renderer topObjRenderer;
        [SerializeField] private Renderer blockRenderer;
        [SerializeField] private float topObjectHeight;
        [SerializeField] private TopObjectSettings[] randomTopObjs;
        [SerializeField] private float tileSize = 1f;
        public UnityEvent onDestroyedEvent = new UnityEvent();
        public Action<int> onActive;
        public Action<MiningBlock> onMine;
        public Action onKeyCollected;
        public Action<FossilDefinition> onFossilFound;

        public float CurrentState { get; protected set; }
        public int OreWorth => oreWorth;
        public string OreName => oreName;
        public Renderer TopObjRenderer => topObjRenderer;
        public Renderer BlockRenderer => blockRenderer;
        public double CurrentHP => currentHP;
        public bool IsBroken => CurrentState >= 1f;
        public string FossilID => fossilID;

        /// <summary>
        /// The terrain the block lies in, else the scene's terrain.
        /// </summary>
        public MiningTerrain MiningTerrain => GetComponentInParent<MiningTerrain>() ?? FindObjectOfType<MiningTerrain>();

        /// <summary>
        /// Built from blockRenderer on first read and reused afterwards.
        /// </summary>
        public BlockMeshData BlockMesh => blockMesh ??= new BlockMeshData(blockRenderer);
        private BlockMeshData blockMesh;
        protected double currentHP;
        protected bool initialized;

        /// <summary>
        /// Ores spat so far. It is checked against the table's MaximumNumberOfOres by IsFullOfOres
        /// and by the DoubleOres test in GetHit; preloading does not change it.
        /// </summary>
        private int currentOres = 0;
        /// <summary>
        /// Ores made ahead by PreloadOre. SpitOre hands them out last in, first out, before it
        /// makes new ones.
        /// </summary>
        private Stack<CollectableOre> preloadedOres = new Stack<CollectableOre>();

        private bool ignoreHitEffect;
        private GameObject objectOnTop;

        private void Awake()
        {
            // A table registered under oreName wins over the one set in the inspector.
            oreTable = OreTable.GetOreTable(oreName) ?? oreTable;
            // The container is static, so only the first block to wake makes it. Once it is
            // destroyed, the next block to wake makes a new one.
            if(oresContainer == null)
            {
                oresContainer = new GameObject("Ores Container");
            }

            ignoreHitEffect = false;
            // Scales the block mesh to the tile size; with the default of 1 the scale is
            // unchanged.
            blockObject.localScale = Vector3.one * tileSize;
            topObjRenderer.sharedMaterial = oreTable.TopMaterial;
            blockRenderer.sharedMaterial = oreTable.BlockMaterial;
        }

        private void SetVisualBasedOnState(float state)
        {
            topObjMeshFilter.sharedMesh = oreTable.GetMeshBasedOnState(state);
            topObjRenderer.sharedMaterial = oreTable.GetMaterialBasedOnState(state);
            topObject.localScale = Vector3.one * oreTable.GetTopObjectScale(state);
            topObject.localPosition = new Vector3(0f, oreTable.GetTopObjHeightBasedOnState(state), 0f);
            blockRenderer.sharedMaterial = oreTable.GetBlockMaterialBasedOnState(state);

            // State 0 clears the decoration. Any state between 0 and 1 replaces it with a fresh
            // random pick on every call. A broken block keeps its decoration until the block
            // itself is destroyed.
            if (randomTopObjs.Length > 0)
            {
                if (state == 0f)
                {
                    RemoveOldObjectOnTop();
                }
                else if (state < 1f)
                {
                    TopObjectSettings topSetting = randomTopObjs[UnityEngine.Random.Range(0, randomTopObjs.Length)];
                    PutObjectOnTop(topSetting.objToBeTop, topSetting.randomScale, topSetting.randomRotationAxis, topSetting.additionalHeight);
                }
            }
        }

        /// <summary>
        /// Takes a preloaded ore if one is left, otherwise asks CollectableOre for a new one by ore
        /// name. Either way the ore is placed one unit above the given position, and SpitForce
        /// moves it again afterwards.
        /// </summary>
        private CollectableOre SpitOre(Vector3 position)
        {
            CollectableOre ore;

            if (preloadedOres.Count == 0)
            {
                ore = CollectableOre.GetOre(oreName, position + Vector3.up, Quaternion.identity, false);
            }
            else
            {
                ore = preloadedOres.Pop();
                ore.transform.position = position + Vector3.up;
            }

            return ore;
        }

        /// <summary>
        /// True once the spat count reaches the table's maximum. In GetHit it only picks the
        /// landing height and does not stop spitting; PreloadOre stops adding ores once it holds.
        /// </summary>
        public bool IsFullOfOres()
        {
            return currentOres >= oreTable.MaximumNumberOfOres;
        }

        public void PreloadOre()
        {
            if(IsFullOfOres() == false)
            {
                preloadedOres.Push(SpitOre(transform.position));
            }
        }

        /// <summary>
        /// Lands a spat ore at the given height, beside the block by up to half a tile.
        /// </summary>
        private void SpitForce(CollectableOre ore, Vector3 target)
        {
            Vector2 side = UnityEngine.Random.insideUnitCircle * tileSize * 0.5f;
            ore.transform.position = target + new Vector3(side.x, 0f, side.y);
        }

        private void PutObjectOnTop(GameObject obj, Vector2 randomScale, Vector3 randomRotationAxis, float additionalHeight)
        {
            // Only one decoration exists at a time: the previous one is destroyed before the new
            // one is made as a child of the block.
            RemoveOldObjectOnTop();
            Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), randomRotationAxis);
            objectOnTop = Instantiate(obj, topObject.position + Vector3.up * additionalHeight, rotation, transform);
            // Multiplies the prefab's own scale by a random factor between randomScale.x and
            // randomScale.y.
            objectOnTop.transform.localScale *= UnityEngine.Random.Range(randomScale.x, randomScale.y);
        }

        private void RemoveOldObjectOnTop()
        {
            if (objectOnTop != null)
                Destroy(objectOnTop);
        }

        /// <summary>
        /// Takes a hit of the miner's pickaxe; false when the block is already mined.
        /// </summary>
        public bool Hit(double damage)
        {
            if (IsBroken)
                return false;
            // The hit lands at the local point half a unit up with an upward normal, so the hit
            // effect plays just under that point.
            GetHit(damage, Vector3.up * 0.5f, Vector3.up);
            return true;
        }

        /// <summary>
        /// Whether mining has opened the block.
        /// </summary>
        public bool IsOpen()
        {
            return CurrentState > 0f;
        }

        /// <summary>
        /// Puts a new block into the terrain's container, in the place of the block it replaces.
        /// </summary>
        public void OnCreateBlockObject(MiningBlockData data, MiningBlockSettings settings, Vector3 localPosition)
        {
            transform.SetParent(data.container, false);
            transform.localPosition = localPosition;
            if (settings.TargetBlock != null)
                transform.position = settings.TargetBlock.transform.position;
        }

        public void SetIgnoreHitEffect()
        {
            ignoreHitEffect = true;
        }


        /// <summary>
        /// Applies damage and state for one hit, then spits ores, plays the effect, raises
        /// OnBlockHit, updates the visuals through SetState and, when the state reaches 1, raises
        /// the mined events. Example with HitsToBeMined 4: each hit adds 0.25, and the fourth hit
        /// makes the state 1, so that hit spits an ore and mines the block.
        /// </summary>
        public virtual void GetHit(double damage, Vector3 point, Vector3 normal)
        {
            currentHP -= damage;
            float statePerHit = 1f / oreTable.HitsToBeMined;

            bool willSpitOre = false;
            int oresToSpit = 1;

            // With DoubleOres on, a hit takes the damage twice, advances the state twice and spits
            // two ores, but only while two more ores fit. With a maximum of 5, a block that has
            // spat 3 ores doubles (3 + 1 < 5), while one that has spat 4 gets a single hit.
            if (DoubleOres)
            {
                if (currentOres + 1 < oreTable.MaximumNumberOfOres)
                {
                    currentHP -= damage;
                    willSpitOre = true;
                    oresToSpit = 2;
                    CurrentState += statePerHit;
                }
            }

            CurrentState += statePerHit;

            bool breaking = CurrentState >= 1f;
            // The breaking hit spits its ore; other hits only once they use up the part's HP
            willSpitOre |= breaking;

            // A hit that uses up a part's HP refills it to startingHP and spits. With startingHP 3
            // and damage 1, every third hit spits. Any overshoot is dropped, not carried into the
            // next part.
            if(breaking == false && currentHP <= 0)
            {
                currentHP = startingHP;
                willSpitOre = true;
            }

            //In Debg Log attempt to spit ore message
            Debug.Log($"Attempt to spit OreName:{oreName}, PartResilience:{startingHP}, OreCounter: {currentOres + 1}, HP Remaining:{currentHP}, IsBreaking: {breaking}, Double Ores:{DoubleOres}, statePerHit:{statePerHit}, currentState:{CurrentState}");

            // Runs oresToSpit times, and only when a spit is due. Each ore counts toward
            // currentOres before IsFullOfOres picks its height, so the ore that fills the block
            // lands higher, between half and three quarters of a tile.
            for (int spat = 0; willSpitOre && spat < oresToSpit; spat++)
            {
                currentOres++;

                CollectableOre spit = SpitOre(transform.position);

                float randY = IsFullOfOres() ? (UnityEngine.Random.Range(0.5f, 0.75f) * tileSize) : (UnityEngine.Random.Range(0.3f, 0.5f) * tileSize);

                SpitForce(spit, transform.position + Vector3.up * randY);

                MoreMountains.NiceVibrations.MMVibrationManager.Haptic(HapticTypes.LightImpact);
            }

            if(ignoreHitEffect == false)
            {
                // Converts the local hit point to world space and pulls it 0.05 back along the
                // normal.
                Vector3 effectPosition = transform.TransformPoint(point) - normal * 0.05f;
                EffectHolder.PlayEffect(hitEffectName, effectPosition, Quaternion.identity);
            }

            OnBlockHit?.Invoke(this);

            // SetState runs before the mined events. Unity's Destroy takes effect at the end of
            // the frame, so the handlers still get a live block.
            SetState(CurrentState);

            if (CurrentState >= 1f)
            {
                OnBlockMined?.Invoke(this);
                onMine?.Invoke(this);
                onDestroyedEvent.Invoke();
            }
        }

        /// <summary>
        /// Sets the state and the visuals directly. At 1 or above it destroys the block without
        /// raising any hit or mined event.
        /// </summary>
        public virtual void SetState(float state)
        {
            CurrentState = state;

            SetVisualBasedOnState(state);

            if (CurrentState >= 1f)
            {
                Destroy(gameObject);
            }
        }

        public override string ToString()
        {
            return GetType() + " " + oreName;
        }

        /// <summary>
        /// Retypes a cloned block. The ore table, the per-part HP (from the table's
        /// BlockHitsToBeMined), the worth, a zero state and empty ore counts are all set, and the
        /// object takes the ore name as its name.
        /// </summary>
        private void SetAsBlock(string name)
        {
            this.oreName = name;
            this.oreTable = OreTable.GetOreTable(name);
            this.startingHP = oreTable.BlockHitsToBeMined;
            this.oreWorth = this.oreTable.OreValue;
            this.CurrentState = 0f;
            this.preloadedOres.Clear();
            this.currentOres = 0;
            this.name = name;
        }

        /// <summary>
        /// Does nothing when no container has been made.
        /// </summary>
        public static void ClearContainer()
        {
            if(oresContainer != null)
            {
                Tweening.FadeAndDestroy(oresContainer);
            }
        }

        /// <summary>
        /// Clones whichever MiningBlock FindObjectOfType returns, so at least one active block must
        /// be in the scene. The clone's Awake runs during Instantiate with the template's ore name,
        /// before SetAsBlock retypes it. The clone keeps the template's parent and gets full HP for
        /// its type. It takes the given state through the visuals only, so a state of 1 neither
        /// destroys it nor raises events.
        /// </summary>
        public static MiningBlock GetMiningBlock(string name, Vector3 position, float state = 0f)
        {
            Transform t = FindObjectOfType<MiningBlock>().transform;

            MiningBlock newBlock = Instantiate(t.gameObject).GetComponent<MiningBlock>();

            newBlock.transform.SetParent(t.parent);

            newBlock.SetAsBlock(name);

            newBlock.currentHP = newBlock.startingHP;

            newBlock.transform.position = position;

            newBlock.gameObject.SetActive(true);

            newBlock.CurrentState = state;
            newBlock.SetVisualBasedOnState(state);

            return newBlock;
        }
    }
}
