/*
 * Switches between a close and a far Cinemachine camera as the player enters and exits. It also
 * ties the settings menu's input fields and sliders to the CameraValues tables of the current
 * camera. Each field or slider is matched to its value by its GameObject name, which must be a key
 * in the far or close dictionary. Only one instance runs, and the static instance and
 * CurrentCamera are shared with static callers. UpdateCameraValues must run once to hook the
 * controls up; after that, every edit updates CameraValues and calls UpdateCamera.
 */
using Cinemachine;
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

namespace AdventureMiner
{
    public partial class MiningCameraChanger : MonoBehaviour
    {
        [SerializeField] private CinemachineVirtualCamera farCamera;
        [SerializeField] private CinemachineVirtualCamera closeCamera;
        [SerializeField] private CinemachineVirtualCamera unconstrainedCamera;
        [SerializeField] private TMP_InputField[] closeCameraInputFields;
        [SerializeField] private TMP_InputField[] farCameraInputFields;
        [SerializeField] private Slider[] closeCameraSliders;
        [SerializeField] private Slider[] farCameraSliders;
        [SerializeField] private GameObject cameraSettingsMenu;
        private bool firstUpdateDone;
        public static CinemachineVirtualCamera CurrentCamera { get; set; }
        /// <summary>
        /// Set by the first instance to wake. OpenCameraSettings reads it and needs it to be set.
        /// </summary>
        private static MiningCameraChanger instance;

        /// <summary>
        /// A second instance removes its own component, not its GameObject, and returns false so
        /// that Awake skips the event subscriptions.
        /// </summary>
        private bool SingletonAwake()
        {
            if(instance != null && instance != this)
            {
                Destroy(this);
                return false;
            }

            instance = this;

            return true;
        }

        public static void OpenCameraSettings()
        {
            instance.cameraSettingsMenu.SetActive(!instance.cameraSettingsMenu.activeSelf);
        }

        public void PassCameraValuesFields()
        {
            // The table and the controls are both chosen by whether the far camera is current; any
            // other camera falls back to the close set.
            Dictionary<string, float> values = CurrentCamera == farCamera ? CameraValues.FarCameraValues : CameraValues.CloseCameraValues;

            foreach (TMP_InputField input in CurrentCamera == farCamera ? farCameraInputFields : closeCameraInputFields)
            {
                // The "#.0" format keeps one decimal and drops a leading zero: 12.34 shows as
                // "12.3" and 0.5 as ".5".
                input.text = values[input.gameObject.name].ToString("#.0");
            }
        }

        public void PassCameraValuesSliders()
        {
            Dictionary<string, float> values = CurrentCamera == farCamera ? CameraValues.FarCameraValues : CameraValues.CloseCameraValues;

            foreach (Slider input in CurrentCamera == farCamera ? farCameraSliders : closeCameraSliders)
            {
                input.value = values[input.gameObject.name];
            }
        }

        public void UpdateCameraValues()
        {
            // Guarded so the listeners are added once; every further call would otherwise add
            // another copy to each control.
            if (firstUpdateDone == false)
            {
                foreach (TMP_InputField input in closeCameraInputFields)
                {
                    // Submit, deselect and each keystroke all push the value, so a field updates
                    // while typing as soon as its text parses.
                    input.onSubmit.AddListener(delegate { UpdateFromField(input, CameraValues.UpdateCloseCameraValue); });
                    input.onDeselect.AddListener(delegate { UpdateFromField(input, CameraValues.UpdateCloseCameraValue); });
                    input.onValueChanged.AddListener(delegate { UpdateFromField(input, CameraValues.UpdateCloseCameraValue); });
                }

                foreach (TMP_InputField input in farCameraInputFields)
                {
                    input.onSubmit.AddListener(delegate { UpdateFromField(input, CameraValues.UpdateFarCameraValue); });
                    input.onDeselect.AddListener(delegate { UpdateFromField(input, CameraValues.UpdateFarCameraValue); });
                    input.onValueChanged.AddListener(delegate { UpdateFromField(input, CameraValues.UpdateFarCameraValue); });
                }

                foreach (Slider slider in closeCameraSliders)
                {
                    // Sliders write their value with no parsing, then refresh the camera.
                    slider.onValueChanged.AddListener(delegate { CameraValues.UpdateCloseCameraValue(slider.gameObject.name, slider.value); UpdateCamera(); });
                }

                foreach (Slider slider in farCameraSliders)
                {
                    slider.onValueChanged.AddListener(delegate { CameraValues.UpdateFarCameraValue(slider.gameObject.name, slider.value); UpdateCamera(); });
                }

                firstUpdateDone = true;
            }
        }

        // A field's text updates its camera value once it reads as a number
        private void UpdateFromField(TMP_InputField input, System.Action<string, float> updateValue)
        {
            // Text that does not parse, such as an empty field or a lone minus sign, leaves the
            // value unchanged.
            if (float.TryParse(input.text, out float value))
            {
                updateValue(input.gameObject.name, value);
                UpdateCamera();
            }
        }

        private void Awake()
        {
            if(SingletonAwake())
            {
                // The close camera is current from the start.
                CurrentCamera = closeCamera;
                GameState.OnPlayerEnter += PlayerEnter;
                GameState.OnPlayerExit += PlayerExit;
                CameraValues.OnCameraValuesUpdated += UpdateCamera;
            }
        }

        private void OnDestroy()
        {
            // Also runs on a duplicate that never subscribed; removing a handler that was never
            // added does nothing.
            GameState.OnPlayerEnter -= PlayerEnter;
            GameState.OnPlayerExit -= PlayerExit;
            CameraValues.OnCameraValuesUpdated -= UpdateCamera;
        }

        private void PlayerEnter()
        {
            ChangeToFocusCamera(closeCamera, 0.25f);
        }

        private void PlayerExit()
        {
            ChangeToFocusCamera(farCamera, 0f);
        }

        /// <summary>
        /// Both confiner methods act on whichever camera is current and need a CinemachineConfiner
        /// on it.
        /// </summary>
        private void PlayerEnterConfinerBoundingChanger(Collider bounds)
        {
            CinemachineConfiner confiner = CurrentCamera.GetComponent<CinemachineConfiner>();
            confiner.m_BoundingVolume = bounds;
            confiner.enabled = true;
        }

        private void PlayerEnterConfinerDisabler()
        {
            CurrentCamera.GetComponent<CinemachineConfiner>().enabled = false;
        }

        private void PlayerExitConfinerDisabler()
        {
            PlayerEnterConfinerDisabler();
        }

        private void ChangeToFocusCamera(CinemachineVirtualCamera camera, float time)
        {
            // CurrentCamera is set before UpdateCamera runs, and the PassCameraValues methods read
            // it as well. Entering passes a time of 0.25 and exiting passes 0.
            CurrentCamera = camera;

            UpdateCamera();

            MiningScene.SlowdownTimeForAWhile(time);
        }
    }
}
