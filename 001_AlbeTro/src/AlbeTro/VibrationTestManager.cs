/*
 * Builds a VibrationData from UI dropdowns and sliders and plays it on demand. Awake fills the
 * dropdowns with enum member names, then runs every change handler once so the data matches the
 * controls' starting values. After that, each handler copies one control into its field when that
 * control changes. Vibrate dispatches on the chosen mode and doubles as a stop button for a
 * running continuous vibration.
 */
using System;
using System.Collections.Generic;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeTro;

public class VibrationTestManager : MonoBehaviour
{
	[SerializeField]
	private Dropdown mode;

	[SerializeField]
	private Dropdown type;

	[SerializeField]
	private Dropdown hapticType;

	[SerializeField]
	private Slider tapAmount;

	[SerializeField]
	private Slider tapInterval;

	[SerializeField]
	private Slider duration;

	[SerializeField]
	private Slider intensity;

	[SerializeField]
	private Slider sharpness;

	public VibrationData vibration;

	private ContinuousVibration continuous;

	private void Awake()
	{
		SetOptions(mode, typeof(VibrationMode));
		SetOptions(type, typeof(VibrationType));
		SetOptions(hapticType, typeof(HapticTypes));
		// This must follow the SetOptions calls, since the handlers read dropdown values that the
		// options define.
		OnModeChanged();
		OnTypeChanged();
		OnHapticChanged();
		OnAmountChanged();
		OnIntervalChanged();
		OnDurationChanged();
		OnIntensityChanged();
		OnSharpnessChanged();
	}

	/// <summary>
	/// Each dropdown lists its enum's members, so its value is the member's number.
	/// </summary>
	private static void SetOptions(Dropdown dropdown, Type options)
	{
		dropdown.ClearOptions();
		dropdown.AddOptions(new List<string>(Enum.GetNames(options)));
	}

	public void OnTypeChanged()
	{
		vibration.type = (VibrationType)type.value;
	}

	public void OnModeChanged()
	{
		vibration.mode = (VibrationMode)mode.value;
	}

	public void OnHapticChanged()
	{
		vibration.haptic = (HapticTypes)hapticType.value;
	}

	public void OnAmountChanged()
	{
		// The cast truncates, so a slider at 2.7 gives 2 taps.
		vibration.multipleAmount = (int)tapAmount.value;
	}

	/// <summary>
	/// One interval control serves both repeating modes.
	/// </summary>
	public void OnIntervalChanged()
	{
		vibration.multipleInterval = (int)tapInterval.value;
		vibration.continuousInterval = (int)tapInterval.value;
	}

	public void OnDurationChanged()
	{
		vibration.continuousDuration = duration.value;
	}

	public void OnIntensityChanged()
	{
		vibration.intensity = intensity.value;
	}

	public void OnSharpnessChanged()
	{
		vibration.sharpness = sharpness.value;
	}

	/// <summary>
	/// Plays the vibration in its mode; while a continuous one runs, this stops it instead.
	/// </summary>
	public void Vibrate()
	{
		// Only the latest continuous vibration is kept, so a second press stops it rather than
		// starting another.
		if (continuous != null && continuous.running)
		{
			continuous.Stop();
			return;
		}

		switch (vibration.mode)
		{
			case VibrationMode.Tap:
				AlbeTroVibrator.Vibrate(vibration, this);
				break;
			case VibrationMode.Continuous:
				continuous = new ContinuousVibration(vibration, this).Start();
				break;
			case VibrationMode.Multiple:
				// Multiple runs are not stored, so they cannot be stopped from here.
				new MultipleVibration(vibration, this).Start();
				break;
		}
	}
}
