/*
 * Turns block hits into a boost meter. While the meter fills, each hit adds one, and a pause
 * longer than maxTimeBetweenHits starts draining it. Reaching numberOfHitsToActivate turns the
 * boost on for boostTime seconds, and each further hit restarts that timer. When the time runs
 * out, the full meter drains at decaySpeed per second, and a hit during the drain turns the boost
 * straight back on. OnBoostFillChange reports the fill as a fraction from 0 to 1, and
 * OnBoostChanged reports the boost turning on or off.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    public class MiningBoost : MonoBehaviour
    {
        public static Action<float> OnBoostFillChange;

        [SerializeField] private int numberOfHitsToActivate;
        [SerializeField] private int decaySpeed;
        [SerializeField] private float maxTimeBetweenHits;
        [SerializeField] private int boostTime;
        [SerializeField] private SpecialEffectType boostPowers;

        private enum BoostState { FillingUp, Active, Decaying}

        public static Action<bool, SpecialEffectType> OnBoostChanged;

        private BoostState state;
        /// <summary>
        /// A float, so the decay can drain it by fractions each frame.
        /// </summary>
        private float currentHits;
        private float hitTimer;
        private float boostTimer;
        /// <summary>
        /// Kept so OnDestroy can remove the exact delegate that Awake added; a second lambda would
        /// not match it.
        /// </summary>
        private Action<MiningBlock> blockHitHandler;


        private void Awake()
        {
            blockHitHandler = block => MinerHit();
            MiningBlock.OnBlockHit += blockHitHandler;
        }

        private void OnDestroy()
        {
            MiningBlock.OnBlockHit -= blockHitHandler;
        }

        private void Update()
        {
            switch (state)
            {
                case BoostState.FillingUp:

                    hitTimer -= Time.deltaTime;

                    if (hitTimer <= 0 && currentHits > 0)
                    {
                        currentHits -= decaySpeed * Time.deltaTime;
                        OnBoostFillChange?.Invoke(currentHits / numberOfHitsToActivate);
                    }

                    break;
                case BoostState.Active:
                    boostTimer -= Time.deltaTime;

                    if (boostTimer <= 0)
                    {
                        // Example: with 10 hits to activate and a decaySpeed of 2, the meter
                        // drains from full to zero in 5 seconds.
                        currentHits = numberOfHitsToActivate;
                        state = BoostState.Decaying;
                        OnBoostChanged?.Invoke(false, boostPowers);
                    }
                    break;
                case BoostState.Decaying:
                    currentHits -= decaySpeed * Time.deltaTime;
                    OnBoostFillChange?.Invoke(currentHits / numberOfHitsToActivate);

                    if (currentHits <= 0)
                    {
                        currentHits = 0;
                        state = BoostState.FillingUp;
                        OnBoostFillChange?.Invoke(currentHits / numberOfHitsToActivate);
                    }
                    break;
                default:
                    break;
            }
        }

        private void MinerHit()
        {
            switch (state)
            {
                case BoostState.FillingUp:
                    currentHits++;
                    hitTimer = maxTimeBetweenHits;

                    if (currentHits >= numberOfHitsToActivate)
                    {
                        hitTimer = 0;
                        boostTimer = boostTime;
                        currentHits = numberOfHitsToActivate;
                        state = BoostState.Active;
                        OnBoostChanged?.Invoke(true, boostPowers);
                    }

                    OnBoostFillChange?.Invoke(currentHits / numberOfHitsToActivate);

                    break;
                case BoostState.Active:
                    boostTimer = boostTime;
                    break;
                case BoostState.Decaying:
                    // Any hit while the meter drains refills it and restores the boost, however
                    // far it has drained.
                    currentHits = numberOfHitsToActivate;
                    state = BoostState.Active;
                    boostTimer = boostTime;
                    OnBoostChanged?.Invoke(true, boostPowers);
                    OnBoostFillChange?.Invoke(currentHits / numberOfHitsToActivate);
                    break;
                default:
                    break;
            }
        }
    }
}
