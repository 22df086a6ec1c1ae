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

	/// <summary>
	/// The assets' vibrations in list order; a pre-loaded vibration names one by its index.
	/// </summary>
	public List<VibrationData> patterns => VibrationDataAssets.ConvertAll(asset => asset.data);

	public VibrationData GetVibrationData(string assetName)
	{
		VibrationDataAsset asset = VibrationDataAssets.Find(a => a.name == assetName);
		if (asset == null)
			throw new KeyNotFoundException("No vibration data named " + assetName + " in " + name);
		return asset.data;
	}
}
