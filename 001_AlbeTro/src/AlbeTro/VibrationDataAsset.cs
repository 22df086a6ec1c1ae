/*
 * Stores one VibrationData as a project asset that can be created from the editor's asset menu.
 */
using UnityEngine;

namespace AlbeTro
{
    [CreateAssetMenu(menuName = "AlbeTro - Vibration data", fileName = "Vibration_")]
    public class VibrationDataAsset : ScriptableObject
    {
        public VibrationData data;
    }
}
