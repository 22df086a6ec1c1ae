using System.Collections.Generic;
using UnityEngine;

namespace AlbeTro;

/// <summary>
/// New assets from this menu entry are named VibrationData by default.
/// </summary>
[CreateAssetMenu(fileName = "VibrationData", menuName = "AlbeTro/Vibration/Data")]
public class VibrationDataDB : ScriptableObject
{
	public List<VibrationDataAsset> VibrationDataAssets;
}
