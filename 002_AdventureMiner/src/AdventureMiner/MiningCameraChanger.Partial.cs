using Cinemachine;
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
        }

        private void OnDisable()
        {
            ConfinerBoundingChanger.OnPlayerEnter -= PlayerEnterConfinerBoundingChanger;
            ConfinerDisabler.OnPlayerEnter -= PlayerEnterConfinerDisabler;
            ConfinerDisabler.OnPlayerExit -= PlayerExitConfinerDisabler;
        }

        /// <summary>
        /// The current camera takes the priority and its values; the others step back.
        /// </summary>
        private void UpdateCamera()
        {
            var values = CurrentCamera == farCamera ? CameraValues.FarCameraValues : CameraValues.CloseCameraValues;
            foreach (CinemachineVirtualCamera camera in new[] { farCamera, closeCamera, unconstrainedCamera })
                if (camera != null)
                    camera.Priority = camera == CurrentCamera ? 10 : 0;
            CurrentCamera.m_Lens.FieldOfView = values["FieldOfView"];
        }
    }
}
