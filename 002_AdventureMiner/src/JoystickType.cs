/// <summary>
/// Three joystick modes; Fixed, value 0, is the default for unset fields.
/// </summary>
public enum JoystickType
{
	Fixed,
	Floating,
	Dynamic
}
