/*
 * Shows boost countdowns and rewarded-video callouts on the HUD. Boost-start events from
 * GameAnalyticsManager reach per-type handlers that read the shop's buff data. A mutated buff gets
 * a callout that offers it for an ad; any other buff gets a boost icon with a timer. activeBuffs
 * and activeCallouts hold BuffInfo entries, which Update ticks each frame and prunes once they
 * expire. Clicking a callout stores its type in currentAdReward and starts an ad, and GetReward
 * then raises OnMustGetBuffFromRVCallout and starts or restarts a five-minute boost of that type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static _ScriptsLoader;
using TMPro;
using UnityEngine;

namespace AdventureMiner
{
    public class BuffOnUI : MonetizationScreen
    {
        /// <summary>
        /// Raised by GetReward, only after a successful ad, with the claimed callout's effect type.
        /// </summary>
        public static Action<SpecialEffectType> OnMustGetBuffFromRVCallout;

        [SerializeField] private GameObject boostPrefab;
        [SerializeField] private GameObject rvCalloutPrefab;

        [SerializeField] private Sprite speedIcon;
        [SerializeField] private Sprite strengthIcon;
        [SerializeField] private Sprite reachIcon;
        [SerializeField] private Sprite doubleOresIcon;
        [SerializeField] private Sprite magnetIcon;
        [SerializeField] private Sprite randomIcon;

        [SerializeField] private float buffsDistance;
        [SerializeField] private float calloutsDistance;
        [SerializeField] private RectTransform buffsPosition;
        [SerializeField] private RectTransform calloutsPosition;
        [SerializeField] private RectTransform centerPosition;

        /// <summary>
        /// Boost entries in the order they started; StartBoost adds them and Update removes them
        /// once expired.
        /// </summary>
        private List<BuffInfo> activeBuffs;
        /// <summary>
        /// Callout entries; StartRVCallout adds them, and they are pruned the same way as boosts.
        /// </summary>
        private List<BuffInfo> activeCallouts;

        /// <summary>
        /// Set when a callout is clicked and read by GetReward; it goes back to None only on the
        /// path that starts a new boost.
        /// </summary>
        private SpecialEffectType currentAdReward;

        private void Awake()
        {
            activeBuffs = new List<BuffInfo>();
            activeCallouts = new List<BuffInfo>();

            // Subscribed in Awake and removed in OnDestroy, so the handlers stay attached for this
            // component's whole lifetime.
            GameAnalyticsManager.Instance.OnSpeedBoostStarted += SpeedBoostStarted;
            GameAnalyticsManager.Instance.OnStrengthBoostStarted += StrengthBoostStarted;
            GameAnalyticsManager.Instance.OnDoubleOresBoostStarted += DoubleOresBoostStarted;
            GameAnalyticsManager.Instance.OnReachBoostStarted += ReachBoostStarted;
            GameAnalyticsManager.Instance.OnMagnetBoostStarted += MagnetBoostStarted;
        }

        private void Start()
        {
            OnWatchedAd += GetReward;
            // A failed ad only restores the screen or time scale through the base class and grants
            // nothing.
            OnWatchAdError += delegate { HideOpenScreenOrRevertTimeScale(null); };
        }

        private void Update()
        {
            foreach(var buff in activeBuffs)
            {
                // used marks an entry whose claim tween is playing; it is not ticked until the
                // tween's completion clears the flag.
                if(!buff.used)
                {
                    buff.Update();
                }
            }

            foreach(var callout in activeCallouts)
            {
                if(!callout.used)
                {
                    callout.Update();
                }
            }

            // Entries whose time ran out are gone
            activeBuffs.RemoveAll(buff => buff.ended && !buff.used);
            activeCallouts.RemoveAll(callout => callout.ended && !callout.used);
        }

        private void OnDestroy()
        {
            GameAnalyticsManager.Instance.OnSpeedBoostStarted -= SpeedBoostStarted;
            GameAnalyticsManager.Instance.OnStrengthBoostStarted -= StrengthBoostStarted;
            GameAnalyticsManager.Instance.OnDoubleOresBoostStarted -= DoubleOresBoostStarted;
            GameAnalyticsManager.Instance.OnReachBoostStarted -= ReachBoostStarted;
            GameAnalyticsManager.Instance.OnMagnetBoostStarted -= MagnetBoostStarted;
        }
        
        /// <summary>
        /// The same pattern repeats for each boost type: a mutated buff shows a callout that uses
        /// the data's EffectDuration and MutationMultiplier and ignores the event's time, while an
        /// unmutated one starts a boost for the event's time.
        /// </summary>
        private void SpeedBoostStarted(int time)
        {
            BuffConsumableData buffData = Shop.Instance.buffsShopReference.speedBuff.ItemData.GetBuffData();

            if (buffData.IsMutated)
            {
                StartRVCallout(buffData.SpecialEffectType, buffData.EffectDuration, buffData.MutationMultiplier);

                return;
            }

            StartBoost(buffData.SpecialEffectType, time);
        }

        private void StrengthBoostStarted(int time)
        {
            BuffConsumableData buffData = Shop.Instance.buffsShopReference.strengthBuff.ItemData.GetBuffData();

            if (buffData.IsMutated)
            {
                StartRVCallout(buffData.SpecialEffectType, buffData.EffectDuration, buffData.MutationMultiplier);

                return;
            }

            StartBoost(buffData.SpecialEffectType, time);
        }

        private void DoubleOresBoostStarted(int time)
        {
            BuffConsumableData buffData = Shop.Instance.buffsShopReference.doubleOresBuff.ItemData.GetBuffData();

            if (buffData.IsMutated)
            {
                StartRVCallout(buffData.SpecialEffectType, buffData.EffectDuration, buffData.MutationMultiplier);

                return;
            }

            StartBoost(buffData.SpecialEffectType, time);
        }

        private void ReachBoostStarted(int time)
        {
            BuffConsumableData buffData = Shop.Instance.buffsShopReference.reachBuff.ItemData.GetBuffData();

            if (buffData.IsMutated)
            {
                StartRVCallout(buffData.SpecialEffectType, buffData.EffectDuration, buffData.MutationMultiplier);

                return;
            }

            StartBoost(buffData.SpecialEffectType, time);
        }

        private void MagnetBoostStarted(int time)
        {
            BuffConsumableData buffData = Shop.Instance.buffsShopReference.magnetBuff.ItemData.GetBuffData();

            if (buffData.IsMutated)
            {
                StartRVCallout(buffData.SpecialEffectType, buffData.EffectDuration, buffData.MutationMultiplier);

                return;
            }

            StartBoost(buffData.SpecialEffectType, time);
        }

        /// <summary>
        /// None or any unlisted type throws ArgumentOutOfRangeException, so every type passed to
        /// StartBoost or StartRVCallout needs a case here.
        /// </summary>
        private Sprite GetIcon(SpecialEffectType buffType)
        {
            Sprite icon = null;

            switch (buffType)
            {
                case SpecialEffectType.SpeedBoost:
                    icon = speedIcon;
                    break;
                case SpecialEffectType.StrengthBoost:
                    icon = strengthIcon;
                    break;
                case SpecialEffectType.ReachBoost:
                    icon = reachIcon;
                    break;
                case SpecialEffectType.DoubleOresBoost:
                    icon = doubleOresIcon;
                    break;
                case SpecialEffectType.MagnetBoost:
                    icon = magnetIcon;
                    break;
                case SpecialEffectType.RandomBoost:
                    icon = randomIcon;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(buffType), buffType, null);
            }

            return icon;
        }

        /// <summary>
        /// The entry is created and listed before its icon is spawned; its timerText and rect are
        /// filled in afterwards, and Update reads them on a later frame.
        /// </summary>
        private void StartBoost(SpecialEffectType buffType, int time)
        {
            BuffInfo newBuff = new BuffInfo
            {
                buffType = buffType,
                startTime = Time.time,
                duration = time
            };

            activeBuffs.Add(newBuff);

            // Runs only when the list goes from empty to one entry: after 2 s, the active
            // RectTransforms under boostPrefab itself shrink from its x scale to 75% of it over
            // 0.5 s.
            if (activeBuffs.Count == 1)
            {
                InvokeCallback(2f, delegate
                {
                    LeanTween.value(boostPrefab.gameObject, boostPrefab.transform.localScale.x,
                        boostPrefab.transform.localScale.x * 0.75f, 0.5f)
                        .setEaseInOutCubic().setOnUpdate(delegate (float x)
                        {
                            foreach (var p in boostPrefab.transform.GetComponentsInChildren(typeof(RectTransform)))
                            {
                                if (p.gameObject.activeSelf)
                                {
                                    p.GetComponent<RectTransform>().localScale = new Vector3(x, x, x);
                                }
                            }
                        });
                });
            }

            // A pooled instance is placed at the center's anchored position and parented to the
            // center transform.
            GameObject buff = ObjectPoolManager.Instance.Get(boostPrefab, centerPosition.anchoredPosition,
                new Quaternion(0,0,0,0), centerPosition.transform);

            BuffIconHUD buffHUD = buff.GetComponent<BuffIconHUD>();

            buffHUD.Setup(GetIcon(buffType), buffsPosition.anchoredPosition, centerPosition.transform);

            // Shows the duration as mm:ss, e.g. 300 gives "05:00" and 75 gives "01:15".
            buffHUD.timerText.text = ((int)newBuff.duration / 60).ToString("00") + ":" + ((int)newBuff.duration % 60).ToString("00");
            newBuff.timerText = buffHUD.timerText;
            newBuff.rect = buff.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Builds a callout the same way as a boost, but it is tracked in activeCallouts, flies to
        /// calloutsPosition and carries the mutation multiplier for its label.
        /// </summary>
        private void StartRVCallout(SpecialEffectType buffType, int time, float scaleMultiplier)
        {
            BuffInfo newCallout = new BuffInfo
            {
                buffType = buffType,
                startTime = Time.time,
                duration = time
            };

            activeCallouts.Add(newCallout);

            GameObject callout = ObjectPoolManager.Instance.Get(rvCalloutPrefab, centerPosition.anchoredPosition,
                new Quaternion(0, 0, 0, 0), centerPosition.transform);

            RVCalloutUI rvCallout = callout.GetComponent<RVCalloutUI>();
            // Set before Setup, and read again by RVCalloutClicked to build the "X n!" label.
            rvCallout.scaleMultiplier = scaleMultiplier;
            rvCallout.Setup(buffType, GetIcon(buffType), time);
            rvCallout.OnRVCalloutClicked += RVCalloutClicked;
            newCallout.rvCalloutUI = rvCallout;

            BuffIconHUD iconHUD = rvCallout.buffIconHUD;

            iconHUD.Setup(GetIcon(buffType), calloutsPosition.anchoredPosition, centerPosition.transform);

            iconHUD.timerText.text = ((int)newCallout.duration / 60).ToString("00") + ":" + ((int)newCallout.duration % 60).ToString("00");

            newCallout.timerText = iconHUD.timerText;
            newCallout.rect = callout.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Records which buff the ad will grant, starts the ad, and after 0.7 s marks the first
        /// callout of that type as ended so that its next BuffInfo.Update plays the claim tween.
        /// </summary>
        private void RVCalloutClicked(RVCalloutUI rvCallout)
        {
            SpecialEffectType buffType = rvCallout.effectType;
            currentAdReward = buffType;
            WatchAd();

            InvokeCallback(0.7f, delegate
            {
                BuffInfo toUpdate = Array.Find(activeCallouts.ToArray(), b => b.buffType == buffType);

                if (toUpdate != null)
                {
                    // Unity runs Update before it resumes WaitForSeconds coroutines, so on the
                    // next frame this entry reaches BuffInfo.Update and becomes used before
                    // RemoveAll can drop it as ended.
                    toUpdate.ended = true;
                }

                // The label shows the multiplier with the default "F" format, e.g. 2 gives "X
                // 2.00!".
                rvCallout.buffIconHUD.timerText.text = "X " + rvCallout.scaleMultiplier.ToString("F") + "!";

                AudioFX_Solo.Instance.StopAllSoloSounds();
                AudioFX_Solo.Instance.PlaySoloSound(AudioFX_Solo.Fx.Rv_Ready);
            });
        }

        /// <summary>
        /// On success, an existing boost of the same type is restarted to a full 300 s (the time is
        /// reset, not added to); otherwise a new 300 s boost is started.
        /// </summary>
        protected override void GetReward(bool succeeded)
        {
            if (!succeeded)
            {
                return;
            }

            SpecialEffectType buffType = currentAdReward;
            // The watched ad gives the callout's buff
            OnMustGetBuffFromRVCallout?.Invoke(buffType);

            if (activeBuffs.Count != 0)
            {
                // Array.Find returns the first entry of that type, so if there are duplicates only
                // the oldest is restarted.
                BuffInfo toUpdate = Array.Find(activeBuffs.ToArray(), b => b.buffType == buffType);

                if (toUpdate != null)
                {
                    toUpdate.Restart(5 * 60);

                    return;
                }
            }

            StartBoost(buffType, 5 * 60);

            currentAdReward = SpecialEffectType.None;
        }

        /// <summary>
        /// The realtime wait keeps a zero timeScale from delaying the callback; the scaled wait
        /// pauses along with the game.
        /// </summary>
        private IEnumerator _InvokeCallback(float delay, Action lambda, bool unscaledTime)
        {
            if (unscaledTime)
            {
                yield return new WaitForSecondsRealtime(delay);
            }
            else
            {
                yield return new WaitForSeconds(delay);
            }

            lambda();
        }

        /// <summary>
        /// The coroutine runs on this component, so a pending callback is dropped if the GameObject
        /// is deactivated or destroyed first.
        /// </summary>
        public void InvokeCallback(float delay, Action lambda, bool unscaledTime = false)
        {
            StartCoroutine(_InvokeCallback(delay, lambda, unscaledTime));
        }
    }

    /// <summary>
    /// Per-entry timer state. When both flags are false the entry is counting down; when used is
    /// true a claim tween is playing; when ended is true and used is false the entry has expired,
    /// and BuffOnUI prunes it.
    /// </summary>
    public class BuffInfo
    {
        public SpecialEffectType buffType;
        public float startTime;
        public int duration;

        public TMP_Text timerText;
        public RectTransform rect;

        public bool ended;
        public bool used;

        public RVCalloutUI rvCalloutUI;

        /// <summary>
        /// Example: startTime 10, duration 300 and Time.time 85 give 75 s passed and timeInt 225,
        /// shown as "03:45". At 300 s passed the entry ends and its object is destroyed.
        /// </summary>
        public void Update()
        {
            float passedTime = Time.time - startTime;

            if (passedTime >= duration)
            {
                End();
                // The object is destroyed rather than handed back to the pool, and the
                // returned-early entry is then removed by BuffOnUI's RemoveAll in the same frame.
                UnityEngine.Object.Destroy(rect.gameObject);

                return;
            }

            int timeInt = (int)(duration - passedTime);
            timerText.text = (timeInt / 60).ToString("00") + ":" + (timeInt % 60).ToString("00");

            // ended with time left is only reached after RVCalloutClicked sets it, so rvCalloutUI
            // is expected to be set. rectBuff grows from 0.15 to 1.3 over 0.7 s, then after a 0.7
            // s delay shrinks from 1 to 0 over 0.5 s.
            if(ended)
            {
                LeanTween.value(rect.gameObject, 0.15f, 1.3f, 0.7f).setEaseLinear()
                    .setOnUpdate(delegate (float x)
                    {
                        rvCalloutUI.rectBuff.localScale = new Vector3(x, x, x);
                    });

                LeanTween.value(rect.gameObject, 1f, 0f, 0.5f).setDelay(0.7f).setEaseLinear()
                    .setOnUpdate(delegate (float x)
                    {
                        rvCalloutUI.rectBuff.localScale = new Vector3(x, x, x);
                    }).setOnComplete(delegate
                    {
                        rvCalloutUI.ResetPosition();
                        used = false;
                        ended = false;
                    });

                // Setting used stops further ticks, so the tweens start only once.
                used = true;
            }
        }

        /// <summary>
        /// Clears both flags, so any pending claim or expiry is cancelled and the countdown starts
        /// again from now.
        /// </summary>
        public void Restart(int time)
        {
            startTime = Time.time;
            duration = time;
            ended = false;
            used = false;
        }

        /// <summary>
        /// Returns the entry to counting down, attaches the given callout UI for later claim
        /// tweens, and replays the ready sound.
        /// </summary>
        public void CalloutUsed(RVCalloutUI rvCalloutUI)
        {
            ended = false;
            used = false;
            this.rvCalloutUI = rvCalloutUI;

            AudioFX_Solo.Instance.StopAllSoloSounds();
            AudioFX_Solo.Instance.PlaySoloSound(AudioFX_Solo.Fx.Rv_Ready);
        }

        /// <summary>
        /// Only sets the flag; destroying the object and removing the entry is left to the callers.
        /// </summary>
        public void End()
        {
            ended = true;
        }
    }
}
