/*
 * Adds nothing, so it behaves exactly like the base Joystick.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FixedJoystick : Joystick
{

}
