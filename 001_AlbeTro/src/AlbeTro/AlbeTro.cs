using System.Collections;
using UnityEngine;
using MoreMountains.NiceVibrations;

namespace AlbeTro
{
    public class ContinuousVibration
    {
        VibrationType type;
        MonoBehaviour monoBehaviour;
        bool rumble;
        float duration;
        int frameInterval;
        float intensity;
        float sharpness;
        public HapticTypes hapticType;

        public bool pause = false;
        public bool running = false;

        public ContinuousVibration Start()
        {
            running = true;
            monoBehaviour.StartCoroutine(Vibration());
            return this;
        }

        public ContinuousVibration Stop()
        {
            running = false;
            pause = false;
            monoBehaviour.StopCoroutine(Vibration());
            return this;
        }

        IEnumerator Vibration()
        {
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

        private bool mustVibrate = true;
        private static AlbeTroVibrator instance;
        public static VibrationDataDB VibrationDataDB
        {
            get
            {
                return instance.vibrationDataDB;
            }
        }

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
                            HapticVibration(
                                data.hapticType,
                                true,
                                instance
                                );
                        }
                        else
                        {
                            HapticVibration(
                                data.hapticType,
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
                                instance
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
                        if (instance.rumble)
                        {
                            TransientVibration(
                                instance.vibrationDataDB.patterns[data.preLoadedID].intensity,
                                instance.vibrationDataDB.patterns[data.preLoadedID].sharpness,
                                true,
                                instance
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
