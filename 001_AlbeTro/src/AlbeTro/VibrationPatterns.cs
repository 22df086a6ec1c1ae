using UnityEngine;

namespace AlbeTro;

public static class VibrationPatterns
{
	private const string patternPrefix = "Vibration_";

	/// <summary>
	/// Always null here; callers must handle a missing pattern.
	/// </summary>
	public static VibrationData Pattern1 => null;
}
