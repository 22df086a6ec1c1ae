using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace AdventureMiner
{
    public class CollectableOre : GamePiece
    {
        // Called when a player collects ore. Passes the collected ore instance.
        public static Action<CollectableOre> OnBlockCollected;
        // Static flag to automatically collect ore piece when it hits ground. Mostly used during tests.
        public static bool AutoCollect = false;

        [SerializeField]
        private OreTable oreTable;
        [SerializeField]
        private float timeBeforeCollect;
        [SerializeField]
        private Renderer backpackRenderer;
        [SerializeField]
        private Collectable collectable;
        // Event triggered when stack is full.
        [SerializeField]
        private UnityEvent stackFullEvent;
        // Models shown in the backpack for this ore.
        public GameObject[] visualBlocks;
        // Power-ups this piece carries.
        public int PowerUps;

        private Rigidbody rb;
        private Collider col;
        private bool collected;
        private bool onGround;
        private Action<MiningBlock, double, Vector3> onHit;
        private Action<MiningBlock> onBlockMined;
        // The ore this piece is; set on the prefab for pieces that are never spat.
        [SerializeField]
        private string oreName;

        // Whether this ore can be collected by the player.
        public bool CanBeCollected => onGround;

        // Value of this ore, which also names its type.
        public int Ores => OreCalculator.ValueForOre(oreName);

        // Sell price of this ore.
        public double price => OreTable.GetOreTable(oreName).definitionsDictionary[oreName].price;

        private void Awake()
        {
            rb = GetComponent<Rigidbody>();
            col = GetComponent<Collider>();
            collectable.OnCollectableInstanceCollected += BeCollected;
        }

        // Subscribe to mining hit events.
        private void OnEnable()
        {
            // Handle when a mining interactable gets hit (e.g., block).
            MiningInteractable.OnHit += onHit = (interactable, damage, origin) =>
            {
                if (interactable == null)
                    return;

                MiningBlock block = interactable.GetComponentInParent<MiningBlock>();

                if (block == null)
                    return;

                // Only break if we hit our block instance.
                if (block != GetComponentInParent<MiningBlock>())
                    return;

                // Detach and enable physics.
                transform.parent = null;
                rb.isKinematic = false;
                col.isTrigger = false;

                // Apply explosion force to launch the ore in a cloud pattern.
                rb.AddExplosionForce(500f, origin + Vector3.down, 30f);
            };

            // Handle when a block is successfully mined.
            MiningInteractable.OnBlockMined += onBlockMined = block =>
            {
                // Ensure this ore instance belongs to the mined block before detaching.
                if (block != GetComponentInParent<MiningBlock>())
                    return;

                // Detach immediately when the block is broken (do not wait for hits).
                if (transform.parent != null)
                {
                    transform.parent = null;
                    rb.isKinematic = false;
                    col.isTrigger = false;

                    // Apply an explosion so it looks like it is launched when the block breaks.
                    rb.AddExplosionForce(500f, transform.position + Vector3.down, 30f);
                }
            };
        }

        // Unsubscribe during destruction.
        private void OnDisable()
        {
            MiningInteractable.OnHit -= onHit;
            MiningInteractable.OnBlockMined -= onBlockMined;
        }

        // Set this ore instance as specified ore type.
        private void SetAsOre(string name)
        {
            oreName = name;
            oreTable.SetAsOre(name);
        }

        // The player touched this ore's collectable.
        private void BeCollected(int value)
        {
            if (collectable.Controller.TryRegisterCollectable(collectable))
                BeCollected();
        }

        // Waits until the ore may be picked up, then collects it at once when AutoCollect is on.
        private IEnumerator PlayCollect()
        {
            yield return new WaitForSeconds(timeBeforeCollect);
            if (AutoCollect)
                BeCollected();
        }

        // Called when player has picked this ore. Destroys it and increases the stack.
        public void BeCollected()
        {
            // Guard against double collection.
            if (collected)
                return;

            // Mark as collected.
            collected = true;

            // Notify listeners.
            OnBlockCollected?.Invoke(this);

            // Destroy this instance.
            Destroy(gameObject);
        }

        // Switch ore from ground to backpack stack. Play pickup FX and tween to backpack.
        public void SetAsGround()
        {
            // Unparent and enable trigger for pickup.
            Transform parent = transform.parent;
            transform.parent = null;
            col.isTrigger = true;

            // Play animation and icon effects (placeholder). Then tween to target.
            StartCoroutine(PlayCollect());

            // Keep parent scale.
            if (parent != null)
                transform.localScale = parent.localScale;

            // Mark as non-backpack and register with collectable controller.
            collectable.isBackpack = false;
            collectable.Controller.TryRegisterCollectable(collectable);
        }

        // Switch ore to backpack stack when collected.
        public void SetAsBackpack()
        {
            Transform parent = transform.parent;
            transform.parent = null;

            // Random shake: explosion first, then look-back.
            rb.AddExplosionForce(5f / 4 +  UnityEngine.Random.value * 80f, transform.position, 1f);


            // Tween backpack scale from zero. Play FX and collected sound. Then tween to backpack anchor.
            transform.localScale = Vector3.zero;
            StartCoroutine(PlayCollect());

            if (parent != null)
                transform.localScale = parent.localScale;

            // Camera impulse for feedback.
            MainCameraManager.Instance.mainCameraShake.Shake();

            // Mark as backpack and register with controller.
            collectable.isBackpack = true;

            // Force pickup feel when AutoCollect is enabled: always register as a backpack piece.
            if (AutoCollect)
            {
                collectable.Controller.LastItem = collectable;
            }
            else
            {
                var result = collectable.Controller.TryRegisterCollectable(collectable);

                // If stack is full, switch mesh to "backpack full" state and invoke event.
                if (!result)
                {
                    backpackRenderer.gameObject.SetActive(false);
                    backpackRenderer.enabled = false;
                    stackFullEvent?.Invoke();
                }
            }
        }

        // Convenience method to create an ore instance from a name/position/rotation.
        public static CollectableOre GetOre(string name, Vector3 position, Quaternion rotation, bool isBackpack)
        {
            // Create a new public instance from resources.
            CollectableOre ore = PoolManager.Instance.Spawn(AppConfig.COLLECTABLE_ORE, AppConfig.POOLING_HOLDER, new Vector3(position.x,2,position.z), rotation.normalized).GetComponent<CollectableOre>();

            // Set ore type (e.g., "Brown", "Gem").
            ore.SetAsOre(name);

            // Initialize as either backpack or world pickup.
            if (isBackpack)
                ore.SetAsBackpack();
            else
                ore.SetAsGround();

            // Mark it as a piece that can be collected.
            ore.onGround = true;

            return ore;
        }

        // Mirror of CanBeCollected to allow explicit reset.
        public void BeNotCollected() => onGround = false;

        // Enable/disable player-side pickup component.
        private void SetCollectable(bool b) => collectable.gameObject.SetActive(b);
    }
}
