/*
 * Keeps a fossil hidden until a mined block whose FossilID matches its definition reveals it, then
 * flies a copy of its visual into that block. Start subscribes Reveal and hides the object. Reveal
 * runs GetHit, which marks the fossil collected, activates it and raises OnFossilFound, and then
 * calls BlockMined. When the flight tween ends, the fossil is hidden, destroyed, or unlocked with
 * HandleComplete queued on the inventory, which later bursts it through Exploding. Setup is a
 * second entry that places and shows the fossil.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

namespace AdventureMiner
{
    public class CollectableFossil : MiningBlock
    {
        [SerializeField, Header("Fossil Block Settings")]
        private FossilDefinition fossilDefinition;
        [SerializeField]
        private LayerMask blockLayer;
        [SerializeField]
        private Transform fossilVisual;

        [SerializeField, Header("Collection Settings")]
        private Outline outline;


        [SerializeField]
        private Animator animCollectable;
        [SerializeField]
        private float height;
        [SerializeField]
        private float spawnDistance;
        private bool collected;
        private Transform player;
        private MiningBlock block;

        public static Action<FossilDefinition> OnFossilFound;
        public static Action<FossilDefinition, Transform> OnFossilCollected;
        public static Action<FossilDefinition> OnFossilCollectionCompleted;
        private bool minedWhenInactive;
        private bool canBeCollected;

        private bool reachedDestination;

        // Whether the fossil takes the block it flies into with it
        public bool DestroyBlock { get; set; }

        // Start is called before the first frame update
        void Start()
        {
            minedWhenInactive = true;
            reachedDestination = false;
            // Subscribed before the object deactivates itself below, so the static event can still
            // reach Reveal while the fossil is hidden.
            MiningInteractable.OnBlockMined += Reveal;

            // Starting at scale zero lets Setup's DOScale grow the visual to full size over 0.25
            // seconds.
            fossilVisual.localScale = Vector3.zero;
            gameObject.SetActive(false);

        }
        void OnDestroy()
        {
            MiningInteractable.OnBlockMined -= BlockMined;
            MiningInteractable.OnBlockMined -= Reveal;
        }

        public void Setup(Vector3 destination)
        {
            // CreatePublicInstance returns this component, so the destination is applied to this
            // fossil's own transform before RandomizeSpawn shifts it.
            var objP = CreatePublicInstance();
            objP.transform.position = destination;

            RandomizeSpawn();
            gameObject.SetActive(true);
            fossilVisual.DOScale(1f, .25f);
            MiningInteractable.OnBlockMined += BlockMined;
        }

        void RandomizeSpawn()
        {
            // Makes up to 100 tries: each steps spawnDistance along a random horizontal direction
            // and casts 10 units down on blockLayer. A hit on a block within 1 unit of the current
            // position is rejected, and the first other hit moves the fossil there. For example,
            // with spawnDistance 3 and direction (0.6, 0.8), a fossil at the origin moves to (1.8,
            // 0, 2.4). If no try succeeds, the position stays as it was.
            for (int i = 0; i < 100; i++)
            {
                var rdm = UnityEngine.Random.insideUnitCircle.normalized;
                var rdmPos = transform.position + new Vector3(rdm.x, 0, rdm.y) * spawnDistance;
                Ray ray = new Ray(rdmPos, -transform.up);

                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, 10f, blockLayer))
                {
                    if (Vector3.Distance(transform.position, hit.transform.position) < 1f)
                        continue;

                    transform.position = rdmPos;
                    Debug.DrawLine(rdmPos, hit.transform.position);                   
                    break;
                }
            }
        }

     

        void HandleComplete()
        {
            StartCoroutine(Exploding(fossilDefinition.GetScale()));
        }

        

       
        private void OnTriggerStay(Collider other)
        {
            // Only the first qualifying player collider is kept, because player is never cleared.
            // Colliders whose CollectableItem is missing or of Backpack type are ignored.
            if (!player && other.CompareTag(AppConfig.PLAYER_TAG))
            {
                CollectableItem col = other.GetComponent<CollectableItem>();

                if (col && !col.CollectableType.Equals(CollectableType.Backpack))
                {
                    player = other.transform;
                }
            }
        }

        private void BlockMined(MiningBlock blockMined)
        {
            block = blockMined;

            // Counts the colliders on layer 10 within 1.5 units of the mined block. Exactly two
            // marks the fossil as underground, and any other count ends the method here.
            Collider[] hits = Physics.OverlapSphere(block.transform.position, 1.5f, 1 << 10);

            bool isUndergroundFossil = hits.Length == 2;

            if (!isUndergroundFossil)
                return;

            // A running tween on fossilVisual means a flight is already under way, so another
            // mined block does not start a second one.
            if (DOTween.IsTweening(fossilVisual))
                return;

                Vector3[] path = new Vector3[2];
                path[0] = transform.position;
                path[1] = block.transform.position;

                var destroyer = fossilDefinition.GetFossilDestroyer(block.FossilID);

                CollectableFossil fossil = gameObject.GetComponent<CollectableFossil>();
                // The mined block goes with the fossil when its FossilID has no destroyer or the
                // destroyer's DestroysFossil is set.
                fossil.DestroyBlock = destroyer == null || destroyer.DestroysFossil;

                Debug.Log("Block to destroy: " + fossil.DestroyBlock);

                // The copy is parented to the mined block and shrinks away in 0.4 seconds while
                // following the path. The original visual shrinks over 0.6 seconds, so the
                // sequence completes after 0.6 seconds.
                var visual = Instantiate(fossilVisual, block.transform.position, fossilVisual.transform.localRotation, block.transform);

                var seq = DOTween.Sequence();
                seq.Join(visual.DOPath(path, .5f, PathType.CatmullRom, PathMode.Full3D));
                seq.Join(visual.DOScale(Vector3.zero, .4f));
                seq.Join(fossilVisual.DOScale(Vector3.zero, .6f));
                
               seq.OnComplete(() =>
               {
                   // No destroyer, or the id FOSSIL_09, only hides the fossil; nothing is
                   // unlocked.
                   if (destroyer == null|| block.FossilID.Equals("FOSSIL_09"))
                   {
                       gameObject.SetActive(false);
                       return;
                   }
                   // When GroundFossil.FirstFossilCollected is false, the whole object is
                   // destroyed instead.
                   if (GroundFossil.FirstFossilCollected)
                   {
                       SaveFossil();
                       AnalyticsManager.Instance.OnTutorialComplete("fossil_tutorial");

                       if (GameManager.Instance.QuestSaver.Quest == null)
                       {
                           // With no active quest, HandleComplete is queued on the inventory, so
                           // the burst waits for the inventory's quest completion actions.
                           GameManager.Instance.uiManager.uiInventory.AddQuestCompletionAction(HandleComplete);
                           GameManager.Instance.uiManager.uiInventory.Open();
                           OnFossilCollected?.Invoke(fossilDefinition, fossilVisual);
                       }
                       else
                       {
                           fossil.GetHit(10000, transform.position, transform.position);
                       }

                   }
                   else
                   {
                       Destroy(gameObject);
                   }
               });
        }

        void SaveFossil()
        {
            fossilDefinition.UnLock();
        }

        // The fossil is its own public instance in the scene
        private CollectableFossil CreatePublicInstance()
        {
            return this;
        }

        // Bursts at the given scale, takes the block with it if it must, and goes
        private IEnumerator Exploding(float scale)
        {
            // The burst scale comes from the definition. The block is destroyed only after the 0.5
            // second pause, and only if BlockMined set DestroyBlock.
            fossilVisual.localScale = Vector3.one * scale;
            yield return new WaitForSeconds(0.5f);
            if (DestroyBlock && block != null)
                Destroy(block.gameObject);
            gameObject.SetActive(false);
        }

        // Mining the block that holds this fossil makes the fossil appear, and it flies into that block
        private void Reveal(MiningBlock blockMined)
        {
            // A fossil already collected, or a block carrying another fossil's id, is ignored, so
            // each fossil reacts only to its own block.
            if (collected || blockMined.FossilID != fossilDefinition.id)
                return;
            GetHit(0, transform.position, Vector3.up);
            BlockMined(blockMined);
        }

        // The fossil appears at its spot once
        public override void GetHit(double damage, Vector3 point, Vector3 normal)
        {
            if (collected)
                return;
            collected = true;
            gameObject.SetActive(true);
            OnFossilFound?.Invoke(fossilDefinition);
            onFossilFound?.Invoke(fossilDefinition);
        }
    }
}
