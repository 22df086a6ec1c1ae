/*
 * Picks the Cinemachine virtual camera that drives the view by priority, since the highest
 * priority wins. Confiner and tutorial events reach these handlers only while the changer is
 * enabled, because OnEnable subscribes and OnDisable removes the same handlers.
 */
using Cinemachine;
using Easy.Common;
using UnityEngine;

namespace AdventureMiner
{
    public partial class MiningCameraChanger
    {
        private void OnEnable()
        {
            ConfinerBoundingChanger.OnPlayerEnter += PlayerEnterConfinerBoundingChanger;
            ConfinerDisabler.OnPlayerEnter += PlayerEnterConfinerDisabler;
            ConfinerDisabler.OnPlayerExit += PlayerExitConfinerDisabler;
            TutorialManager.OnCameraChangeToOreBuyer += ShowCameraForTime;
            TutorialManager.OnCameraChangeToToolUpgrader += ShowCameraForTime;
        }

        private void OnDisable()
        {
            ConfinerBoundingChanger.OnPlayerEnter -= PlayerEnterConfinerBoundingChanger;
            ConfinerDisabler.OnPlayerEnter -= PlayerEnterConfinerDisabler;
            ConfinerDisabler.OnPlayerExit -= PlayerExitConfinerDisabler;
            TutorialManager.OnCameraChangeToOreBuyer -= ShowCameraForTime;
            TutorialManager.OnCameraChangeToToolUpgrader -= ShowCameraForTime;
        }

        /// <summary>
        /// The tutorial's camera takes the priority over the current one for its time.
        /// </summary>
        private void ShowCameraForTime(CinemachineVirtualCamera camera, float time)
        {
            // 11 outranks the 10 that UpdateCamera gives the current camera. For example, with
            // time 3 the tutorial camera shows for 3 seconds, then drops to 0 and the current
            // camera wins again.
            camera.Priority = 11;
            this.WaitForSeconds(time, () => camera.Priority = 0);
        }

        /// <summary>
        /// The current camera takes the priority and its values; the others step back.
        /// </summary>
        private void UpdateCamera()
        {
            var values = CurrentCamera == farCamera ? CameraValues.FarCameraValues : CameraValues.CloseCameraValues;
            // Missing cameras are skipped, and only the current camera gets 10.
            foreach (CinemachineVirtualCamera camera in new[] { farCamera, closeCamera, unconstrainedCamera })
                if (camera != null)
                    camera.Priority = camera == CurrentCamera ? 10 : 0;
            // CurrentCamera must be set here; its field of view comes from the far or close values
            // chosen above.
            CurrentCamera.m_Lens.FieldOfView = values["FieldOfView"];
        }
    }
}
