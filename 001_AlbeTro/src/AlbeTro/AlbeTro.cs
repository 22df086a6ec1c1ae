/*
 * Drives device vibrations through MMVibrationManager from VibrationData settings. AlbeTroVibrator
 * is a scene singleton whose static methods all read the one instance set in Awake. That instance
 * supplies the mute flag, the rumble choice and the VibrationDataDB, so one must exist and have
 * woken before any call. Vibrate picks a path by data.type and hands off to SimpleVibration,
 * HapticVibration or TransientVibration. Rumble variants run as coroutines on a caller-supplied
 * MonoBehaviour or on the vibrator itself. ContinuousVibration repeats one pulse on a coroutine
 * until Stop, taking its settings from VibrationData when it is built.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.NiceVibrations;

namespace AlbeTro
{
    /// <summary>
    /// Repeats one vibration on a coroutine hosted by the given MonoBehaviour; call Start before
    /// Stop, since Stop hands the stored coroutine to StopCoroutine.
    /// </summary>
    public class ContinuousVibration
    {
        VibrationType type;
        MonoBehaviour monoBehaviour;
        bool rumble;
        /// <summary>
        /// Seconds between pulses while paused, and also the rumble length on the transient rumble
        /// path in Vibrate.
        /// </summary>
        float duration;
        int frameInterval;
        float intensity;
        float sharpness;
        public HapticTypes hapticType;

        /// <summary>
        /// Pause does not silence the pulses; it only stretches the gap between them from
        /// frameInterval frames to duration seconds.
        /// </summary>
        public bool pause = false;
        public bool running = false;
        private Coroutine routine;

        /// <summary>
        /// Reads data's fields once here; the pulse loop uses only these stored values.
        /// </summary>
        public ContinuousVibration(VibrationData data, MonoBehaviour monoBehaviour, bool rumble = false)
        {
            type = data.type;
            this.monoBehaviour = monoBehaviour;
            this.rumble = rumble;
            duration = data.continuousDuration;
            frameInterval = data.continuousInterval;
            intensity = data.intensity;
            sharpness = data.sharpness;
            hapticType = data.haptic;
        }

        public ContinuousVibration Start()
        {
            running = true;
            routine = monoBehaviour.StartCoroutine(Vibration());
            return this;
        }

        public ContinuousVibration Stop()
        {
            running = false;
            pause = false;
            // Only the loop coroutine is stopped; rumble coroutines already started by Vibrate run
            // on to their own end.
            monoBehaviour.StopCoroutine(routine);
            return this;
        }

        IEnumerator Vibration()
        {
            // Each cycle waits for end of frame, pulses, then waits again: with frameInterval 3
            // and no pause that is four end-of-frame waits, so a pulse lands about every fourth
            // frame, and with 0 every frame.
            while (running)
            {
                yield return new WaitForEndOfFrame();
                Vibrate();
                if (pause)
                    yield return new WaitForSeconds(duration);
                else
                    for (int i = 0; i < frameInterval; i++)
                        yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Fires one pulse; rumble variants start their own coroutine on monoBehaviour, so the loop
        /// is not held up by them.
        /// </summary>
        void Vibrate()
        {
            if (type == VibrationType.Preset)
            {
                MMVibrationManager.Vibrate();
            }
            else if (type == VibrationType.Haptic)
            {
                if (rumble)
                    monoBehaviour.StartCoroutine(MMVibrationManager.Rumble(hapticType));
                else
                    MMVibrationManager.Haptic(hapticType);
            }
            else // type == VibrationType.Transient
            {
                // Any type other than Preset and Haptic, PreLoaded included, lands here and uses
                // the intensity and sharpness read from data; the rumble lasts duration seconds.
                if(rumble)
                    monoBehaviour.StartCoroutine(MMVibrationManager.Rumble(intensity, sharpness, duration));
                else
                    MMVibrationManager.TransientHaptic(intensity, sharpness);
            }
        }
    }

    public class AlbeTroVibrator : MonoBehaviour
    {
        [SerializeField] private VibrationDataDB vibrationDataDB = null;
        [SerializeField] private bool rumble = false;
        [SerializeField, Header("Debug")]
        private bool logStringVibrates = false;

        /// <summary>
        /// Global mute switch; it starts on and lives on the instance, so a new instance starts on
        /// again.
        /// </summary>
        private bool mustVibrate = true;
        private static AlbeTroVibrator instance;
        public static VibrationDataDB VibrationDataDB
        {
            get
            {
                return instance.vibrationDataDB;
            }
        }

        /// <summary>
        /// Keeps the first instance to wake; any later one destroys its whole GameObject, not just
        /// this component, so other components on that object go too.
        /// </summary>
        void SingletonAwake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            else
            {
                instance = this;
            }
        }

        // ------------------------
        //       VIBRATION STUFF 
        // ------------------------

        public static void Vibrate(
            VibrationData data,
            MonoBehaviour monoBehaviour = null,
            bool iOSDefaultOnIncompatible = false
            )
        {
            if (instance.mustVibrate == false)
                return;

            if (instance.logStringVibrates)
                Debug.Log(data.ToString());

            // Rumble here comes from the vibrator's own setting, not from the caller; types
            // outside these four cases do nothing.
            switch (data.type)
            {
                case VibrationType.Preset:
                    {
                        SimpleVibration();
                    }
                    break;

                case VibrationType.Haptic:
                    {                     
                        if (instance.rumble)
                        {                         
                            // Rumble coroutines run on the caller's MonoBehaviour when one is
                            // given, else on the vibrator, so they end if that host's GameObject
                            // is deactivated or destroyed.
                            HapticVibration(
                                data.haptic,
                                true,
                                monoBehaviour ?? instance
                                );
                        }
                        else
                        {
                            // iOSDefaultOnIncompatible is forwarded only on this non-rumble haptic
                            // path.
                            HapticVibration(
                                data.haptic,
                                false,
                                null,
                                iOSDefaultOnIncompatible
                                );
                        }
                    }
                    break;

                case VibrationType.Transient:
                    {                      
                        if (instance.rumble)
                        {
                            TransientVibration(
                                data.intensity,
                                data.sharpness,
                                true,
                                monoBehaviour ?? instance
                                );
                        }
                        else
                        {
                            TransientVibration(
                                data.intensity,
                                data.sharpness,
                                false
                                );
                        }
                    }
                    break;

                case VibrationType.PreLoaded:
                    {                      
                        // PreLoaded takes intensity and sharpness from the database pattern at
                        // index preLoadedID and ignores data's own values; the ID must be within
                        // patterns.
                        if (instance.rumble)
                        {
                            TransientVibration(
                                instance.vibrationDataDB.patterns[data.preLoadedID].intensity,
                                instance.vibrationDataDB.patterns[data.preLoadedID].sharpness,
                                true,
                                monoBehaviour ?? instance
                                ); 
                        }
                        else
                        {
                            TransientVibration(
                                instance.vibrationDataDB.patterns[data.preLoadedID].intensity,
                                instance.vibrationDataDB.patterns[data.preLoadedID].sharpness,
                                false
                                );
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only Vibrate and VibrateWithDB check this flag; the helper methods below and
        /// ContinuousVibration call MMVibrationManager without it.
        /// </summary>
        public static void SetMustVibrate(bool value)
        {
            instance.mustVibrate = value;
        }

        public static void VibrateWithDB(
            string vibrationDataAssetName,
            MonoBehaviour monoBehaviour,
            bool iOSDefaultOnIncompatible = false
            )
        {
            // Looks up the asset by name in the database, then follows the same path as Vibrate.
            VibrationData data = instance.vibrationDataDB.GetVibrationData(vibrationDataAssetName);

            Vibrate(
                data,
                monoBehaviour,
                iOSDefaultOnIncompatible
                );
        }

        // ----------------------
        //    UNITY STUFF 
        // ----------------------

        void Awake()
        {
            SingletonAwake();
        }

        public static void SimpleVibration()
        {
            MMVibrationManager.Vibrate();
        }

        /// <summary>
        /// With rumble true, monoBehaviour must be non-null to host the rumble coroutine; without
        /// rumble it is not used.
        /// </summary>
        public static void HapticVibration(
            HapticTypes haptic,
            bool rumble = false,
            MonoBehaviour monoBehaviour = null,
            bool iOSDefaultOnIncompatible = false
            )
        {
            if (rumble == false)
            {
                MMVibrationManager.Haptic(
                    haptic,
                    iOSDefaultOnIncompatible
                    );
            }
            else
            {
                monoBehaviour.StartCoroutine(
                    MMVibrationManager.Rumble(
                        haptic
                        )
                    );
            }
        }

        /// <summary>
        /// Same host rule as HapticVibration; unlike ContinuousVibration, the rumble length here
        /// does not come from the data.
        /// </summary>
        public static void TransientVibration(
            float intensity,
            float sharpness,
            bool rumble = false,
            MonoBehaviour monoBehaviour = null
            )
        {
            if (rumble == false)
            {
                MMVibrationManager.TransientHaptic(
                    intensity,
                    sharpness
                    );
            }
            else
            {
                monoBehaviour.StartCoroutine(
                    MMVibrationManager.Rumble(
                        intensity,
                        sharpness,
                        0.2f // This one lasts a default 0.2 sec
                        )
                    );
            }
        }
    }
}
