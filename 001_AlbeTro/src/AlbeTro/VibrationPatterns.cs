using UnityEngine;

namespace AlbeTro;

public static class VibrationPatterns
{
	private const string patternPrefix = "Vibration_";

	/// <summary>
	/// The asset Vibration_1 of the vibrator's database.
	/// </summary>
	public static VibrationData Pattern1 => AlbeTroVibrator.VibrationDataDB.GetVibrationData(patternPrefix + 1);
}
