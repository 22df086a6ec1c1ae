using MoreMountains.NiceVibrations;
using UnityEngine;

namespace AlbeTro;

/// <summary>
/// Not a MonoBehaviour, so Unity never calls Start on it; callers must.
/// </summary>
public class MultipleVibration
{
	private VibrationType type;

	private MonoBehaviour monoBehaviour;

	private bool rumble;

	private int tapAmount;

	private int frameInterval;

	private float intensity;

	private float sharpness;

	public HapticTypes hapticType;

	public void Start()
	{
	}

	private void Vibrate()
	{
	}
}
