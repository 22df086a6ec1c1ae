/*
 * Hides a buried fossil until no block on the revealing layers overlaps it, then plays a timed
 * reveal. FixedUpdate clears collidingWithBlocks on each physics step, and OnTriggerStay sets it
 * again for any overlapping blocking collider, so Update reveals the fossil only after a whole
 * step with no cover. The reveal switches the miner animator. A coroutine then calls MinerWalk and
 * later a delegate that saves progress, raises OnFossilRevealed and destroys the object.
 * MinerWalk's one-shot handler spawns the guide miners.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace AdventureMiner
{
    public class GroundFossil : MonoBehaviour
    {
        public static Action<string, Sprite, Transform> OnFossilRevealed;

        [SerializeField]
        private LayerMask revealingMask;
        [SerializeField]
        private string collection;
        [SerializeField]
        private Sprite fossilIcon;

        [SerializeField]
        private UnityEvent onFossilRevealed;

        private bool fixedUpdate;

        /// <summary>
        /// Persisted in PlayerPrefs under the collection key and true once that key exists. Setting
        /// it to false writes nothing, so a collected fossil stays collected.
        /// </summary>
        private bool wasCollected
        {
            get
            {

                return PlayerPrefs.HasKey(collection);
            }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(collection, 1);
                }
            }
        }

        private bool collidingWithBlocks;
        private bool revealed;
        private bool active;
        private Vector3 myPosition;
        private bool collected;

        public static bool FirstFossilCollected
        {
            // The setter ignores the assigned value and writes TUT_FOSSIL only while TUT_FACILITY
            // is absent.
            get { return PlayerPrefs.HasKey(AppConfig.TUT_FOSSIL); }

            set
            {
                if (PlayerPrefs.HasKey(AppConfig.TUT_FACILITY) == false)
                    PlayerPrefs.SetInt(AppConfig.TUT_FOSSIL, 1);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // A fossil whose collection key is saved is switched off, and active stays false, so
            // OnTriggerStay never counts blocks for it.
            if (wasCollected)
            {
                gameObject.SetActive(false);
                return;
            }
            active = true;
        }

        // Each physics step starts without blocks; the blocks still over the fossil say so
        private void FixedUpdate()
        {
            fixedUpdate = true;
            collidingWithBlocks = false;
        }

        private void OnTriggerStay(Collider other)
        {
            if (!active) {
                return;
            }
            // Layer bitmask test: an object on layer 8 checks bit 256 of revealingMask.
            if ((revealingMask.value & (1 << other.gameObject.layer)) != 0)
                collidingWithBlocks = true;
        }

        public delegate void MinerDelegate();
        private void Update()
        {
            // Once a physics step finds no block over it, the fossil is dug out
            if (!revealed && fixedUpdate && !collidingWithBlocks)
            {
                // Set first so the sequence starts only once. The fixedUpdate check keeps the
                // fossil from revealing in frames before any physics step, while
                // collidingWithBlocks is still false.
                revealed = true;
                
                var anim = Movements.Instance.MinerAnimator;
                anim.SetBool("IsWalkingFossil", true);
                anim.SetBool("IsDigging", false);
                anim.SetBool("IsMiningLastIndex", false);



                // The same WaitForSeconds is yielded three times, nine seconds in all. MinerWalk
                // subscribes its handler after six seconds, and confettiDelegate runs after nine.
                WaitForSeconds wait = new(3f);
                Action callback = () =>
                {
                    GameEvents.SoundEvent(SoundEvent.FOSSIL_FOUND);
                    OnFossilRevealed?.Invoke(collection, fossilIcon, transform);
                    MainCameraManager.Instance.ShakeTypeDelayed(CameraShakeType.heavy);
                    Destroy(gameObject);
                };

                MinerDelegate confettiDelegate = () =>
                {
                    if (!wasCollected)
                    {
                        // Only the first reveal of this collection saves the key, sets the
                        // tutorial flag and finalizes the fossil tutorial; both branches then run
                        // callback.
                        wasCollected = true;
                        FirstFossilCollected = true;                                               
                        TutorialManager.Instance.FinalizeTutorial("tut_fossil");
                        callback.Invoke();
                    }
                    else
                    {
                        callback.Invoke();
                    }


                };

                StartCoroutine(FossilReveal());


                IEnumerator FossilReveal()
                {
                    yield return wait;
                    yield return wait;
                    MinerWalk(1f, 0);
                    yield return wait;
                    confettiDelegate.Invoke();


                }

                // Written at once and unconditionally, so FirstFossilCollected already reads true
                // during the nine-second sequence.
                PlayerPrefs.SetInt(AppConfig.TUT_FOSSIL, 1);
                
            }

        }

        private void OnDestroy()
        {
        }

        private void MinerWalk(float north, float south)
        {
            Movements move = Movements.Instance;

            var minerGO = GameManager.Instance.UpgradesManager.GetMiner("Mining Boat");

            Action<string, Sprite, Transform> handler = null;
            handler = (id, sprite, trans) =>
            {
                // The handler removes itself first, so it runs for one OnFossilRevealed only, from
                // whichever GroundFossil raises it next.
                GroundFossil.OnFossilRevealed -= handler;

                if (minerGO == null)
                    minerGO = GameManager.Instance.UpgradesManager.GetMiner("Mining Boat");

                // Both miners spawn one unit left of the revealed transform at height 2.2. This
                // object's rotation and parent are still usable because Destroy takes effect only
                // after the current frame.
                GameObject obj = Instantiate(minerGO, new Vector3(trans.position.x - 1, 2.2f, trans.position.z), transform.rotation, transform.parent);

                GameObject guideMiner = Instantiate(GameManager.Instance.UpgradesManager.GetMiner(move.MinerPrefab.name), new Vector3(trans.position.x - 1, 2.2f, trans.position.z), obj.transform.rotation);

                move.currentlyGuiding = true;
                move.SelectedMinerGuide = guideMiner;
                move.ActiveMinerGuide = obj;

                Animator anim = guideMiner.GetComponentInChildren<Animator>(); anim.enabled = false;
                Animator anim2 = move.MinerAnimator; anim2.enabled = false;

                anim.SetInteger("AnimationState",(int)StateOfAnimation.Dance);
                anim2.SetInteger("AnimationState", (int)StateOfAnimation.Dance);

                float movementSpeedGuide = move.CalculateMovementSpeed(north, south);
                move.UpdatePathAnimationSpeed(movementSpeedGuide, objP: guideMiner, num: 2);
                move.SetMovementMarkers(move.CalculateMovementMarkersGuide().localPosition, guideMiner, north, south);
            };
            GroundFossil.OnFossilRevealed += handler;
        }
    }
}
