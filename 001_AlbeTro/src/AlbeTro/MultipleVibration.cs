/*
 * Repeats one vibration a set number of times, spaced by whole frames, on a coroutine run by the
 * caller's MonoBehaviour. The constructor copies the settings out of VibrationData. Start launches
 * the coroutine, which fires one tap through AlbeTroVibrator on each loop and then waits before
 * the next.
 */
using System.Collections;
using MoreMountains.NiceVibrations;
using UnityEngine;

namespace AlbeTro;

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

	public MultipleVibration(VibrationData data, MonoBehaviour monoBehaviour, bool rumble = false)
	{
		type = data.type;
		this.monoBehaviour = monoBehaviour;
		this.rumble = rumble;
		tapAmount = data.multipleAmount;
		frameInterval = data.multipleInterval;
		intensity = data.intensity;
		sharpness = data.sharpness;
		hapticType = data.haptic;
	}

	public void Start()
	{
		monoBehaviour.StartCoroutine(Vibration());
	}

	private IEnumerator Vibration()
	{
		for (int tap = 0; tap < tapAmount; tap++)
		{
			Vibrate();
			// A wait follows every tap, the last one included, so 3 taps at interval 2 span six
			// frames.
			for (int i = 0; i < frameInterval; i++)
				yield return new WaitForEndOfFrame();
		}
	}

	private void Vibrate()
	{
		if (type == VibrationType.Preset)
			AlbeTroVibrator.SimpleVibration();
		else if (type == VibrationType.Haptic)
			AlbeTroVibrator.HapticVibration(hapticType, rumble, monoBehaviour);
		else
			AlbeTroVibrator.TransientVibration(intensity, sharpness, rumble, monoBehaviour);
	}
}
