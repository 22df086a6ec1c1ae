/// <summary>
/// Selects one colour channel, either R, G, B, A or hue, saturation, value.
/// </summary>
public enum ColorValues
{
	R,
	G,
	B,
	A,
	Hue,
	Saturation,
	Value
}
