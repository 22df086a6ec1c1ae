/// <summary>
/// Axis choice of both, horizontal or vertical; Both, value 0, is the default.
/// </summary>
public enum AxisOptions
{
	Both,
	Horizontal,
	Vertical
}
