using UnityEngine;
using UnityEngine.UI;

namespace AlbeTro;

public class VibrationTestManager : MonoBehaviour
{
	/// <summary>
	/// Private but serialized, so these controls are assigned in the Inspector.
	/// </summary>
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

	private void Awake()
	{
	}

	/// <summary>
	/// Public and parameterless so it can be bound to a Dropdown or Slider change event.
	/// </summary>
	public void OnTypeChanged()
	{
	}

	public void OnModeChanged()
	{
	}

	public void OnHapticChanged()
	{
	}

	public void OnAmountChanged()
	{
	}

	public void OnIntervalChanged()
	{
	}

	public void OnDurationChanged()
	{
	}

	public void OnIntensityChanged()
	{
	}

	public void OnSharpnessChanged()
	{
	}

	public void Vibrate()
	{
	}
}
